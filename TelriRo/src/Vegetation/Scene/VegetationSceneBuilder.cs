/*
 * Builds a scene graph of named group nodes, with hidden cube objects filed under one hidden
 * holder node per type id. Items are registered through AddItem. BuildSceneTree then names the
 * scene root, can add a hidden "Vegetation" node, and asks each top-level item to build itself.
 * Cubes come from two paths. GetOrAddCube needs the Vegetation node. AddStackedCube needs a group
 * pushed by EnterItem and not yet popped by ExitItem. IsEmptyScene checks both the cube holders
 * and the pending items.
 */
using System.Collections.Generic;

using DalnoRo.Framework.Mootools;

using App.SceneGraph;
using whF098HpP3v3HumRMM;

namespace Vegetation.Scene
{
	internal class VegetationSceneBuilder
	{
		/// <summary>
		/// Holds the group nodes pushed by EnterItem. AddStackedCube places new cube holders under
		/// the top entry.
		/// </summary>
		private Stack<C3DSceneNode> nodeStack;

		private C3DSceneNode vegetationRoot;

		/// <summary>
		/// GetOrAddCube and AddStackedCube share these records, so whichever method first sees a
		/// type id decides where its holder sits.
		/// </summary>
		private Dictionary<int, CubeRecord> cubeRecords;

		private Dictionary<int, C3DSceneNode> groupNodes;

		internal Dictionary<int, C3DSceneNode> sceneNodes;

		private string sceneName;

		private string rootName;

		private NameTable nameTable;

		private List<SceneNode> items;

		private List<SceneNode> pendingItems;

		private C3DScene scene;

		internal string SceneName
		{
			get { return this.sceneName; }
			set { this.sceneName = value; }
		}

		internal string RootName
		{
			get { return this.rootName; }
			set { this.rootName = value; }
		}

		private NameTable Names
		{
			get { return this.nameTable; }
			set { this.nameTable = value; }
		}

		internal List<SceneNode> Items
		{
			get { return this.items; }
			set { this.items = value; }
		}

		internal List<SceneNode> PendingItems
		{
			get { return this.pendingItems; }
			set { this.pendingItems = value; }
		}

		internal C3DScene Scene
		{
			get { return this.scene; }
			set { this.scene = value; }
		}

		internal VegetationSceneBuilder(NameTable names, string sceneName, string rootName)
		{
			this.nodeStack = new Stack<C3DSceneNode>();
			this.cubeRecords = new Dictionary<int, CubeRecord>();
			this.groupNodes = new Dictionary<int, C3DSceneNode>();
			this.sceneNodes = new Dictionary<int, C3DSceneNode>();
			this.Names = names;
			this.SceneName = sceneName;
			this.RootName = rootName;
			this.Items = new List<SceneNode>();
			this.PendingItems = new List<SceneNode>();
			this.Scene = C3DScene.CreateScene();
			this.Scene.SetScaleFactor(30.48f);
		}

		/// <summary>
		/// When groupId equals nodeId, the node goes straight under parent. Otherwise it goes under
		/// a cached group node. Both caches are keyed by id alone, so after (p1, 5, 7) a call (p2,
		/// 5, 8) puts node 8 under group 5 beneath p1, and p2 is ignored.
		/// </summary>
		internal C3DSceneNode GetOrCreateNode(C3DSceneNode parent, int groupId, int nodeId)
		{
			C3DSceneNode groupNode;
			if (groupId == nodeId)
			{
				groupNode = parent;
			}
			else if (!this.groupNodes.TryGetValue(groupId, out groupNode))
			{
				groupNode = this.Scene.CreateChildNode(parent);
				groupNode.Create3DGroupObject();
				groupNode.SetName(this.Names.GetName(groupId));
				this.groupNodes.Add(groupId, groupNode);
			}

			C3DSceneNode node;
			if (!this.sceneNodes.TryGetValue(nodeId, out node))
			{
				node = this.Scene.CreateChildNode(groupNode);
				node.Create3DGroupObject();
				node.SetName(this.Names.GetName(nodeId));
				this.sceneNodes.Add(nodeId, node);
			}
			return node;
		}

