// Stand-in for the native 3D SDK: not the SDK itself. Mesh operations of the stand-in: triangulate,
// flip and unify the winding, weld points. Face i of every channel goes with face i of the mesh.
using System;
using System.Collections.Generic;
using System.Linq;

namespace mootools
{
	internal static class MeshOps
	{
		/// <summary>The face lists of the mesh and of its channels, in step.</summary>
		private static List<FaceListData> faceLists(MeshData p_mesh)
		{
			List<FaceListData> lists = new List<FaceListData> { p_mesh.Faces };
			lists.AddRange(p_mesh.Channels.Items.Select(channel => channel.Faces));
			return lists;
		}

		/// <summary>
		/// Every face with more than 3 points becomes a fan of triangles (its first point with each
		/// following pair), keeping its material and flags; channel faces split the same way.
		/// </summary>
		public static void Triangulate(MeshData p_mesh)
		{
			int[] counts = p_mesh.Faces.Items.Select(face => face.Points.Length).ToArray();
			foreach (FaceListData list in faceLists(p_mesh))
			{
				for (int i = counts.Length - 1; i >= 0; i--)
				{
					int count = counts[i];
					FaceData face = list.At(i);
					if (count <= 3 || face == null)
					{
						continue;
					}
					int[] points = face.Points;
					for (int k = count - 2; k >= 1; k--)
					{
						FaceData triangle = k == 1 ? face : new FaceData { MaterialId = face.MaterialId, Flags = face.Flags };
						triangle.Points = points.Length == count ? new[] { points[0], points[k], points[k + 1] } : new int[0];
						if (k > 1)
						{
							list.Items.Insert(i + 1, triangle);
						}
					}
				}
			}
		}

		/// <summary>Reverses the point order of face p_index and of its channel faces.</summary>
		public static void Flip(MeshData p_mesh, int p_index)
		{
			foreach (FaceListData list in faceLists(p_mesh))
			{
				FaceData face = list.At(p_index);
				if (face != null)
				{
					Array.Reverse(face.Points);
				}
			}
		}

		/// <summary>
		/// From the first face of each connected piece, a neighbour that runs a shared edge in the
		/// same direction as the face reached before it is flipped.
		/// </summary>
		public static void UnifyNormals(MeshData p_mesh)
		{
			List<FaceData> faces = p_mesh.Faces.Items;
			Dictionary<long, List<int>> byEdge = new Dictionary<long, List<int>>();
			for (int i = 0; i < faces.Count; i++)
			{
				foreach (KeyValuePair<int, int> edge in edges(faces[i]))
				{
					long key = undirected(edge);
					List<int> sharing;
					if (!byEdge.TryGetValue(key, out sharing))
					{
						byEdge[key] = sharing = new List<int>();
					}
					sharing.Add(i);
				}
			}
			bool[] reached = new bool[faces.Count];
			for (int first = 0; first < faces.Count; first++)
			{
				if (reached[first])
				{
					continue;
				}
				reached[first] = true;
				Queue<int> pending = new Queue<int>();
				pending.Enqueue(first);
				while (pending.Count > 0)
				{
					int current = pending.Dequeue();
					foreach (KeyValuePair<int, int> edge in edges(faces[current]))
					{
						foreach (int next in byEdge[undirected(edge)].Where(index => !reached[index]))
						{
							reached[next] = true;
							if (edges(faces[next]).Contains(edge))
							{
								Flip(p_mesh, next);
							}
							pending.Enqueue(next);
						}
					}
				}
			}
		}

		/// <summary>One key for an edge in either direction.</summary>
		private static long undirected(KeyValuePair<int, int> p_edge)
		{
			return ((long)Math.Min(p_edge.Key, p_edge.Value) << 32) | (uint)Math.Max(p_edge.Key, p_edge.Value);
		}

		private static List<KeyValuePair<int, int>> edges(FaceData p_face)
		{
			int[] points = p_face.Points;
			List<KeyValuePair<int, int>> result = new List<KeyValuePair<int, int>>();
			for (int i = 0; i < points.Length; i++)
			{
				result.Add(new KeyValuePair<int, int>(points[i], points[(i + 1) % points.Length]));
			}
			return result;
		}

		/// <summary>
		/// A point closer than p_distance to an earlier kept point merges into it: the faces are
		/// re-pointed to the kept point and the merged points are removed.
		/// </summary>
		public static void Weld(MeshData p_mesh, float p_distance)
		{
			List<ElementData> points = p_mesh.Points.Items;
			List<ElementData> kept = new List<ElementData>();
			int[] newIndex = new int[points.Count];
			for (int i = 0; i < points.Count; i++)
			{
				ElementData point = points[i];
				newIndex[i] = kept.FindIndex(other => (other.X - point.X) * (other.X - point.X) + (other.Y - point.Y) * (other.Y - point.Y) + (other.Z - point.Z) * (other.Z - point.Z) < p_distance * p_distance);
				if (newIndex[i] < 0)
				{
					newIndex[i] = kept.Count;
					kept.Add(point);
				}
			}
			foreach (FaceData face in p_mesh.Faces.Items)
			{
				face.Points = face.Points.Select(index => index >= 0 && index < newIndex.Length ? newIndex[index] : index).ToArray();
			}
			points.Clear();
			points.AddRange(kept);
		}
	}
}
