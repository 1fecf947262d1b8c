/*
 * Holds one node of an export tree and turns that tree into scene nodes. A node is placed by a
 * local matrix and carries mesh templates, flags and indices that choose what BuildSceneNodes
 * creates for it. SetParent keeps parent links and child lists in step, and ComputeWorldTransform
 * walks the parent links up to the root. BuildSceneNodes recurses depth first over the children.
 * Each template caches its first built mesh, so later nodes that use the same template get an
 * instance of it rather than a second copy.
 */
using System.Collections.Generic;
using DalnoRo.Framework.MathLib;
using DalnoRo.Framework.Mootools;

namespace SceneGeneration
{
    internal class ExportNode
    {
        /// <summary>
        /// Null for a root; changed only through SetParent, which also updates the child lists.
        /// </summary>
        private ExportNode _parent;
        private string _name;
        private string _displayName;
        private Naming.SceneExporter _exporter;
        private Matrix _localTransform;
        private List<MeshTools.UvMapper> _meshTemplates;
        private bool _isLeaf;
        private bool _isPlanting;
        private bool _isSelected;
        /// <summary>
        /// Kept in step with the children's _parent fields by SetParent and read in insertion order
        /// by BuildSceneNodes and IsEmpty.
        /// </summary>
        private List<ExportNode> _children;
        private int _customDataValue;
        private int _nodeIndex;
        private int _layerIndex;
        private int _colorIndex;

        /// <summary>
        /// Starts with an identity transform and empty template and child lists; the flags start
        /// false, the indices 0 and the parent null.
        /// </summary>
        internal ExportNode(Naming.SceneExporter exporter, string name, string displayName)
        {
            SetExporter(exporter);
            SetName(name);
            SetDisplayName(displayName);
            SetLocalTransform(Matrix.Identity);
            SetMeshTemplates(new List<MeshTools.UvMapper>());
            SetChildren(new List<ExportNode>());
        }