		internal C3DSceneNode GetOrAddCube(float sizeX, float sizeY, float sizeZ, int typeId)
		{
			// This is null until BuildSceneTree runs with withVegetation true, so earlier calls
			// return no cube.
			if (this.vegetationRoot == null)
			{
				return null;
			}

			CubeRecord record;
			if (!this.cubeRecords.TryGetValue(typeId, out record))
			{
				record = new CubeRecord();
				record.Node = this.Scene.CreateChildNode(this.vegetationRoot);
				record.Node.MarkAsHidden(true);
				record.Node.Create3DGroupObject();
				record.Node.SetName(this.Names.GetName(typeId));
				this.cubeRecords.Add(typeId, record);
			}

			C3DSceneNode cubeNode = this.Scene.CreateChildNode(record.Node);
			cubeNode.MarkAsHidden(true);
			// The counter lives in the shared record, so names run cube_0, cube_1 and so on for
			// each type id.
			cubeNode.SetName("cube_" + record.Counter);
			record.Counter++;
			cubeNode.Create3DCubeObject((double)sizeX, (double)sizeY, (double)sizeZ);
			return cubeNode;
		}

		internal C3DSceneNode AddStackedCube(float sizeX, float sizeY, float sizeZ, int typeId)
		{
			// Peek throws InvalidOperationException on an empty stack, so calls belong between
			// EnterItem and ExitItem for a group item.
			if (this.nodeStack.Peek() == null)
			{
				return null;
			}

			CubeRecord record;
			if (!this.cubeRecords.TryGetValue(typeId, out record))
			{
				record = new CubeRecord();
				record.Node = this.Scene.CreateChildNode(this.nodeStack.Peek());
				record.Node.MarkAsHidden(true);
				record.Node.Create3DGroupObject();
				record.Node.SetName(this.Names.GetName(typeId));
				this.cubeRecords.Add(typeId, record);
			}

			C3DSceneNode cubeNode = this.Scene.CreateChildNode(record.Node);
			cubeNode.MarkAsHidden(true);
			cubeNode.SetName("cube_" + record.Counter);
			record.Counter++;
			cubeNode.Create3DCubeObject((double)sizeX, (double)sizeY, (double)sizeZ);
			return cubeNode;
		}

		internal void EnterItem(SceneNode item)
		{
			if (!item.IsGroup())
			{
				return;
			}

			// Each group node hangs under the scene root, not under the current stack top, so
			// nested items are not nested here.
			C3DSceneNode root = this.Scene.GetRoot();
			C3DSceneNode groupNode = this.Scene.CreateChildNode(root);
			groupNode.SetName(item.NodeName);
			groupNode.MarkAsHidden(true);
			groupNode.Create3DGroupObject();
			this.nodeStack.Push(groupNode);
		}

		internal void ExitItem(SceneNode item)
		{
			// This skips non-group items exactly as EnterItem does, which keeps every push paired
			// with one pop.
			if (!item.IsGroup())
			{
				return;
			}
			this.nodeStack.Pop();
		}

		internal void BuildSceneTree(NameTable names, bool withVegetation, bool optionA, bool optionB)
		{
			C3DSceneNode root = this.Scene.GetRoot();
			root.SetName(this.RootName);

			// This must run before GetOrAddCube for any cubes to be produced.
			if (withVegetation)
			{
				this.vegetationRoot = this.Scene.CreateChildNode(root);
				this.vegetationRoot.SetName("Vegetation");
				this.vegetationRoot.MarkAsHidden(true);
				this.vegetationRoot.Create3DGroupObject();
			}

			foreach (SceneNode item in this.Items)
			{
				// Only parentless items are visited, each with a null parent node.
				item.BuildScene(names, this.Scene, null, optionA, optionB);
			}
		}

		internal SceneNode AddItem(string name, string key, SceneNode parent)
		{
			SceneNode node = new SceneNode(this.Names, name, key);
			node.SetParent(parent);
			// Only parentless items become roots in Items, while every item is queued in
			// PendingItems for IsEmptyScene.
			if (parent == null)
			{
				this.Items.Add(node);
			}
			this.PendingItems.Add(node);
			return node;
		}

		internal bool IsEmptyScene()
		{
			// Any cube holder makes the scene non-empty, even though every cube is hidden.
			if (this.cubeRecords != null && this.cubeRecords.Count > 0)
			{
				return false;
			}

			foreach (SceneNode item in this.PendingItems)
			{
				if (!item.AllChildrenMatch())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Counter is the next suffix for cube names under Node, starting at 0.
		/// </summary>
		internal class CubeRecord
		{
			public C3DSceneNode Node;

			public int Counter;
		}
	}
}
