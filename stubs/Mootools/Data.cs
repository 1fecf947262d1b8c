// Stand-in for the native 3D SDK: not the SDK itself. The data the stand-in stores for real
// behind its native pointers: scenes, nodes, objects, lists, channels, materials.
using System;
using System.Collections.Generic;
using System.Linq;

namespace mootools
{
	/// <summary>
	/// Base of everything a native pointer can point to. Parts lists the data owned by this one,
	/// so destroying a scene can release every handle given out inside it.
	/// </summary>
	internal abstract class NativeData
	{
		internal virtual IEnumerable<NativeData> Parts()
		{
			yield break;
		}
	}

	/// <summary>
	/// A 3D point, a vector (normal) or a UVW point: three floats and property flags.
	/// </summary>
	internal sealed class ElementData : NativeData
	{
		public float X, Y, Z;
		public uint Flags;
	}

	internal sealed class ElementListData : NativeData
	{
		public readonly List<ElementData> Items = new List<ElementData>();

		/// <summary>
		/// Keeps the first elements, adds zeroed ones at the end or drops the last ones.
		/// </summary>
		public void Resize(int p_size)
		{
			if (p_size < 0)
			{
				p_size = 0;
			}
			if (Items.Count > p_size)
			{
				Items.RemoveRange(p_size, Items.Count - p_size);
			}
			while (Items.Count < p_size)
			{
				Items.Add(new ElementData());
			}
		}

		public ElementData At(int p_index)
		{
			return (p_index >= 0 && p_index < Items.Count) ? Items[p_index] : null;
		}

		public ElementData After(ElementData p_element)
		{
			int index = Items.IndexOf(p_element);
			return index < 0 ? null : At(index + 1);
		}

		public ElementListData Clone()
		{
			ElementListData copy = new ElementListData();
			foreach (ElementData element in Items)
			{
				copy.Items.Add(new ElementData { X = element.X, Y = element.Y, Z = element.Z, Flags = element.Flags });
			}
			return copy;
		}

		internal override IEnumerable<NativeData> Parts()
		{
			return Items;
		}
	}

	/// <summary>
	/// A face of a mesh, UVW or normal channel: point indices (its polygon; none for an empty face),
	/// material id (uint.MaxValue, -1 as int, for none) and property flags.
	/// </summary>
	internal sealed class FaceData : NativeData
	{
		public const uint kNoMaterial = uint.MaxValue;

		public int[] Points = new int[0];
		public uint MaterialId = kNoMaterial;
		public uint Flags;

		public void CopyFrom(FaceData p_source)
		{
			Points = (int[])p_source.Points.Clone();
			MaterialId = p_source.MaterialId;
			Flags = p_source.Flags;
		}

		public bool HasPolygon
		{
			get { return Points.Length > 0; }
		}
	}

	internal sealed class FaceListData : NativeData
	{
		public readonly List<FaceData> Items = new List<FaceData>();
		public uint Flags;

		public FaceData At(long p_index)
		{
			return (p_index >= 0 && p_index < Items.Count) ? Items[(int)p_index] : null;
		}

		public FaceListData Clone()
		{
			FaceListData copy = new FaceListData();
			copy.Flags = Flags;
			foreach (FaceData face in Items)
			{
				FaceData faceCopy = new FaceData();
				faceCopy.CopyFrom(face);
				copy.Items.Add(faceCopy);
			}
			return copy;
		}

		internal override IEnumerable<NativeData> Parts()
		{
			return Items;
		}
	}

	/// <summary>
	/// A channel: UVW (type 1) with UVW points and faces, or point normals (type 16) with vectors
	/// and faces. Both keep their own points and faces.
	/// </summary>
	internal sealed class ChannelData : NativeData
	{
		public const uint kAutomaticId = uint.MaxValue;

		public uint Type;
		public uint Id = kAutomaticId;
		public ElementListData Points = new ElementListData();
		public FaceListData Faces = new FaceListData();

		public ChannelData Clone()
		{
			return new ChannelData { Type = Type, Id = Id, Points = Points.Clone(), Faces = Faces.Clone() };
		}

		internal override IEnumerable<NativeData> Parts()
		{
			yield return Points;
			yield return Faces;
		}
	}

	internal sealed class ChannelSetData : NativeData
	{
		public readonly List<ChannelData> Items = new List<ChannelData>();

		public IEnumerable<ChannelData> OfType(uint p_type)
		{
			return Items.Where(channel => channel.Type == p_type);
		}

		/// <summary>
		/// A channel created with the automatic id gets the next free id of this set (from 1).
		/// </summary>
		public void Append(ChannelData p_channel)
		{
			if (Items.Contains(p_channel))
			{
				return;
			}
			if (p_channel.Id == ChannelData.kAutomaticId)
			{
				p_channel.Id = Items.Count == 0 ? 1u : Items.Max(channel => channel.Id) + 1u;
			}
			Items.Add(p_channel);
		}

		internal override IEnumerable<NativeData> Parts()
		{
			return Items;
		}
	}

