/*
 * Exports small text models end to end and checks the written scene text. ExportRun writes a model
 * into a temp folder, opens it and calls StartExport. The tests then search the resulting file for
 * node, object and material lines. Settings gives a ByCategory baseline with vegetation on, and
 * Count tallies literal occurrences. Two tests work below StartExport. One builds a UvMapper quad
 * by hand and exports it into a mesh. The other repeats StartExport's setup of texture folder,
 * library paths and texture map, then calls ExportScene directly so the UVs can be read from the
 * builder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using DalnoRo.Framework.Graphics;
using DalnoRo.Framework.MathLib;
using DalnoRo.Framework.Mootools;
using MaterialLibraryExport;
using MeshTools;
using Naming;
using TelriRo.Export.Revit;
using Xunit;

namespace TelriRo.Tests
{
    [Collection("Native file formats")]
    public class ExportTests
    {
        /// <summary>
        /// Two walls, a table instance and a planting, every one but the planting using Brick; the
        /// second wall gives only the category id, with no name after the colon.
        /// </summary>
        private const string House =
            "saved yes\nview 3d\n" +
            "material Brick color=180,60,40\n" +
            "element 101 category=-2000011:Walls name=\"Basic Wall\" material=Brick at=0,0,0 size=20,0.5,10\n" +
            "element 102 category=-2000011 name=\"Basic Wall\" material=Brick at=0,19.5,0 size=20,0.5,10\n" +
            "instance 201 category=-2000080:Furniture family=Table type=\"1200x600\" material=Brick at=5,5,0 rotation=90 size=4,2,2.5\n" +
            "planting 301 family=Tree type=Maple at=15,15,0 size=6,6,20\n";

        /// <summary>
        /// Vegetation is turned on so plantings are exported unless a test turns it off again.
        /// </summary>
        private static ExportSettings Settings(ExportSettings.CollapseStrategy mode = ExportSettings.CollapseStrategy.ByCategory)
        {
            ExportSettings settings = new ExportSettings();
            settings.CollapseMode = mode;
            settings.SetExportVegetation(true);
            return settings;
        }

        private static int Count(string text, string part)
        {
            // Regex.Escape makes the part match literally, so quotes, dots and equals signs count
            // as themselves; matches never overlap.
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void HouseExportWritesNodesMaterialsAndMeshes()
        {
            ExportRun run = new ExportRun(House);
            Assert.Equal(ExportResult.AllDone, run.Export(Settings()));
            Assert.Contains("node \"model.txt\"", run.Scene);
            Assert.Contains("\n  node \"Walls\"", run.Scene);
            Assert.Contains("\n  node \"Furniture\"", run.Scene);
            // Each box element exports as 24 points and 12 faces, four corners and two triangles
            // on each of six sides, so the three matches are the two walls and the table.
            Assert.Equal(3, Count(run.Scene, "object kind=1 points=24 faces=12 materials=1 uvw=1"));
            // The diffuse values are the model's bytes over 255: 180/255 = 0.7058824, 60/255 =
            // 0.2352941, 40/255 = 0.1568628.
            Assert.Contains("material id=1 name=\"Brick\" diffuse=0.7058824 0.2352941 0.1568628 transparency=0 map=\"\"", run.Scene);
            // The planting becomes a box under the vegetation branch, placed at its location.
            Assert.Contains("node \"cube_0\" hidden=0 t=15 15 0\n        object kind=1 points=8 faces=6", run.Scene);
        }

        /// <summary>
        /// The second row holds only a planting, dropped with vegetation off, and an element in the
        /// Lines category, which is skipped, so nothing is left to export.
        /// </summary>
        [Theory]
        [InlineData("saved yes\nview 3d\n")]
        [InlineData("saved yes\nview 3d\nplanting 301 family=Tree type=Maple size=6,6,20\nelement 5 category=-2008000:Lines size=9,9,9\n")]
        public void EmptyOrAllSkippedModelExportsNothing(string model)
        {
            ExportRun run = new ExportRun(model);
            ExportSettings settings = Settings();
            settings.SetExportVegetation(false);
            Assert.Equal(ExportResult.NothingDone, run.Export(settings));
            // ExportRun leaves Scene null when no output file exists, so this also checks that
            // NothingDone writes no file.
            Assert.Null(run.Scene);
        }

        /// <summary>
        /// Leading spaces give depth, two per level: ByCategory and CollapseByMaterial put their
        /// group directly under the root, Application groups under "Default", and ByFamily puts
        /// "Furniture" one level deeper.
        /// </summary>
        [Theory]
        [InlineData((int)ExportSettings.CollapseStrategy.ByCategory, "\n  node \"Walls\" hidden=0 t=0 0 0\n    node \"Basic Wall\"")]
        [InlineData((int)ExportSettings.CollapseStrategy.ByFamily, "\n    node \"Furniture\" hidden=0 t=0 0 0\n")]
        [InlineData((int)ExportSettings.CollapseStrategy.CollapseByMaterial, "\n  node \"Brick\" hidden=0 t=0 0 0\n")]
        [InlineData((int)ExportSettings.CollapseStrategy.Application, "\n  node \"Default\" hidden=0 t=0 0 0\n")]
        public void EachCollapseModeGroupsTheScene(int mode, string group)
        {
            ExportRun run = new ExportRun(House);
            Assert.Equal(ExportResult.AllDone, run.Export(Settings((ExportSettings.CollapseStrategy)mode)));
            Assert.Contains(group, run.Scene);
        }

        /// <summary>
        /// Embedded keeps the source path and records the file's 123 bytes in the map line without
        /// copying it; Folder copies the file into out\textures and points the map there, relative
        /// to the scene.
        /// </summary>
        [Theory]
        [InlineData((int)ExportSettings.TextureExportKind.Embedded, "map=\"tmp\\brick.png\" embedded=123", "tmp")]
        [InlineData((int)ExportSettings.TextureExportKind.Folder, "map=\"textures\\brick.png\"\n", "textures")]
        public void TexturesAreEmbeddedOrKeptBesideTheFile(int textures, string map, string folder)
        {
            ExportSettings.TextureExportKind kind = (ExportSettings.TextureExportKind)textures;
            ExportRun run = new ExportRun("saved yes\nview 3d\nmaterial Brick color=180,60,40 texture=tex/brick.png\nelement 101 category=-2000011:Walls material=Brick size=20,0.5,10\n");
            run.File("tex/brick.png", 123);
            ExportSettings settings = Settings();
            settings.ExportTextures = kind;
            Assert.Equal(ExportResult.AllDone, run.Export(settings));
            Assert.Contains(map, run.Scene);
            string copy = Path.Combine(run.Folder, "out", folder, "brick.png");
            // Only Folder makes the copy and its folder; with Embedded no out\tmp folder is
            // created.
            Assert.Equal(kind == ExportSettings.TextureExportKind.Folder, File.Exists(copy));
            Assert.Equal(kind == ExportSettings.TextureExportKind.Folder, Directory.Exists(Path.GetDirectoryName(copy)));
        }

        /// <summary>
        /// Wall 101 and group 90 are selected, Grouped Wall belongs to group 90, Hidden Wall is
        /// hidden, Tiny Wall is far smaller than the rest, and the link pulls in annex.txt, whose
        /// wall uses a textured Glass material.
        /// </summary>
        private const string Rules =
            "saved yes\nview 3d\n" +
            "group 90 name=Entrance category=-2000095:\"Model Groups\"\n" +
            "element 101 category=-2000011:Walls name=\"Selected Wall\" size=20,0.5,10\n" +
            "element 102 category=-2000011 name=\"Grouped Wall\" at=0,20,0 size=20,0.5,10 group=90\n" +
            "element 103 category=-2000011 name=\"Other Wall\" at=0,40,0 size=20,0.5,10\n" +
            "element 104 category=-2000011 name=\"Hidden Wall\" at=0,60,0 size=20,0.5,10\n" +
            "element 105 category=-2000011 name=\"Tiny Wall\" at=0,80,0 size=1,0.5,1\n" +
            "planting 301 family=Tree type=Maple at=15,15,0 size=6,6,20\n" +
            "link 401 file=annex.txt at=30,0,0\n" +
            "select 101 90\nhide 104\n";

        /// <summary>
        /// Each row turns on one rule and lists, split on '|', names that must and must not appear:
        /// selection keeps a wall through its selected group, links brings in the annex wall with
        /// its copied texture, and dummy replaces the 24-point boxes with cube nodes.
        /// </summary>
        [Theory]
        [InlineData("visible", "Other Wall|Grouped Wall", "Hidden Wall|Tiny Wall|Annex Wall|Maple")]
        [InlineData("selection", "Selected Wall|Grouped Wall", "Other Wall")]
        [InlineData("links", "Annex Wall|map=\"textures\\glass.png\"", "")]
        [InlineData("vegetation", "Maple", "")]
        [InlineData("dummy", "cube_0", "points=24")]
        public void ElementRulesKeepAndDropTheRightElements(string rule, string kept, string dropped)
        {
            ExportRun run = new ExportRun(Rules);
            File.WriteAllText(Path.Combine(run.Folder, "annex.txt"), "material Glass texture=tex/glass.png\nelement 11 category=-2000011:Walls name=\"Annex Wall\" material=Glass size=10,0.5,8\n");
            run.File("tex/glass.png", 5);
            ExportSettings settings = new ExportSettings();
            // Textures go to a folder only in the links row, so the glass map line appears there
            // and no other row writes texture files.
            settings.ExportTextures = rule == "links" ? ExportSettings.TextureExportKind.Folder : ExportSettings.TextureExportKind.None;
            settings.MinimalSize = 0.5f;
            settings.ExportContent = rule == "selection" ? ExportSettings.ExportContentKind.Selection : ExportSettings.ExportContentKind.Visible;
            settings.SetIncludeLinkedFiles(rule == "links");
            settings.SetExportVegetation(rule == "vegetation");
            settings.ConvertToDummy = rule == "dummy";
            if (settings.ConvertToDummy)
            {
                settings.CollapseMode = ExportSettings.CollapseStrategy.Application;
            }
            Assert.Equal(ExportResult.AllDone, run.Export(settings));
            foreach (string name in kept.Split('|'))
            {
                Assert.Contains(name, run.Scene);
            }
            // RemoveEmptyEntries turns an empty dropped list into no checks; no row has an empty
            // kept list, so its plain Split is enough.
            foreach (string name in dropped.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Assert.DoesNotContain(name, run.Scene);
            }
        }

        [Fact]
        public void MeshGetsOneFaceAndOneUvFacePerTriangle()
        {
            SceneExporter exporter = new SceneExporter(Path.Combine(Path.GetTempPath(), "mesh.fbx"));
            C3DScene scene = exporter.GetSceneBuilder().Scene();
            C3DGeomObject geometry = scene.GetRoot().Create3DGeomObject();
            UvMapper quad = new UvMapper(exporter, "geom-1", "Mesh");
            quad.MaterialKey = "1";
            foreach (Vector3 corner in new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 0f), new Vector3(0f, 1f, 0f) })
            {
                quad.vlstVertex.Add(new SVertex(corner, new Vector3(), new Vector2()));
            }
            // Six indices make two triangles over the four corners, 0-1-2 and 0-2-3, so the mesh
            // should get two faces and two UV faces.
            quad.FaceIndices.AddRange(new uint[] { 0, 1, 2, 0, 2, 3 });

            Assert.True(quad.ExportToMesh(exporter, scene, geometry));
            Assert.Equal(2, geometry.GetFaceList().GetSize());
            // The first UVW channel is read back to check that each triangle got a matching UV
            // face.
            CUVWChannel uvw = (CUVWChannel)geometry.GetChannels().GetChannelByIndex(0, Channel3DType.UVW_CHANNEL);
            Assert.Equal(2, uvw.GetUVWFaceList().GetSize());
            // The saved file counts the faces that got a polygon.
            Assert.Contains("  object kind=1 points=4 faces=2 materials=- uvw=1 custom=-", WrapperLibraryTests.Save(scene, false));
        }

        /// <summary>
        /// The expected maxima are 20 divided by the texture's scale factor: 6.5616798 and
        /// 3.2808399 are 2 and 1 times 3.2808399, giving about 3.048 in U and 6.096 in V, while the
        /// library row has no scale and keeps 20 in both.
        /// </summary>
        [Theory]
        [InlineData("texture=tex/brick.png scale=2,1,m", "tex/brick.png", "textures/brick.png", 20 / 6.5616798f, 20 / 3.2808399f)]
        [InlineData("library=Hardwood", "out/1/Mats/wild_cherry_cherry.png", "textures/wild_cherry_cherry.png", 20f, 20f)]
        public void TextureIsFoundCopiedAndItsScaleReachesTheUvs(string texture, string source, string copy, float maxU, float maxV)
        {
            ExportRun run = new ExportRun("saved yes\nview 3d\nmaterial Skin color=180,60,40 " + texture + "\nelement 101 category=-2000011:Walls material=Skin size=20,0.5,10\n");
            // The source holds 7 bytes so its copy can be recognised by size; the library row
            // places it under the output folder, where the lookup from the loaded library paths is
            // expected to find it.
            run.File(source, 7);
            TelriroExporter exporter = run.Open();
            // As StartExport does before the walk.
            string output = Path.Combine(run.Folder, "out");
            exporter.TextureFolder = Path.Combine(output, "textures");
            Directory.CreateDirectory(exporter.TextureFolder);
            MaterialLibraryHelper.LoadLibraryPaths(output);
            MaterialLibraryHelper.InitializeTextureMap();
            SceneExporter scene = new SceneExporter(Path.Combine(output, "scene.fbx"));

            // ExportScene walks the active 3D view into the builder, whose ExtraPlants mesh
            // templates are then read back for their texture coordinates.
            Assert.True(exporter.ExportScene(scene, scene.GetSceneBuilder(), run.Doc, (View3D)run.Doc.ActiveView, Settings()));

            Assert.Equal(7, new FileInfo(Path.Combine(output, copy)).Length);
            var vertices = scene.GetSceneBuilder().ExtraPlants().SelectMany(p => p.GetMeshTemplates()).SelectMany(m => m.vlstVertex).ToList();
            // 24 vertices are the single wall box, four on each of its six sides.
            Assert.Equal(24, vertices.Count);
            Assert.Equal(maxU, vertices.Max(v => v.TextureCoordinates.X), 3);
            Assert.Equal(maxV, vertices.Max(v => v.TextureCoordinates.Y), 3);
        }
    }
}
