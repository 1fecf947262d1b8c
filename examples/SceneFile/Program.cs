// The wrapper library's example: builds a scene with a mesh (a quad and a triangle) and a cube,
// triangulates and welds the mesh, saves the scene to the file named on the command line and
// prints the file.
using System;
using System.IO;
using DalnoRo.Framework.MathLib;
using DalnoRo.Framework.Mootools;

namespace SceneFile
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: SceneFile <output file>");
                return 1;
            }
            Library.Initialize();
            C3DScene scene = C3DScene.CreateScene();
            scene.GetRoot().SetName("Example");

            C3DMaterial paint = scene.CreateMaterial();
            paint.SetName("Paint");
            paint.SetDiffuseColor(0, new Color3(0.8f, 0.2f, 0.1f));

            // A unit quad and a triangle on its right edge, given with their own points: the
            // triangle's points 4 and 5 repeat the quad's corners 1 and 2.
            float[,] corners = { { 0, 0 }, { 1, 0 }, { 1, 1 }, { 0, 1 }, { 1, 0 }, { 1, 1 }, { 2, 0.5f } };
            C3DSceneNode panelNode = scene.CreateChildNode(scene.GetRoot());
            panelNode.SetName("Panel");
            C3DGeomObject panel = panelNode.Create3DGeomObject();
            CUVWChannel uvw = panel.CreateUVWChannel();
            panel.GetPointList().SetSize(7);
            uvw.GetUVWPointList().SetSize(7);
            for (int i = 0; i < 7; i++)
            {
                panel.GetPointList().SetElementAt(i, corners[i, 0], corners[i, 1], 0f);
                uvw.GetUVWPointList().SetElementAt(i, corners[i, 0] / 2f, corners[i, 1], 0f);
            }
            int[][] polygons = { new[] { 0, 1, 2, 3 }, new[] { 4, 6, 5 } };
            panel.GetFaceList().SetSize(2);
            uvw.GetUVWFaceList().SetSize(2);
            for (int i = 0; i < 2; i++)
            {
                panel.GetFaceList().SetPolySize(i, polygons[i].Length, polygons[i]);
                panel.GetFaceList().SetMaterialID(i, paint.GetMaterialID());
                uvw.GetUVWFaceList().SetPolySize(i, polygons[i].Length, polygons[i]);
            }
            panel.Triangulate();
            panel.Weld3DPoints(0.001f);

            C3DSceneNode boxNode = scene.CreateChildNode(scene.GetRoot());
            boxNode.SetName("Box");
            boxNode.Create3DCubeObject(1f, 1f, 1f);

            bool saved;
            using (C3DIo file = new C3DIo(args[0], default(C3DIo.FileParserFlags)))
            {
                saved = file.Save(scene, null);
            }
            scene.Delete();
            Library.Shutdown();
            if (!saved)
            {
                Console.WriteLine("The scene could not be saved to " + args[0]);
                return 1;
            }
            Console.Write(File.ReadAllText(args[0]));
            return 0;
        }
    }
}
