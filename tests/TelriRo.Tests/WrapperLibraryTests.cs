/*
 * Exercises the native scene wrapper directly: building node trees, meshes, UVW channels and
 * materials, saving scenes to text, and collapsing nodes into groups. Tests build a scene with
 * CreateScene and use Node and Mesh to add named nodes and one-triangle meshes. They read results
 * back through getters or through Save, which initializes the library, writes a temp file and
 * returns its lines. Each test frees its scene with Delete or Dispose at the end. The collection
 * definition runs every class that joins "Native file formats" without parallelism, since one test
 * shuts the library down and starts it again.
 */
using System;
using System.IO;
using System.Linq;
using DalnoRo.Framework.MathLib;
using DalnoRo.Framework.Mootools;
using Xunit;

namespace TelriRo.Tests
{
    /// <summary>
    /// Registering the file formats is process-wide, so these tests run alone, never next to an
    /// export of another test class.
    /// </summary>
    [CollectionDefinition("Native file formats", DisableParallelization = true)]
    public class NativeFileFormatsCollection
    {
    }

    /// <summary>
    /// The wrapper library used the way the add-in uses it, on the native stand-in. What has no
    /// getter (names, translations, custom data) is read back from the saved file.
    /// </summary>
    [Collection("Native file formats")]
    public class WrapperLibraryTests
    {
        /// <summary>
        /// Custom-data key for the int that Mesh stores; the saved file prints it as key:value
        /// after custom=.
        /// </summary>
        private const uint Mask = 1380275785u;
        /// <summary>
        /// Flag bits read with IsFlagSet: MarkAsHidden sets bit 1 and MarkAsSelected sets bit 2.
        /// </summary>
        private const uint Hidden = 1;
        private const uint Selected = 2;

        /// <summary>
        /// Puts the offset in the fourth column of an identity matrix, the layout the saved t=
        /// field reads back, so Translation(1, 2, 3) prints t=1 2 3.
        /// </summary>
        private static Matrix Translation(float x, float y, float z)
        {
            Matrix m = Matrix.Identity;
            m.M14 = x;
            m.M24 = y;
            m.M34 = z;
            return m;
        }

        private static C3DSceneNode Node(C3DScene scene, C3DSceneNode parent, string name)
        {
            // New children are appended after existing siblings, so creation order is the order
            // that Save and GetRightNode show.
            C3DSceneNode node = scene.CreateChildNode(parent);
            node.SetName(name);
            return node;
        }

        /// <summary>A triangle mesh on a new node, its faces with materialId, its data under Mask.</summary>
        private static C3DGeomObject Mesh(C3DScene scene, C3DSceneNode parent, string name, int materialId, int data)
        {
            C3DGeomObject mesh = Node(scene, parent, name).Create3DGeomObject();
            C3DPointList points = mesh.GetPointList();
            points.SetSize(3);
            points.SetElementAt(0, 0f, 0f, 0f);
            points.SetElementAt(1, 1f, 0f, 0f);
            points.SetElementAt(2, 0f, 1f, 0f);
            C3DFaceList faces = mesh.GetFaceList();
            faces.SetSize(1);
            // One triangle over the three points, with the given material on face 0.
            faces.SetPolySize(0, 3, new[] { 0, 1, 2 });
            faces.SetMaterialID(0, materialId);
            mesh.SetIntCustomData(Mask, data);
            return mesh;
        }

        internal static string[] Save(C3DScene scene, bool embedded)
        {
            // Initialized on every call because
            // SaveNeedsRegisteredFormatsAndWritesObjectsAndMaterials shuts the library down, and
            // saving without registered formats fails.
            DalnoRo.Framework.Mootools.Library.Initialize();
            // A unique file name keeps repeated saves from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), "wrapper-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                using (C3DIo file = new C3DIo(path, default(C3DIo.FileParserFlags)))
                using (CSceneExportOptions options = new CSceneExportOptions(default(CSceneExportOptions.SceneExportFlags)))
                {
                    // With embedding on, a material's map line also gets embedded= followed by the
                    // map file's size in bytes.
                    options.SetEmbeddedCustomData(embedded);
                    Assert.True(file.Save(scene, options));
                }
                return File.ReadAllLines(path);
            }
            finally
            {
                // Deleted in finally so a failed save or assertion leaves no temp file behind.
                File.Delete(path);
            }
        }

