/*
 * Holds an indexed triangle mesh, fills in smoothed vertex normals and box-style planar texture
 * coordinates, and writes the result into a C3DGeomObject. ApplyPlanarUvs first rebuilds the
 * normals and then the axis-aligned bounds. It then projects each vertex onto the plane facing its
 * dominant normal axis, scaled by the box size. ExportToMesh copies positions, triangles, a
 * per-face material id looked up through MaterialKey, and one UVW channel, so ApplyPlanarUvs
 * should run before it for TextureCoordinates to hold meaningful values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalnoRo.Framework.Mootools;
using DalnoRo.Framework.Graphics;
using DalnoRo.Framework.MathLib;

using Autodesk.Revit;

namespace MeshTools
{
    internal class UvMapper
    {
        /// <summary>
        /// Starts with empty vertex and index lists; MaterialKey and CachedGeometry stay null until
        /// assigned.
        /// </summary>
        internal UvMapper(Naming.SceneExporter sceneExporter, string name, string description)
        {
            Exporter = sceneExporter;
            Name = name;
            Description = description;
            vlstVertex = new List<SVertex>();
            FaceIndices = new List<uint>();
        }

        private string name;
        internal string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private C3DGeomObject geomObject;
        internal C3DGeomObject CachedGeometry
        {
            get
            {
                return geomObject;
            }
            set
            {
                geomObject = value;
            }
        }

        private string description;
        internal string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        private Naming.SceneExporter exporter;
        private Naming.SceneExporter Exporter
        {
            get
            {
                return exporter;
            }
            set
            {
                exporter = value;
            }
        }

        /// <summary>
        /// Key looked up in the exporter's processor table during ExportToMesh to find the material
        /// applied to every face.
        /// </summary>
        private string materialKey;
        internal string MaterialKey
        {
            get
            {
                return materialKey;
            }
            set
            {
                materialKey = value;
            }
        }

        /// <summary>
        /// Each SVertex carries Position, Normal and TextureCoordinates; ApplyPlanarUvs overwrites
        /// the normals and, for vertices with a nonzero normal, the texture coordinates.
        /// </summary>
        private List<SVertex> vertices;
        internal List<SVertex> vlstVertex
        {
            get
            {
                return vertices;
            }
            set
            {
                vertices = value;
            }
        }

        private List<uint> faceIndices;
        /// <summary>
        /// Flat list where each run of three entries is one triangle indexing into vlstVertex; the
        /// loops read three at a time, so the count must be a multiple of three.
        /// </summary>
        internal List<uint> FaceIndices
        {
            get
            {
                return faceIndices;
            }
            set
            {
                faceIndices = value;
            }
        }

        /// <summary>
        /// Each non-degenerate triangle adds its unit normal to its three corners, so every
        /// adjacent triangle weighs the same regardless of its area. Resetting to zero first keeps
        /// repeated calls from piling up.
        /// </summary>
        private void updVertexNormal()
        {
            int vertexCount = vlstVertex.Count;

            for (int idx = 0; idx < vertexCount; idx++)
            {
                // Reading, changing and writing back keeps the list entry updated whether SVertex
                // is a value or reference type.
                SVertex vertex = vlstVertex[idx];
                vertex.Normal = new Vector3(0.0f, 0.0f, 0.0f);
                vlstVertex[idx] = vertex;
            }

            int count = FaceIndices.Count;
            uint u = 0;

            while (u < count)
            {
                int i1 = (int)FaceIndices[(int)u];
                int i2 = (int)FaceIndices[(int)(u + 1)];
                int i3 = (int)FaceIndices[(int)(u + 2)];

                Vector3 p1 = vlstVertex[i1].Position;
                Vector3 p2 = vlstVertex[i2].Position;
                Vector3 p3 = vlstVertex[i3].Position;

                Vector3 E1 = p2 - p1;
                Vector3 E2 = p3 - p1;

                // Direction follows the winding p1→p2→p3; collinear or repeated corners give a
                // zero vector, which the next check skips.
                Vector3 N = Vector3.Cross(E1, E2);

                if (N.LengthSquared() > 0.0f)
                {
                    N.Normalize();
                    // accumulation of the normals
                    SVertex vertex = vlstVertex[i1];
                    vertex.Normal = vertex.Normal + N;
                    vlstVertex[i1] = vertex;

                    vertex = vlstVertex[i2];
                    vertex.Normal = vertex.Normal + N;
                    vlstVertex[i2] = vertex;

                    vertex = vlstVertex[i3];
                    vertex.Normal = vertex.Normal + N;
                    vlstVertex[i3] = vertex;
                }

                u += 3;
            }

            // A vertex used by no non-degenerate triangle keeps a zero normal, and ApplyPlanarUvs
            // then leaves its texture coordinates untouched.
            int normalCount = vlstVertex.Count;
            for (int idx = 0; idx < normalCount; idx++)
            {
                SVertex vertex = vlstVertex[idx];
                Vector3 normal = vertex.Normal;
                if (normal.LengthSquared() > 0.0f)
                {
                    normal.Normalize();
                    vertex.Normal = normal;
                    vlstVertex[idx] = vertex;
                }
            }
        }

        /// <summary>
        /// Scans every position for per-axis minimum and maximum and always returns 0. On an empty
        /// list the results stay at float.MaxValue and float.MinValue.
        /// </summary>
        internal int ComputeBounds(ref Vector3 minVertex, ref Vector3 maxVertex)
        {
            float minX, minY, minZ, maxX, maxY, maxZ;
            minX = minY = minZ = float.MaxValue;
            maxX = maxY = maxZ = float.MinValue;

            int i = 0;
            int count = vlstVertex.Count;

            while (i < count)
            {
                Vector3 vert = vlstVertex[i].Position;

                if (vert.X < minX)
                    minX = vert.X;
                if (vert.X > maxX)
                    maxX = vert.X;

                if (vert.Y < minY) minY = vert.Y;
                if (vert.Y > maxY) maxY = vert.Y;

                if (vert.Z < minZ) minZ = vert.Z;
                if (vert.Z > maxZ) maxZ = vert.Z;

                i++;
            }

            minVertex = new Vector3(minX, minY, minZ);
            maxVertex = new Vector3(maxX, maxY, maxZ);

            return 0;
        }

        /// <summary>
        /// Example with bounds (0,0,0)–(4,2,8), a vertex at (2,1,6) and normal (0.9,0.1,0.2): X
        /// dominates, so u = +1 × 6/8 = 0.75 and v = −1/2 = −0.5. Always returns 0.
        /// </summary>
        internal int ApplyPlanarUvs(bool unitScale = false)
        {
            float sizeX, sizeY, sizeZ;
            Vector3 minVertex;
            Vector3 maxVertex;

            float u, v;
            int i, count;

            updVertexNormal();

            minVertex = new Vector3();
            maxVertex = new Vector3();
            ComputeBounds(ref minVertex, ref maxVertex);

            sizeX = maxVertex.X - minVertex.X;
            sizeY = maxVertex.Y - minVertex.Y;
            sizeZ = maxVertex.Z - minVertex.Z;

            // With sizes forced to 1, u and v become raw distances from the box minimum in model
            // units, so the texture repeats per unit instead of stretching once across the box.
            if (unitScale)
            {
                float unit = 1.0f;
                sizeZ = unit;
                sizeX = unit;
                sizeY = unit;
            }

            count = vlstVertex.Count;
            i = 0;

            while (i < count)
            {
                u = v = 0.0f;

                Vector3 pos = vlstVertex[i].Position;
                Vector3 n = vlstVertex[i].Normal;

                if (n.LengthSquared() > 0.0f)
                {
                    // Ties are settled in the order X, then Z, then Y. The sign of the dominant
                    // component multiplies u, so opposite-facing sides get u of opposite sign.
                    // Without unitScale, an axis used here must have nonzero extent or the
                    // division is by zero.
                    if (Math.Abs(n.X) >= Math.Abs(n.Y) && Math.Abs(n.X) >= Math.Abs(n.Z))
                    {
                        u = n.X / Math.Abs(n.X) * ((pos.Z - minVertex.Z) / sizeZ);
                        v = -((pos.Y - minVertex.Y) / sizeY);
                    }
                    else if (Math.Abs(n.Z) >= Math.Abs(n.Y) && Math.Abs(n.Z) >= Math.Abs(n.X))
                    {
                        u = -(n.Z / Math.Abs(n.Z)) * ((pos.X - minVertex.X) / sizeX);
                        v = -((pos.Y - minVertex.Y) / sizeY);
                    }
                    else if (Math.Abs(n.Y) >= Math.Abs(n.Z) && Math.Abs(n.Y) >= Math.Abs(n.X))
                    {
                        u = n.Y / Math.Abs(n.Y) * ((pos.X - minVertex.X) / sizeX);
                        v = -((pos.Z - minVertex.Z) / sizeZ);
                    }

                    SVertex vertex = vlstVertex[i];
                    vertex.TextureCoordinates = new Vector2(u, v);
                    vlstVertex[i] = vertex;
                }

                i++;
            }

            return 0;
        }

        /// <summary>
        /// Returns false without touching geomobj when there are no vertices or no indices, and
        /// true once points, faces and UVs are written.
        /// </summary>
        internal bool ExportToMesh(Naming.SceneExporter sceneExporter, C3DScene scene, C3DGeomObject geomobj)
        {
            if (vlstVertex.Count == 0)
                return false;

            if (FaceIndices.Count == 0)
                return false;

            C3DPointList pntLst = geomobj.GetPointList();

            pntLst.SetSize(vlstVertex.Count);

            int i = 0;
            foreach (SVertex elem in vlstVertex)
            {
                pntLst.SetElementAt(i++, elem.Position.X, elem.Position.Y, elem.Position.Z);
            }

            C3DFaceList fclt = geomobj.GetFaceList();
            // One face per three indices, for example 12 indices give 4 triangles.
            fclt.SetSize(FaceIndices.Count / 3);
            i = 0;
            int[] v = new int[3];

            foreach (uint faceindex in FaceIndices)
            {
                v[i % 3] = (int)faceindex;
                MaterialBinding.MaterialApplier applier = null;

                // The lookup repeats for each index. When no applier is found, the face's material
                // id is left as it was.
                sceneExporter.GetProcessors().TryGetValue(MaterialKey, out applier);

                if (applier != null)
                {
                    fclt.SetMaterialID(i / 3, applier.Material.GetMaterialID());
                }

                i++;

                // After the third index of a triangle, i/3−1 is that triangle's slot; for example,
                // i = 6 writes triangle 1.
                if (i % 3 == 0)
                    fclt.SetPolySize(i / 3 - 1, 3, v);
            }

            CUVWChannel uvwChannel = geomobj.CreateUVWChannel();
            CUVWPointList uvLst = uvwChannel.GetUVWPointList();
            uvLst.SetSize(vlstVertex.Count);

            i = 0;
            foreach (var vertex in vlstVertex)
            {
                // ApplyPlanarUvs stores v as a negative offset, so negating here exports a
                // positive V; for example, −0.5 becomes 0.5.
                uvLst.SetElementAt(i++, vertex.TextureCoordinates.X, -vertex.TextureCoordinates.Y, 0.0f);
            }

            CUVWFaceList uvfclt = uvwChannel.GetUVWFaceList();
            // UV points line up one-to-one with mesh points, so UV faces reuse the same vertex
            // indices as the geometry faces.
            uvfclt.SetSize(FaceIndices.Count / 3);

            i = 0;
            foreach (uint face in FaceIndices)
            {
                v[i % 3] = (int)face;
                i++;

                if (i % 3 == 0)
                    uvfclt.SetPolySize(i / 3 - 1, 3, v);
            }

            return true;
        }
    }
}