	/// <summary>
	/// The geometry of a geom object; object instances share one.
	/// </summary>
	internal sealed class MeshData : NativeData
	{
		public ElementListData Points = new ElementListData();
		public FaceListData Faces = new FaceListData();
		public ChannelSetData Channels = new ChannelSetData();

		public MeshData Clone()
		{
			MeshData copy = new MeshData { Points = Points.Clone(), Faces = Faces.Clone() };
			foreach (ChannelData channel in Channels.Items)
			{
				copy.Channels.Items.Add(channel.Clone());
			}
			return copy;
		}

		/// <summary>
		/// Distinct material ids of the faces that have a polygon, in face order, without "none".
		/// </summary>
		public List<uint> MaterialIds()
		{
			List<uint> ids = new List<uint>();
			foreach (FaceData face in Faces.Items)
			{
				if (face.HasPolygon && face.MaterialId != FaceData.kNoMaterial && !ids.Contains(face.MaterialId))
				{
					ids.Add(face.MaterialId);
				}
			}
			return ids;
		}

		internal override IEnumerable<NativeData> Parts()
		{
			yield return Points;
			yield return Faces;
			yield return Channels;
		}
	}

	/// <summary>
	/// Integer custom data by channel id (objects, export options).
	/// </summary>
	internal sealed class CustomDataStore : NativeData
	{
		public readonly SortedDictionary<uint, int> Values = new SortedDictionary<uint, int>();

		public CustomDataStore Clone()
		{
			CustomDataStore copy = new CustomDataStore();
			foreach (KeyValuePair<uint, int> pair in Values)
			{
				copy.Values.Add(pair.Key, pair.Value);
			}
			return copy;
		}
	}

	internal sealed class ObjectData : NativeData
	{
		public const int kMesh = 1;
		public const int kCurve = 2;
		public const int kPatch = 4;
		public const int kGroup = 8;

		private static uint s_nextId = 1;

		public int Kind;
		public readonly uint Id;
		/// <summary>Null for group objects.</summary>
		public MeshData Mesh;
		public CustomDataStore CustomData = new CustomDataStore();
		public float[] Parameters = new float[6];
		public bool Instanced;
		public double Ratio = 1.0;

		public ObjectData(int p_kind)
		{
			Kind = p_kind;
			Id = s_nextId++;
			if (IsGeom)
			{
				Mesh = new MeshData();
			}
		}

		public bool IsGeom
		{
			get { return Kind == kMesh || Kind == kCurve || Kind == kPatch; }
		}

		/// <summary>
		/// A full copy with its own geometry and data, and a new id.
		/// </summary>
		public ObjectData Clone()
		{
			ObjectData copy = new ObjectData(Kind);
			copy.Mesh = Mesh == null ? null : Mesh.Clone();
			copy.CustomData = CustomData.Clone();
			copy.Parameters = (float[])Parameters.Clone();
			copy.Ratio = Ratio;
			return copy;
		}

		internal override IEnumerable<NativeData> Parts()
		{
			yield return Mesh;
			yield return CustomData;
		}
	}

	/// <summary>
	/// A 4x4 matrix, row-major, points as column vectors (translation in column 3).
	/// </summary>
	internal sealed class MatrixData : NativeData
	{
		public float[] M = Matrix4.Identity();
	}

	internal sealed class NodeData : NativeData
	{
		public const uint kHidden = 1;
		public const uint kSelected = 2;

		private static uint s_nextId = 1;

		public readonly uint Id = s_nextId++;
		public string Name = string.Empty;
		public uint Flags;
		public float[] Local = Matrix4.Identity();
		public NodeData Parent;
		public readonly List<NodeData> Children = new List<NodeData>();
		public ObjectData Object;

		public void AppendChild(NodeData p_child)
		{
			if (p_child.Parent != null)
			{
				p_child.Parent.Children.Remove(p_child);
			}
			p_child.Parent = this;
			Children.Add(p_child);
		}

		/// <summary>
		/// This node and its descendants, depth first, parents before children.
		/// </summary>
		public List<NodeData> Subtree()
		{
			List<NodeData> result = new List<NodeData>();
			Stack<NodeData> pending = new Stack<NodeData>();
			pending.Push(this);
			while (pending.Count > 0)
			{
				NodeData node = pending.Pop();
				result.Add(node);
				for (int i = node.Children.Count - 1; i >= 0; i--)
				{
					pending.Push(node.Children[i]);
				}
			}
			return result;
		}

		/// <summary>
		/// Local matrices multiplied from the top of the tree down to this node; the root's own
		/// matrix only when p_includeRoot is true.
		/// </summary>
		public float[] World(bool p_includeRoot)
		{
			if (Parent == null)
			{
				return p_includeRoot ? (float[])Local.Clone() : Matrix4.Identity();
			}
			return Matrix4.Multiply(Parent.World(p_includeRoot), Local);
		}

		internal override IEnumerable<NativeData> Parts()
		{
			yield return Object;
			foreach (NodeData child in Children)
			{
				yield return child;
			}
		}
	}

	internal sealed class MapData : NativeData
	{
		public string Path = string.Empty;
		public uint ChannelId = 1;
	}