        private static string[] NodeLines(C3DScene scene)
        {
            // TrimStart lets nested node lines, indented two spaces per level, match too; object,
            // material and scene lines are dropped.
            return Save(scene, false).Where(line => line.TrimStart().StartsWith("node")).ToArray();
        }

        [Fact]
        public void SceneTreeKeepsOrderFlagsNamesAndTransforms()
        {
            C3DScene scene = C3DScene.CreateScene();
            C3DSceneNode root = scene.GetRoot();
            root.SetName("Project");
            C3DSceneNode walls = Node(scene, root, "Walls");
            C3DSceneNode doors = Node(scene, root, "Doors");
            C3DSceneNode wall = Node(scene, walls, "Wall 1");
            walls.SetNodeLocalTM(0, Translation(1f, 2f, 3f));
            wall.SetNodeLocalTM(0, Translation(0.5f, 0f, -4f));
            doors.MarkAsHidden(true);
            wall.MarkAsSelected(true);

            // Navigation goes from a parent to its first child, then right across siblings: walls
            // is the first child and doors follows it, while doors has neither a right sibling nor
            // children, so both of those lookups return null.
            Assert.Equal(walls.GetNodeID(), scene.GetChildNode(root).GetNodeID());
            Assert.Equal(doors.GetNodeID(), scene.GetRightNode(walls).GetNodeID());
            Assert.Null(scene.GetRightNode(doors));
            Assert.Null(scene.GetChildNode(doors));
            Assert.Equal(walls.GetNodeID(), scene.GetParent(wall).GetNodeID());
            Assert.True(doors.IsFlagSet(Hidden));
            Assert.False(walls.IsFlagSet(Hidden));
            Assert.True(wall.IsFlagSet(Selected));
            Assert.NotNull(wall.GetNodeTM(0, false).GetTranslation());

            // Each node prints its local translation, not the composed one: Wall 1 shows 0.5 0 -4
            // even though its parent is moved by 1 2 3.
            Assert.Equal(new[]
            {
                "scene scale=1",
                "node \"Project\" hidden=0 t=0 0 0",
                "  node \"Walls\" hidden=0 t=1 2 3",
                "    node \"Wall 1\" hidden=0 t=0.5 0 -4",
                "  node \"Doors\" hidden=1 t=0 0 0",
            }, Save(scene, false));
            // ShowHiddenNodes clears the hidden flag that MarkAsHidden set.
            scene.ShowHiddenNodes();
            Assert.False(doors.IsFlagSet(Hidden));
            scene.Delete();
        }

        [Fact]
        public void CreatedSceneIsFreedOnceByDispose()
        {
            C3DScene scene = C3DScene.CreateScene();
            C3DSceneNode root = scene.GetRoot();
            // A second Dispose does not throw, and a node taken from the freed scene then throws
            // InvalidOperationException.
            scene.Dispose();
            scene.Dispose();
            Assert.Throws<InvalidOperationException>(() => root.GetNodeID());
        }

