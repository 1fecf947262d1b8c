/*
 * Builds an exportable scene tree from items and cube records. Group nodes are cached by id so
 * each id gets one node. Hidden cubes hang under a per-id holder node, placed beneath either the
 * vegetation node or the group on top of a stack. RebuildScene must run before CreateCubeNode can
 * return anything, and group items need paired PushItemGroup and PopItemGroup calls so
 * CreateStackedCube sees the right parent.
 */
using System.Collections.Generic;
using DalnoRo.Framework.Mootools;
using SceneExport;

namespace SceneGeneration
{
	internal class SceneBuilder
	{
		private Stack<C3DSceneNode> groupStack;
		private C3DSceneNode vegetationNode;
		/// <summary>
		/// Both cube methods share these entries, so the first method to see an id fixes where that
		/// id's holder node lives for the other method as well.
		/// </summary>
		private Dictionary<int, CubeEntry> cubeEntries;
		private Dictionary<int, C3DSceneNode> parentGroupNodes;

		internal Dictionary<int, C3DSceneNode> groupNodes;

		internal string PrimaryLabel { get; set; }

		internal string SecondaryLabel { get; set; }

		private SceneExporter Exporter { get; set; }

		internal List<SceneItem> Items { get; set; }

		internal List<SceneItem> PendingItems { get; set; }

		internal C3DScene Scene { get; set; }

		internal C3DSceneNode GetOrCreateGroupNode(C3DSceneNode parent, int parentId, int groupId)
		{
			C3DSceneNode parentNode;
			// Equal ids mean the group goes directly under parent, with no intermediate
			// parent-group node.
			if (parentId == groupId)
			{
				parentNode = parent;
			}
			else if (!parentGroupNodes.TryGetValue(parentId, out parentNode))
			{
				parentNode = Scene.CreateChildNode(parent);
				parentNode.Create3DGroupObject();
				parentNode.SetName(Exporter.GetEntryName(parentId));
				parentGroupNodes.Add(parentId, parentNode);
			}

			C3DSceneNode groupNode;
			// A cached group is returned as is, even if it was first created under a different
			// parent.
			if (groupNodes.TryGetValue(groupId, out groupNode))
			{
				return groupNode;
			}

			groupNode = Scene.CreateChildNode(parentNode);
			groupNode.Create3DGroupObject();
			groupNode.SetName(Exporter.GetEntryName(groupId));
			groupNodes.Add(groupId, groupNode);
			return groupNode;
		}

		internal C3DSceneNode CreateCubeNode(float a, float e, float f, int g)
		{
			if (vegetationNode == null)
			{
				return null;
			}

			CubeEntry value;
			if (!cubeEntries.TryGetValue(g, out value))
			{
				value = new CubeEntry();
				value.Node = Scene.CreateChildNode(vegetationNode);
				value.Node.MarkAsHidden(true);
				value.Node.Create3DGroupObject();
				value.Node.SetName(Exporter.GetEntryName(g));
				cubeEntries.Add(g, value);
			}

			C3DSceneNode cube = Scene.CreateChildNode(value.Node);
			cube.MarkAsHidden(true);
			// The counter is per id: the first cube under an id is cube_0, the next cube_1.
			cube.SetName("cube_" + value.Counter);
			value.Counter++;
			cube.Create3DCubeObject(a, e, f);
			return cube;
		}

		internal C3DSceneNode CreateStackedCube(float a, float e, float f, int g)
		{
			// Stack<T>.Peek throws on an empty stack, so a group must already have been pushed.
			if (groupStack.Peek() == null)
			{
				return null;
			}

			CubeEntry value;
			if (!cubeEntries.TryGetValue(g, out value))
			{
				value = new CubeEntry();
				value.Node = Scene.CreateChildNode(groupStack.Peek());
				value.Node.MarkAsHidden(true);
				value.Node.Create3DGroupObject();
				value.Node.SetName(Exporter.GetEntryName(g));
				cubeEntries.Add(g, value);
			}

			C3DSceneNode cube = Scene.CreateChildNode(value.Node);
			cube.MarkAsHidden(true);
			cube.SetName("cube_" + value.Counter);
			value.Counter++;
			cube.Create3DCubeObject(a, e, f);
			return cube;
		}

		internal void PushItemGroup(SceneItem a)
		{
			if (!a.IsGroup())
			{
				return;
			}

			C3DSceneNode parentNode = Scene.GetRoot();
			C3DSceneNode value = Scene.CreateChildNode(parentNode);
			value.SetName((string)a.GetName());
			value.MarkAsHidden(true);
			value.Create3DGroupObject();
			groupStack.Push(value);
		}

		internal void PopItemGroup(SceneItem a)
		{
			if (!a.IsGroup())
			{
				return;
			}
			// Stack<T>.Pop throws if no matching push happened.
			groupStack.Pop();
		}

		internal void RebuildScene(SceneExporter a, bool e, bool f, bool g)
		{
			C3DSceneNode root = Scene.GetRoot();
			root.SetName(SecondaryLabel);
			if (e)
			{
				vegetationNode = Scene.CreateChildNode(root);
				vegetationNode.SetName("Vegetation");
				vegetationNode.MarkAsHidden(true);
				vegetationNode.Create3DGroupObject();
			}

			foreach (SceneItem item in Items)
			{
				// Top-level items are built with a null parent node.
				item.Build(a, Scene, null, f, g);
			}
		}

		internal SceneItem CreateItem(string a, string e, SceneItem f)
		{
			SceneItem value = new SceneItem(Exporter, a, e);
			value.SetParent(f);
			// Only root items go into Items, but every item is queued in PendingItems for
			// validation.
			if (f == null)
			{
				Items.Add(value);
			}
			PendingItems.Add(value);
			return value;
		}

		internal bool ValidateItems()
		{
			// Any recorded cube entry makes validation fail before the items are checked.
			if (cubeEntries != null && cubeEntries.Count > 0)
			{
				return false;
			}

			foreach (SceneItem current in PendingItems)
			{
				if (!current.IsValid())
				{
					return false;
				}
			}
			return true;
		}

		internal class CubeEntry
		{
			public C3DSceneNode Node;
			public int Counter;
		}
	}
}
