/*
 * Builds a C3DScene tree for export. Plants registered through AddPlant are kept in two lists, and
 * BuildVegetation names the root, optionally adds a hidden "Vegetation" group and asks each
 * top-level plant to build its own nodes. Cubes hang either under that group (AddCube) or under
 * the plant opened most recently by BeginPlant and not yet closed by EndPlant (AddPlantCube).
 * Group nodes, named nodes and cube holders are cached by integer id, so a repeated id reuses the
 * node made first.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using DalnoRo.Framework.Mootools;

using Naming;
using PlantNode = SceneGeneration.ExportNode;

namespace SceneGeneration
{
    internal partial class SceneBuilder
    {
        /// <summary>
        /// Nodes of the selected plants that are currently open. The top entry is the parent for
        /// holders that AddPlantCube creates.
        /// </summary>
        private Stack<C3DSceneNode> plantStack;
        /// <summary>
        /// Stays null until BuildVegetation runs with createVegetationRoot set. Until then, AddCube
        /// returns null.
        /// </summary>
        private C3DSceneNode vegetationRoot;
        /// <summary>
        /// Holds one holder per id and is shared by AddCube and AddPlantCube. Whichever of them
        /// first sees an id decides where that holder sits.
        /// </summary>
        private Dictionary<int, CubeEntry> cubes;

        private Dictionary<int, C3DSceneNode> groupNodes = null;
        /// <summary>
        /// Item nodes by id. Once an id is stored, GetOrCreateNode returns that node whatever
        /// parent or group a later call passes.
        /// </summary>
        internal Dictionary<int, C3DSceneNode> NamedNodes = null;

        private string groupPrefix;
        private string rootName;

        private SceneExporter exporter;

        /// <summary>
        /// Holds only plants added without a parent. These are the starting points for
        /// BuildVegetation.
        /// </summary>
        private List<PlantNode> plants;
        /// <summary>
        /// Holds every plant added, nested ones included. IsEmpty checks this list.
        /// </summary>
        private List<PlantNode> extraPlants;
        private C3DScene scene;

        internal string GroupPrefix()
        {
            return groupPrefix;
        }

        internal void SetGroupPrefix(string value)
        {
            groupPrefix = value;
        }

        internal string RootName()
        {
            return rootName;
        }

        internal void SetRootName(string value)
        {
            rootName = value;
        }

        private SceneExporter Exporter()
        {
            return exporter;
        }

        private void SetExporter(SceneExporter value)
        {
            exporter = value;
        }

        internal List<PlantNode> Plants()
        {
            return plants;
        }

        internal void SetPlants(List<PlantNode> value)
        {
            plants = value;
        }

        internal List<PlantNode> ExtraPlants()
        {
            return extraPlants;
        }

        internal void SetExtraPlants(List<PlantNode> value)
        {
            extraPlants = value;
        }

        internal C3DScene Scene()
        {
            return scene;
        }

        internal void SetScene(C3DScene value)
        {
            scene = value;
        }

        internal SceneBuilder(SceneExporter sceneExporter, string prefix, string name)
        {
            plantStack = new Stack<C3DSceneNode>();
            cubes = new Dictionary<int, CubeEntry>();
            groupNodes = new Dictionary<int, C3DSceneNode>();
            NamedNodes = new Dictionary<int, C3DSceneNode>();

            SetExporter(sceneExporter);
            SetGroupPrefix(prefix);
            SetRootName(name);

            SetPlants(new List<PlantNode>());
            SetExtraPlants(new List<PlantNode>());

            SetScene(C3DScene.CreateScene());
            // Set once here, before any node is added to the new scene.
            Scene().SetScaleFactor(30.48f);
        }

        /// <summary>
        /// When groupId equals id, the node goes straight under parent. Otherwise it goes under a
        /// group node cached by groupId, which is created under parent the first time. For example,
        /// (p, 5, 7) creates group 5 under p and then node 7 inside it. A later (q, 5, 8) puts node
        /// 8 in that same group 5, which still sits under p.
        /// </summary>
        internal C3DSceneNode GetOrCreateNode(C3DSceneNode parent, int groupId, int id)
        {
            C3DSceneNode group;
            if (groupId == id)
            {
                group = parent;
            }
            else if (!groupNodes.TryGetValue(groupId, out group))
            {
                group = Scene().CreateChildNode(parent);
                group.Create3DGroupObject();
                group.SetName(Exporter().GetNodeName(groupId));
                groupNodes.Add(groupId, group);
            }

            C3DSceneNode node;
            if (NamedNodes.TryGetValue(id, out node)) return node;

            node = Scene().CreateChildNode(group);
            node.Create3DGroupObject();
            node.SetName(Exporter().GetNodeName(id));
            NamedNodes.Add(id, node);
            return node;
        }

        /// <summary>
        /// Each call adds a new hidden cube under the holder for id. The cubes are named cube_0,
        /// cube_1 and so on from the holder's CubeCount.
        /// </summary>
        internal C3DSceneNode AddCube(float sizeX, float sizeY, float sizeZ, int id)
        {
            if (vegetationRoot == null) return null;

            CubeEntry entry;
            if (!cubes.TryGetValue(id, out entry))
            {
                entry = new CubeEntry();
                entry.CubeNode = Scene().CreateChildNode(vegetationRoot);
                entry.CubeNode.MarkAsHidden(true);
                entry.CubeNode.Create3DGroupObject();
                entry.CubeNode.SetName(Exporter().GetNodeName(id));
                cubes.Add(id, entry);
            }

            C3DSceneNode cube = Scene().CreateChildNode(entry.CubeNode);
            cube.MarkAsHidden(true);
            cube.SetName(string.Concat("cube_", entry.CubeCount));
            entry.CubeCount++;
            cube.Create3DCubeObject(sizeX, sizeY, sizeZ);
            return cube;
        }

        /// <summary>
        /// Works like AddCube, but a new holder goes under the top of plantStack. A later call with
        /// the same id reuses that holder even if a different plant is open by then.
        /// </summary>
        internal C3DSceneNode AddPlantCube(float sizeX, float sizeY, float sizeZ, int id)
        {
            if (plantStack.Peek() == null) return null;

            CubeEntry entry;
            if (!cubes.TryGetValue(id, out entry))
            {
                entry = new CubeEntry();
                entry.CubeNode = Scene().CreateChildNode(plantStack.Peek());
                entry.CubeNode.MarkAsHidden(true);
                entry.CubeNode.Create3DGroupObject();
                entry.CubeNode.SetName(Exporter().GetNodeName(id));
                cubes.Add(id, entry);
            }

            C3DSceneNode cube = Scene().CreateChildNode(entry.CubeNode);
            cube.MarkAsHidden(true);
            cube.SetName(string.Concat("cube_", entry.CubeCount));
            entry.CubeCount++;
            cube.Create3DCubeObject(sizeX, sizeY, sizeZ);
            return cube;
        }

        /// <summary>
        /// The new node always goes under the scene root, not under an enclosing plant. Unselected
        /// plants push nothing, and EndPlant skips them as well, so each push is matched by one
        /// pop.
        /// </summary>
        internal void BeginPlant(PlantNode plant)
        {
            if (!plant.IsSelected()) return;

            C3DSceneNode root = Scene().GetRoot();
            C3DSceneNode node = Scene().CreateChildNode(root);
            node.SetName(plant.GetDisplayName());
            node.MarkAsHidden(true);
            node.Create3DGroupObject();
            plantStack.Push(node);
        }

        internal void EndPlant(PlantNode plant)
        {
            if (!plant.IsSelected()) return;
            plantStack.Pop();
        }

        /// <summary>
        /// When createVegetationRoot is set, this call must come before AddCube can return any
        /// nodes. Only top-level plants are visited here, and each gets null as its parent
        /// argument.
        /// </summary>
        internal void BuildVegetation(SceneExporter sceneExporter, bool createVegetationRoot, bool createGroup, bool notifyBuilder)
        {
            C3DSceneNode root = Scene().GetRoot();
            root.SetName(RootName());

            if (createVegetationRoot)
            {
                vegetationRoot = Scene().CreateChildNode(root);
                vegetationRoot.SetName("Vegetation");
                vegetationRoot.MarkAsHidden(true);
                vegetationRoot.Create3DGroupObject();
            }

            foreach (PlantNode plant in Plants())
            {
                plant.BuildSceneNodes(sceneExporter, Scene(), null, createGroup, notifyBuilder);
            }
        }

        /// <summary>
        /// Every new plant goes into ExtraPlants, but only one without a parent also goes into
        /// Plants.
        /// </summary>
        internal PlantNode AddPlant(string key, string name, PlantNode parent)
        {
            PlantNode plant = new PlantNode(Exporter(), key, name);
            plant.SetParent(parent);

            if (parent == null)
                Plants().Add(plant);
            ExtraPlants().Add(plant);
            return plant;
        }

        /// <summary>
        /// A single cube holder is enough to make the result false, whatever the plants report.
        /// </summary>
        internal bool IsEmpty()
        {
            if (cubes != null && cubes.Count > 0) return false;

            foreach (PlantNode plant in ExtraPlants())
            {
                // Every tracked plant, nested ones included, must be empty for the result to be
                // true. An empty list gives true.
                if (!plant.IsEmpty()) return false;
            }
            return true;
        }

        /// <summary>
        /// Pairs the holder node for one id with the number of cubes added to it so far. That count
        /// supplies the suffix for the next cube's name.
        /// </summary>
        internal class CubeEntry
        {
            public C3DSceneNode CubeNode;
            public int CubeCount;
        }
    }
}