        [Fact]
        public void MeshStoresPointsFacesMaterialsAndUvw()
        {
            C3DScene scene = C3DScene.CreateScene();
            C3DMaterial brick = scene.CreateMaterial();
            C3DGeomObject mesh = Mesh(scene, scene.GetRoot(), "Wall", brick.GetMaterialID(), 7);
            C3DFaceList faces = mesh.GetFaceList();
            C3DFace face = new C3DFace();
            Assert.Equal(3, mesh.GetPointList().GetSize());
            // ElementAt returns null past the last point and GetFace returns false past the last
            // face, rather than throwing.
            Assert.NotNull(mesh.GetPointList().ElementAt(2));
            Assert.Null(mesh.GetPointList().ElementAt(3));
            Assert.True(faces.GetFace(0, face));
            Assert.Equal(brick.GetMaterialID(), face.GetMaterialID());
            Assert.False(faces.GetFace(1, face));

            CUVWChannel created = mesh.CreateUVWChannel();
            created.GetUVWPointList().SetSize(3);
            // Only the second UVW point is given a value; the other two keep whatever SetSize left
            // there.
            created.GetUVWPointList().SetElementAt(1, 1f, 0f, 0f);
            created.GetUVWFaceList().SetSize(1);
            created.GetUVWFaceList().SetPolySize(0, 3, new[] { 0, 1, 2 });

            CDependentChannels channels = mesh.GetChannels();
            // Counting by type finds the one UVW channel and no normal channel, and index 0 of the
            // UVW type returns it as a CUVWChannel.
            Assert.Equal(1, channels.GetChannelsNumber(Channel3DType.UVW_CHANNEL, true));
            Assert.Equal(0, channels.GetChannelsNumber(Channel3DType.POINT_NORMAL_CHANNEL, true));
            CUVWChannel uvw = Assert.IsType<CUVWChannel>(channels.GetChannelByIndex(0, Channel3DType.UVW_CHANNEL));
            Assert.Equal(3, uvw.GetUVWPointList().GetSize());
            Assert.True(uvw.GetUVWFaceList().GetFace(0, new CUVWFace()));
            face.Dispose();
            // A second Dispose of the face does not throw.
            face.Dispose();
            scene.Delete();
        }

        [Fact]
        public void MaterialKeepsTransparencyAndDiffuseMap()
        {
            C3DScene scene = C3DScene.CreateScene();
            C3DMaterial glass = scene.CreateMaterial();
            glass.SetTransparencyFactor(0, 0.25f);
            Assert.Equal(0.25f, glass.GetTransparencyFactor(0));
            Assert.True(glass.IsTransparent(0));
            Assert.Null(glass.GetDiffuseMaps());
            // An empty map path is refused with false, and the getter stays null until a real name
            // is set.
            Assert.False(glass.SetDiffuseMaps(string.Empty));
            Assert.True(glass.SetDiffuseMaps("glass.png"));
            Assert.NotNull(glass.GetDiffuseMaps());
            Assert.Equal(glass.GetMaterialID(), scene.GetMaterialByID(glass.GetMaterialID()).GetMaterialID());
            // Looking up an id that no material has returns null.
            Assert.Null(scene.GetMaterialByID(glass.GetMaterialID() + 1));
            scene.Delete();
        }

