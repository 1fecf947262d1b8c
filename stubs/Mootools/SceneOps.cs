// Stand-in for the native 3D SDK: not the SDK itself. Scene-wide operations of the stand-in:
// copy, collapse, global coordinates and the plain-text file written by saving.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace mootools
{
	internal static class SceneOps
	{
		#region Copy

		/// <summary>
		/// A new scene whose root holds a copy of p_node's subtree (names, flags, matrices, full
		/// copies of the objects) and copies of the materials, ids kept.
		/// </summary>
		public static SceneData CopyNode(SceneData p_scene, NodeData p_node)
		{
			SceneData copy = new SceneData();
			copy.Scale = p_scene.Scale;
			copy.NextMaterialId = p_scene.NextMaterialId;
			foreach (MaterialData material in p_scene.Materials)
			{
				copy.Materials.Add(material.Clone());
			}
			copy.Root.AppendChild(CopySubtree(p_node));
			return copy;
		}

		private static NodeData CopySubtree(NodeData p_node)
		{
			NodeData copy = new NodeData { Name = p_node.Name, Flags = p_node.Flags, Local = (float[])p_node.Local.Clone() };
			copy.Object = p_node.Object == null ? null : p_node.Object.Clone();
			foreach (NodeData child in p_node.Children)
			{
				copy.AppendChild(CopySubtree(child));
			}
			return copy;
		}

		#endregion

		#region Global coordinates

		/// <summary>
		/// Moves every point of the meshes under p_top (the whole scene when null) by its node's
		/// world matrix, then sets those nodes' matrices to identity. Shared (instanced) geometry
		/// gets its own copy first.
		/// </summary>
		public static void ConvertToGlobal(SceneData p_scene, NodeData p_top)
		{
			List<NodeData> nodes = (p_top ?? p_scene.Root).Subtree();
			List<KeyValuePair<NodeData, float[]>> worlds = nodes.Select(node => new KeyValuePair<NodeData, float[]>(node, node.World(true))).ToList();
			HashSet<MeshData> done = new HashSet<MeshData>();
			foreach (KeyValuePair<NodeData, float[]> pair in worlds)
			{
				ObjectData obj = pair.Key.Object;
				if (obj != null && obj.Mesh != null)
				{
					if (!done.Add(obj.Mesh))
					{
						obj.Mesh = obj.Mesh.Clone();
						done.Add(obj.Mesh);
					}
					foreach (ElementData point in obj.Mesh.Points.Items)
					{
						Matrix4.Transform(pair.Value, point);
					}
				}
				pair.Key.Local = Matrix4.Identity();
			}
		}

		#endregion

		#region Collapse

		/// <summary>
		/// Moves each geom object of p_top's subtree whose custom data under p_mask equals one of
		/// p_values (-1: every object) under one new node, child of p_parent, named after the value's
		/// name. The object goes to a new child node of that group node, named as its old node, with
		/// the matrix keeping it in place; the old node stays. The first listed value that matches
		/// wins. Returns the number of objects moved.
		/// </summary>
		public static int CollapseByFilter(NodeData p_top, NodeData p_parent, uint p_mask, int[] p_values, string[] p_names)
		{
			List<NodeData> holders = p_top.Subtree().Where(node => node.Object != null && node.Object.IsGeom).ToList();
			// Each object's group is chosen before anything moves.
			List<NodeData>[] groups = new List<NodeData>[p_values.Length];
			foreach (NodeData holder in holders)
			{
				int data;
				bool hasData = holder.Object.CustomData.Values.TryGetValue(p_mask, out data);
				for (int i = 0; i < p_values.Length; i++)
				{
					if (p_values[i] == -1 || (hasData && data == p_values[i]))
					{
						(groups[i] = groups[i] ?? new List<NodeData>()).Add(holder);
						break;
					}
				}
			}
			int moved = 0;
			for (int i = 0; i < p_values.Length; i++)
			{
				if (groups[i] != null)
				{
					moved += MoveUnderGroup(p_parent, p_names[i], groups[i]);
				}
			}
			return moved;
		}

		/// <summary>
		/// One new node per material, child of the root, named after the material ("material_id"
		/// when it has no name or does not exist), in id order. Each geom object goes under the
		/// node of its first material id (faces with a polygon only); objects without one stay.
		/// </summary>
		public static int CollapseByMaterial(SceneData p_scene)
		{
			SortedDictionary<uint, List<NodeData>> groups = new SortedDictionary<uint, List<NodeData>>();
			foreach (NodeData holder in p_scene.Root.Subtree())
			{
				if (holder.Object != null && holder.Object.IsGeom)
				{
					List<uint> ids = holder.Object.Mesh.MaterialIds();
					if (ids.Count > 0)
					{
						List<NodeData> group;
						if (!groups.TryGetValue(ids[0], out group))
						{
							group = new List<NodeData>();
							groups.Add(ids[0], group);
						}
						group.Add(holder);
					}
				}
			}
			int moved = 0;
			foreach (KeyValuePair<uint, List<NodeData>> group in groups)
			{
				MaterialData material = p_scene.MaterialById(group.Key);
				string name = (material != null && material.Name.Length > 0) ? material.Name : "material_" + group.Key.ToString(CultureInfo.InvariantCulture);
				moved += MoveUnderGroup(p_scene.Root, name, group.Value);
			}
			return moved;
		}

		private static int MoveUnderGroup(NodeData p_parent, string p_name, List<NodeData> p_holders)
		{
			NodeData group = new NodeData { Name = p_name ?? string.Empty };
			float[] toGroup = Matrix4.Inverse(p_parent.World(true));
			// World matrices are read before anything moves.
			List<float[]> worlds = p_holders.Select(holder => holder.World(true)).ToList();
			p_parent.AppendChild(group);
			for (int i = 0; i < p_holders.Count; i++)
			{
				NodeData holder = p_holders[i];
				NodeData moved = new NodeData { Name = holder.Name, Flags = holder.Flags, Local = Matrix4.Multiply(toGroup, worlds[i]) };
				moved.Object = holder.Object;
				holder.Object = null;
				group.AppendChild(moved);
			}
			return p_holders.Count;
		}

		#endregion

		#region Saving

		/// <summary>
		/// The scene as plain UTF-8 text (no byte order mark, "\n" line ends, invariant numbers):
		/// <code>
		/// scene scale=S
		/// node "NAME" hidden=0|1 t=X Y Z              (two spaces per depth, root at depth 0)
		///   object kind=K points=N faces=F materials=ID,ID|- uvw=U custom=CHANNEL:VALUE,...|-
		/// material id=ID name="NAME" diffuse=R G B transparency=T map="PATH"[ embedded=BYTES]
		/// </code>
		/// Nodes are written parents first, children in order, hidden ones too; a node's object line
		/// comes right after it, one level deeper. faces counts the faces that have a polygon;
		/// materials lists their distinct material ids (none: -) in face order. Materials come after
		/// the tree in id order; embedded (only with the embed option) is the size of the map's file
		/// read now, path taken relative to the current directory, 0 when it cannot be read.
		/// Names are written as they are (no escaping).
		/// </summary>
		public static string Write(SceneData p_scene, ExportOptionsData p_options)
		{
			StringBuilder text = new StringBuilder();
			text.Append("scene scale=").Append(Number(p_scene.Scale)).Append('\n');
			WriteNode(text, p_scene.Root, 0);
			bool embedded = p_options != null && p_options.Embedded;
			foreach (MaterialData material in p_scene.Materials.OrderBy(m => m.Id))
			{
				text.Append("material id=").Append(material.Id.ToString(CultureInfo.InvariantCulture));
				text.Append(" name=\"").Append(material.Name).Append('"');
				text.Append(" diffuse=").Append(Number(material.Red)).Append(' ').Append(Number(material.Green)).Append(' ').Append(Number(material.Blue));
				text.Append(" transparency=").Append(Number(material.Transparency));
				text.Append(" map=\"").Append(material.DiffuseMap == null ? string.Empty : material.DiffuseMap.Path).Append('"');
				if (embedded && material.DiffuseMap != null)
				{
					text.Append(" embedded=").Append(FileSize(material.DiffuseMap.Path).ToString(CultureInfo.InvariantCulture));
				}
				text.Append('\n');
			}
			return text.ToString();
		}

		private static void WriteNode(StringBuilder p_text, NodeData p_node, int p_depth)
		{
			p_text.Append(' ', p_depth * 2).Append("node \"").Append(p_node.Name).Append('"');
			p_text.Append(" hidden=").Append((p_node.Flags & NodeData.kHidden) != 0 ? '1' : '0');
			p_text.Append(" t=").Append(Number(p_node.Local[3])).Append(' ').Append(Number(p_node.Local[7])).Append(' ').Append(Number(p_node.Local[11])).Append('\n');
			ObjectData obj = p_node.Object;
			if (obj != null)
			{
				MeshData mesh = obj.Mesh;
				List<uint> materials = mesh == null ? new List<uint>() : mesh.MaterialIds();
				p_text.Append(' ', (p_depth + 1) * 2).Append("object kind=").Append(obj.Kind.ToString(CultureInfo.InvariantCulture));
				p_text.Append(" points=").Append((mesh == null ? 0 : mesh.Points.Items.Count).ToString(CultureInfo.InvariantCulture));
				p_text.Append(" faces=").Append((mesh == null ? 0 : mesh.Faces.Items.Count(face => face.HasPolygon)).ToString(CultureInfo.InvariantCulture));
				p_text.Append(" materials=").Append(materials.Count == 0 ? "-" : string.Join(",", materials.Select(id => id.ToString(CultureInfo.InvariantCulture))));
				p_text.Append(" uvw=").Append((mesh == null ? 0 : mesh.Channels.OfType(1).Count()).ToString(CultureInfo.InvariantCulture));
				p_text.Append(" custom=").Append(obj.CustomData.Values.Count == 0 ? "-" :
					string.Join(",", obj.CustomData.Values.Select(pair => pair.Key.ToString(CultureInfo.InvariantCulture) + ":" + pair.Value.ToString(CultureInfo.InvariantCulture))));
				p_text.Append('\n');
			}
			foreach (NodeData child in p_node.Children)
			{
				WriteNode(p_text, child, p_depth + 1);
			}
		}

		/// <summary>
		/// Invariant culture, and no "-0".
		/// </summary>
		private static string Number(float p_value)
		{
			return (p_value == 0f ? 0f : p_value).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Byte size of a file, 0 when it cannot be read. On systems whose separator is '/', a
		/// path written with backslashes is tried with slashes too.
		/// </summary>
		private static long FileSize(string p_path)
		{
			try
			{
				if (string.IsNullOrEmpty(p_path))
				{
					return 0;
				}
				if (!File.Exists(p_path) && Path.DirectorySeparatorChar == '/')
				{
					p_path = p_path.Replace('\\', '/');
				}
				return File.Exists(p_path) ? File.ReadAllBytes(p_path).LongLength : 0;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		#endregion
	}
}
