/*
 * Holds one material's settings (name, lookup key, diffuse color, opacity and UV scale) and turns
 * them into a scene material when ApplyMaterial is called. ApplyMaterial reads these properties at
 * that moment, so they should be set first. The material it creates is kept in Material.
 */
using DalnoRo.Framework.MathLib;
using DalnoRo.Framework.Mootools;
using Naming;

namespace MaterialBinding
{
	internal class MaterialApplier
	{
		internal MaterialApplier(SceneExporter exporter, string key, string name)
		{
			this.Exporter = exporter;
			this.MaterialKey = key;
			this.MaterialName = name;
			// The UV scale factors stay 1 until a texture lookup sets them.
			this.ScaleU = 1f;
			this.ScaleV = 1f;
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

		internal float ScaleU
		{
			get
			{
				return this.scaleU;
			}
			set
			{
				this.scaleU = value;
			}
		}

		internal float ScaleV
		{
			get
			{
				return this.scaleV;
			}
			set
			{
				this.scaleV = value;
			}
		}

		internal void ApplyMaterial(SceneExporter exporter, C3DScene scene)
		{
			string diffuseMap;
			// The key is checked for null before the lookup. A null key and a key missing from the
			// exporter's metadata both end with an empty map path, so no diffuse map is attached.
			if (this.MaterialKey == null || !exporter.GetMetadata().TryGetValue(this.MaterialKey, out diffuseMap))
			{
				diffuseMap = string.Empty;
			}
			// Each call creates a new material in the scene and replaces the one held before.
			this.Material = scene.CreateMaterial();
			this.Material.SetName(this.MaterialName);
			this.Material.SetDiffuseColor(0U, new Color3(this.DiffuseColor.Red, this.DiffuseColor.Green, this.DiffuseColor.Blue));
			// Opacity becomes a transparency factor, so an Opacity of 0.75 gives 0.25. An Opacity
			// that was never set stays 0 and gives a factor of 1.
			this.Material.SetTransparencyFactor(0U, 1f - this.Opacity);
			if (diffuseMap != string.Empty)
			{
				this.Material.SetDiffuseMaps(diffuseMap);
			}
		}

		private string diffuseMapPath;

		private string materialName;

		private SceneExporter exporter;

		private Color3 diffuseColor;

		private string materialKey;

		private float opacity;

		private C3DMaterial material;

		private float scaleU;

		private float scaleV;
	}
}