        internal string GetName()
        {
            return _name;
        }
        internal void SetName(string value)
        {
            _name = value;
        }
        internal string GetDisplayName()
        {
            return _displayName;
        }
        internal void SetDisplayName(string value)
        {
            _displayName = value;
        }
        private Naming.SceneExporter GetExporter()
        {
            return _exporter;
        }
        private void SetExporter(Naming.SceneExporter value)
        {
            _exporter = value;
        }
        internal Matrix GetLocalTransform()
        {
            return _localTransform;
        }
        internal void SetLocalTransform(Matrix value)
        {
            _localTransform = value;
        }
        /// <summary>
        /// Multiplies each ancestor's local matrix on the left of the node's own, so the root's
        /// matrix is applied last; a root returns its local matrix unchanged.
        /// </summary>
        internal Matrix ComputeWorldTransform()
        {
            if (GetParent() != null)
            {
                return GetParent().ComputeWorldTransform() * GetLocalTransform();
            }
            else
            {
                return GetLocalTransform();
            }
        }
        internal List<MeshTools.UvMapper> GetMeshTemplates()
        {
            return _meshTemplates;
        }
        internal void SetMeshTemplates(List<MeshTools.UvMapper> templates)
        {
            _meshTemplates = templates;
        }
        internal bool IsLeaf()
        {
            return _isLeaf;
        }
        internal void SetIsLeaf(bool value)
        {
            _isLeaf = value;
        }
        internal bool IsPlanting()
        {
            return _isPlanting;
        }
        internal void SetIsPlanting(bool value)
        {
            _isPlanting = value;
        }
        internal bool IsSelected()
        {
            return _isSelected;
        }
        internal void SetIsSelected(bool value)
        {
            _isSelected = value;
        }
        internal ExportNode GetParent()
        {
            return _parent;
        }
        /// <summary>
        /// Detaches the node from any old parent's list before linking it to the new one; null only
        /// detaches it. Passing the current parent again removes the node and appends it, so it
        /// moves to the end of the sibling list.
        /// </summary>
        internal void SetParent(ExportNode value)
        {
            if (_parent != null)
            {
                _parent.GetChildren().Remove(this);
            }
            _parent = value;
            if (_parent != null)
            {
                _parent.GetChildren().Add(this);
            }
        }
        private List<ExportNode> GetChildren()
        {
            return _children;
        }
        private void SetChildren(List<ExportNode> children)
        {
            _children = children;
        }
        internal int GetCustomDataValue()
        {
            return _customDataValue;
        }
        internal void SetCustomDataValue(int value)
        {
            _customDataValue = value;
        }
        internal int GetNodeIndex()
        {
            return _nodeIndex;
        }
        internal void SetNodeIndex(int value)
        {
            _nodeIndex = value;
        }
        internal int GetLayerIndex()
        {
            return _layerIndex;
        }
        internal void SetLayerIndex(int value)
        {
            _layerIndex = value;
        }
        internal int GetColorIndex()
        {
            return _colorIndex;
        }
        internal void SetColorIndex(int value)
        {
            _colorIndex = value;
        }
        /// <summary>
        /// When the node is selected and notifyBuilder is set, BeginPlant and EndPlant bracket the
        /// build of the whole subtree.
        /// </summary>
        internal void BuildSceneNodes(Naming.SceneExporter exporter, C3DScene scene, C3DSceneNode parentNode, bool createGroup, bool notifyBuilder)
        {
            if (IsSelected() && notifyBuilder)
            {
                exporter.GetSceneBuilder().BeginPlant(this);
            }
            // A leaf with no children gets no visible node, only a hidden 1x1x1 box. A leaf that
            // is no planting and has no mesh templates produces nothing.
            if (IsLeaf() && GetChildren().Count == 0)
            {
                float width = 1f;
                float depth = 1f;
                float height = 1f;
                C3DSceneNode placeholder = null;
                if (IsPlanting())
                {
                    placeholder = exporter.GetSceneBuilder().AddCube(width, depth, height, GetLayerIndex());
                    placeholder.MarkAsHidden(true);
                    // The cube takes the world matrix rather than the local one that non-leaf
                    // nodes set below, because it is not attached under the node's parent here.
                    placeholder.SetNodeLocalTM(0, ComputeWorldTransform());
                }
                else if (GetMeshTemplates().Count > 0)
                {
                    placeholder = exporter.GetSceneBuilder().AddPlantCube(width, depth, height, GetLayerIndex());
                    placeholder.MarkAsHidden(true);
                    placeholder.SetNodeLocalTM(0, ComputeWorldTransform());
                }
            }
            else
            {
                // A leaf that has children creates no node of its own, so its children receive a
                // null parent and end up under the scene root.
                C3DSceneNode targetParent = parentNode;
                if (createGroup && parentNode != null)
                {
                    // Only the first level below a built node creates a group: createGroup is
                    // cleared here and passed down as false to this node's descendants. It is a
                    // per-call copy, so siblings still receive true. For example, with
                    // root(createGroup true, parentNode null), no group is made at the root, but
                    // each child of the root gets one through GetOrCreateNode.
                    targetParent = exporter.GetSceneBuilder().GetOrCreateNode(parentNode, GetColorIndex(), GetNodeIndex());
                    createGroup = false;
                }
                if (targetParent == null)
                {
                    targetParent = scene.GetRoot();
                }
                C3DSceneNode node = null;
                if (!IsLeaf())
                {
                    node = scene.CreateChildNode(targetParent);
                    node.MarkAsSelected(true);
                    node.SetName(GetDisplayName());
                    node.SetNodeLocalTM(0, GetLocalTransform());
                    // Zero templates also take this branch and give an empty group object; exactly
                    // one template is attached straight to the node with no group.
                    if (GetMeshTemplates().Count != 1)
                    {
                        C3DBaseObject group = node.Create3DGroupObject();
                        group.SetIntCustomData(Naming.SceneExporter.FilterMask, GetCustomDataValue());
                        foreach (MeshTools.UvMapper template in GetMeshTemplates())
                        {
                            C3DSceneNode childNode = scene.CreateChildNode(node);
                            childNode.MarkAsSelected(true);
                            childNode.SetName(GetDisplayName());
                            // Identity, because each template's child node sits exactly at the
                            // group node's place.
                            childNode.SetNodeLocalTM(0, Matrix.Identity);
                            C3DGeomObject geometry = template.CachedGeometry;
                            if (geometry != null)
                            {
                                // Reuses the mesh built the first time this template was met, as a
                                // new instance under this child node.
                                geometry = scene.CreateObjectInstance(geometry, childNode);
                            }
                            else
                            {
                                geometry = childNode.Create3DGeomObject();
                                // Only a mesh built without failure is cached; after a failure the
                                // next node that uses this template builds it again. The empty
                                // geometry object is still kept and tagged.
                                if (template.ExportToMesh(exporter, scene, geometry))
                                {
                                    template.CachedGeometry = geometry;
                                }
                            }
                            // Each geometry is tagged with the node's custom value under
                            // FilterMask, whether it was built or instanced.
                            geometry.SetIntCustomData(Naming.SceneExporter.FilterMask, GetCustomDataValue());
                        }
                    }
                    else
                    {
                        MeshTools.UvMapper template = GetMeshTemplates()[0];
                        C3DGeomObject geometry = template.CachedGeometry;
                        if (geometry != null)
                        {
                            geometry = scene.CreateObjectInstance(geometry, node);
                        }
                        else
                        {
                            geometry = node.Create3DGeomObject();
                            if (template.ExportToMesh(exporter, scene, geometry))
                            {
                                template.CachedGeometry = geometry;
                            }
                        }
                        geometry.SetIntCustomData(Naming.SceneExporter.FilterMask, GetCustomDataValue());
                    }
                }
                // node is null for a leaf, so a leaf's children go to the scene root.
                foreach (ExportNode child in GetChildren())
                {
                    child.BuildSceneNodes(exporter, scene, node, createGroup, notifyBuilder);
                }
            }
            if (IsSelected() && notifyBuilder)
            {
                exporter.GetSceneBuilder().EndPlant(this);
            }
        }
        /// <summary>
        /// True when no node in the subtree has a mesh template; planting flags are not checked, so
        /// a planting leaf without templates counts as empty even though BuildSceneNodes gives it a
        /// hidden cube.
        /// </summary>
        internal bool IsEmpty()
        {
            if (GetMeshTemplates() != null && GetMeshTemplates().Count > 0)
            {
                return false;
            }
            foreach (ExportNode child in GetChildren())
            {
                if (!child.IsEmpty())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
