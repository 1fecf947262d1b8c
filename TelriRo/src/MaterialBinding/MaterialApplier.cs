using System.Runtime.CompilerServices;
using DalnoRo.Framework.MathLib;
using DalnoRo.Framework.Mootools;
using Naming;

namespace MaterialBinding
{
	/// <summary>
	/// Holds one model material's settings and turns them into a scene material.
	/// </summary>
	internal class MaterialApplier
	{
		internal MaterialApplier(SceneExporter exporter, string key, string name)
		{
			this.Exporter = exporter;
			this.MaterialKey = key;
			this.MaterialName = name;
			// The UV scale factors stay 1 until a texture lookup sets them.
			this.Glossiness = 1f;
			this.Shininess = 1f;
		}

		internal string DiffuseMapPath
		{
			get
			{
				return this.diffuseMapPath;
			}
			set
			{
				this.diffuseMapPath = value;
			}
		}

		internal string MaterialName
		{
			get
			{
				return this.materialName;
			}
			set
			{
				this.materialName = value;
			}
		}

		private SceneExporter Exporter
		{
			get
			{
				return this.exporter;
			}
			set
			{
				this.exporter = value;
			}
		}

		internal Color3 DiffuseColor
		{
			get
			{
				return this.diffuseColor;
			}
			set
			{
				this.diffuseColor = value;
			}
		}

		internal string MaterialKey
		{
			get
			{
				return this.materialKey;
			}
			set
			{
				this.materialKey = value;
			}
		}

		internal float Opacity
		{
			get
			{
				return this.opacity;
			}
			set
			{
				this.opacity = value;
			}
		}

		internal C3DMaterial Material
		{
			get
			{
				return this.material;
			}
			set
			{
				this.material = value;
			}
		}

		internal float Glossiness
		{
			get
			{
				return this.glossiness;
			}
			set
			{
				this.glossiness = value;
			}
		}

		internal float Shininess
		{
			get
			{
				return this.shininess;
			}
			set
			{
				this.shininess = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ApplyMaterial(SceneExporter exporter, C3DScene scene)
		{
			// Falls back to an empty path when there is no key or the metadata has no entry for
			// it; an empty path means no texture is attached.
			string diffuseMap;
			if (this.MaterialKey == null || !exporter.GetMetadata().TryGetValue(this.MaterialKey, out diffuseMap))
			{
				diffuseMap = string.Empty;
			}
			// A new scene material is created on every call and replaces any earlier one held in
			// Material.
			this.Material = scene.CreateMaterial();
			this.Material.SetName(this.MaterialName);
			// The colour is copied channel by channel into a new Color3 value.
			this.Material.SetDiffuseColor(0U, new Color3(this.DiffuseColor.Red, this.DiffuseColor.Green, this.DiffuseColor.Blue));
			// The scene takes transparency, the inverse of Opacity: an opacity of 0.75 gives a
			// factor of 0.25.
			this.Material.SetTransparencyFactor(0U, 1f - this.Opacity);
			// A metadata entry mapped to an empty string is treated the same as a missing entry.
			if (diffuseMap != string.Empty)
			{
				MaterialApplier.ApplyDiffuseMap(this.Material, diffuseMap);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ApplyDiffuseMap(object material, object path)
		{
			return ((C3DMaterial)material).SetDiffuseMaps((string)path);
		}

		private string diffuseMapPath;

		private string materialName;

		private SceneExporter exporter;

		private Color3 diffuseColor;

		private string materialKey;

		private float opacity;

		private C3DMaterial material;

		private float glossiness;

		private float shininess;
	}
}