	internal sealed class MaterialData : NativeData
	{
		public uint Id;
		public string Name = string.Empty;
		public float Red = 0.5f, Green = 0.5f, Blue = 0.5f;
		public float Transparency;
		/// <summary>Null when the material has no diffuse map.</summary>
		public MapData DiffuseMap;

		public MaterialData Clone()
		{
			MaterialData copy = new MaterialData { Id = Id, Name = Name, Red = Red, Green = Green, Blue = Blue, Transparency = Transparency };
			if (DiffuseMap != null)
			{
				copy.DiffuseMap = new MapData { Path = DiffuseMap.Path, ChannelId = DiffuseMap.ChannelId };
			}
			return copy;
		}

		internal override IEnumerable<NativeData> Parts()
		{
			yield return DiffuseMap;
		}
	}

	/// <summary>
	/// A scene: a root node, materials with ids from 1 in creation order, and a scale factor.
	/// </summary>
	internal sealed class SceneData : NativeData
	{
		public NodeData Root = new NodeData();
		public readonly List<MaterialData> Materials = new List<MaterialData>();
		public float Scale = 1f;
		public uint NextMaterialId = 1;

		public MaterialData CreateMaterial()
		{
			MaterialData material = new MaterialData { Id = NextMaterialId++ };
			Materials.Add(material);
			return material;
		}

		public MaterialData MaterialById(uint p_id)
		{
			return Materials.FirstOrDefault(material => material.Id == p_id);
		}

		internal override IEnumerable<NativeData> Parts()
		{
			yield return Root;
			foreach (MaterialData material in Materials)
			{
				yield return material;
			}
		}
	}

	internal sealed class ExportOptionsData : NativeData
	{
		/// <summary>Custom data key of the "embed the diffuse maps" option.</summary>
		public const uint kEmbeddedKey = 0x454D4244;

		public int Flags;
		public CustomDataStore CustomData = new CustomDataStore();

		public bool Embedded
		{
			get
			{
				int value;
				return CustomData.Values.TryGetValue(kEmbeddedKey, out value) && value != 0;
			}
		}

		internal override IEnumerable<NativeData> Parts()
		{
			yield return CustomData;
		}
	}

	internal sealed class IoData : NativeData
	{
		/// <summary>Set by the file format registration, cleared by the unregistration.</summary>
		public static bool FormatsRegistered;

		public string Path = string.Empty;
		public int Flags;
	}

	/// <summary>
	/// The settings of a scene optimizer; it reduces nothing.
	/// </summary>
	internal sealed class OptimizerData : NativeData
	{
		public SceneData Scene;
		public bool HandlesDeletion;
		public uint Flags;
		public int LockCount;
		public int Mode;
		public float ConstraintRatio = -1f;
		public float UVWTolerance;
		public int VCTolerance;
		public double NormalThreshold;
		public float SymetryTolerance;
	}

	/// <summary>
	/// 4x4 matrix math on row-major float[16] with column vectors.
	/// </summary>
	internal static class Matrix4
	{
		public static float[] Identity()
		{
			return new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
		}

		public static float[] Multiply(float[] p_a, float[] p_b)
		{
			float[] result = new float[16];
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
					{
						sum += p_a[row * 4 + k] * p_b[k * 4 + column];
					}
					result[row * 4 + column] = sum;
				}
			}
			return result;
		}

		/// <summary>
		/// Gauss-Jordan inverse; a singular matrix gives the identity.
		/// </summary>
		public static float[] Inverse(float[] p_m)
		{
			double[,] a = new double[4, 8];
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					a[row, column] = p_m[row * 4 + column];
				}
				a[row, row + 4] = 1.0;
			}
			for (int column = 0; column < 4; column++)
			{
				int pivot = column;
				for (int row = column + 1; row < 4; row++)
				{
					if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
					{
						pivot = row;
					}
				}
				if (Math.Abs(a[pivot, column]) < 1e-12)
				{
					return Identity();
				}
				for (int k = 0; k < 8; k++)
				{
					double swap = a[column, k];
					a[column, k] = a[pivot, k];
					a[pivot, k] = swap;
				}
				double scale = a[column, column];
				for (int k = 0; k < 8; k++)
				{
					a[column, k] /= scale;
				}
				for (int row = 0; row < 4; row++)
				{
					if (row != column && a[row, column] != 0.0)
					{
						double factor = a[row, column];
						for (int k = 0; k < 8; k++)
						{
							a[row, k] -= factor * a[column, k];
						}
					}
				}
			}
			float[] result = new float[16];
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					result[row * 4 + column] = (float)a[row, column + 4];
				}
			}
			return result;
		}

		public static void Transform(float[] p_m, ElementData p_point)
		{
			float x = p_point.X, y = p_point.Y, z = p_point.Z;
			p_point.X = p_m[0] * x + p_m[1] * y + p_m[2] * z + p_m[3];
			p_point.Y = p_m[4] * x + p_m[5] * y + p_m[6] * z + p_m[7];
			p_point.Z = p_m[8] * x + p_m[9] * y + p_m[10] * z + p_m[11];
		}
	}
}