        [Fact]
        public void SaveNeedsRegisteredFormatsAndWritesObjectsAndMaterials()
        {
            string map = Path.Combine(Path.GetTempPath(), "wrapper-map-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(map, new byte[123]);
            C3DScene scene = C3DScene.CreateScene();
            // The scale factor is written on the first saved line as scene scale=30.48.
            scene.SetScaleFactor(30.48f);
            C3DMaterial brick = scene.CreateMaterial();
            brick.SetName("Brick");
            brick.SetDiffuseColor(0, new Color3(1f, 0.5f, 0f));
            brick.SetTransparencyFactor(0, 0.25f);
            brick.SetDiffuseMaps(map);
            C3DGeomObject mesh = Mesh(scene, scene.GetRoot(), "Wall", brick.GetMaterialID(), 3);
            // The add-in's order: the list is sized by indices and face k gets the k-th triangle.
            mesh.GetFaceList().SetSize(6);
            mesh.GetFaceList().SetPolySize(1, 3, new[] { 2, 1, 0 });
            mesh.CreateUVWChannel();
            Node(scene, scene.GetRoot(), "Box").Create3DCubeObject(1f, 2f, 3f);
            Node(scene, scene.GetRoot(), "Group").Create3DGroupObject();

            string path = Path.Combine(Path.GetTempPath(), "wrapper-" + Guid.NewGuid().ToString("N") + ".txt");
            DalnoRo.Framework.Mootools.Library.Shutdown();
            try
            {
                // After Shutdown the save fails and creates no file, even with null options.
                Assert.False(new C3DIo(path, default(C3DIo.FileParserFlags)).Save(scene, null));
                Assert.False(File.Exists(path));
            }
            finally
            {
                // Re-initializing in finally keeps later saves working even if the assertions
                // above fail.
                DalnoRo.Framework.Mootools.Library.Initialize();
            }

            // Lines run scene, root, then node and object pairs for Wall, Box and Group, then the
            // material: nine lines in all, with the cube as 8 points and 6 faces and the group as
            // kind=8.
            string[] lines = Save(scene, true);
            File.Delete(map);
            Assert.Equal("scene scale=30.48", lines[0]);
            Assert.Equal("    object kind=1 points=3 faces=2 materials=1 uvw=1 custom=" + Mask + ":3", lines[3]);
            Assert.Equal("    object kind=1 points=8 faces=6 materials=- uvw=0 custom=-", lines[5]);
            Assert.Equal("    object kind=8 points=0 faces=0 materials=- uvw=0 custom=-", lines[7]);
            // embedded=123 is the size of the 123-byte map written above; the map is deleted
            // before this check, after Save has read it.
            Assert.Equal("material id=1 name=\"Brick\" diffuse=1 0.5 0 transparency=0.25 map=\"" + map + "\" embedded=123", lines[8]);
            Assert.Equal(9, lines.Length);
            // Without embedding the same material line has no embedded field.
            Assert.DoesNotContain("embedded", Save(scene, false)[8]);
            scene.Delete();
        }

        [Fact]
        public void CollapseGroupsObjectsByFilterAndByMaterial()
        {
            C3DScene scene = C3DScene.CreateScene();
            C3DSceneNode root = scene.GetRoot();
            C3DMaterial brick = scene.CreateMaterial();
            brick.SetName("Brick");
            C3DMaterial unnamed = scene.CreateMaterial();
            C3DSceneNode level = Node(scene, root, "Level");
            level.SetNodeLocalTM(0, Translation(0f, 0f, 10f));
            Mesh(scene, level, "Wall", brick.GetMaterialID(), 0);
            Mesh(scene, level, "Door", unnamed.GetMaterialID(), 1);
            Mesh(scene, root, "Slab", brick.GetMaterialID(), 0);

            // Only meshes under level whose Mask data is 1 are matched, so Door alone moves into a
            // new Doors node under Level, and the tree then has seven node lines.
            scene.CollapseNodeByFilter(level, Mask, new[] { 1 }, new[] { "Doors" });
            string[] nodes = NodeLines(scene);
            Assert.Equal(new[] { "    node \"Doors\" hidden=0 t=0 0 0", "      node \"Door\" hidden=0 t=0 0 0" }, nodes.Skip(4).Take(2));
            Assert.Equal(7, nodes.Length);

            // -1 takes whatever no earlier value took; objects keep their place and their data.
            scene.CollapseSceneByFilter(Mask, new[] { 0, -1 }, new[] { "Walls", "Default" });
            // Skip(7) passes the seven node lines that came before this collapse; each moved
            // object takes its old parents' offsets, so Wall, at 0 0 0 under Level's 0 0 10, now
            // shows t=0 0 10 under Walls.
            Assert.Equal(new[]
            {
                "  node \"Walls\" hidden=0 t=0 0 0",
                "    node \"Wall\" hidden=0 t=0 0 10",
                "    node \"Slab\" hidden=0 t=0 0 0",
                "  node \"Default\" hidden=0 t=0 0 0",
                "    node \"Door\" hidden=0 t=0 0 10",
            }, NodeLines(scene).Skip(7));
            // The moved Wall still carries its custom data, Mask:0.
            Assert.Contains("      object kind=1 points=3 faces=1 materials=1 uvw=0 custom=" + Mask + ":0", Save(scene, false));

            // Objects go by their first material, in material id order; "material_2" has no name.
            scene.CollapseByMaterial();
            // The twelve node lines written earlier still come first in the saved file, and the
            // material groups follow them, Brick before the unnamed material_2.
            Assert.Equal(new[]
            {
                "  node \"Brick\" hidden=0 t=0 0 0",
                "    node \"Wall\" hidden=0 t=0 0 10",
                "    node \"Slab\" hidden=0 t=0 0 0",
                "  node \"material_2\" hidden=0 t=0 0 0",
                "    node \"Door\" hidden=0 t=0 0 10",
            }, NodeLines(scene).Skip(12));
            scene.Delete();
        }
    }
}
