/*
 * Holds one node of a tree of exportable items and writes the tree into a C3DScene. Each node
 * keeps a transform relative to its parent, a list of geometry items, instance, xref and block
 * flags, and several integer ids. SetParent keeps the parent pointer and the parent's child list
 * in step, and GetWorldTransform and IsEmpty walk that tree. ExportToScene is called on a node and
 * recurses depth first through its children. It creates either a hidden marker or a scene node
 * with geometry for each node, tags the geometry with the element id, and brackets block subtrees
 * with two calls on the exporter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections.Generic;
using aG9l5RvJRW3BJhMCJd;
using HKGuEj7NttJYuiBKDX;
using wAx4A0jrL58eSuBp03;

using DalnoRo.Framework.MathLib;
using DalnoRo.Framework.Mootools;


namespace SceneHierarchy
{
    internal class ExportNode
    {
        /// <summary>
        /// Upward link used by GetWorldTransform. SetParent assigns it so that the parent's
        /// _children list matches it.
        /// </summary>
        private ExportNode _parent;
        private string _id;
        private string _name;
        private gZaPUelhRTLQtMx484 _exporter;

        /// <summary>
        /// Transform relative to the parent node. ExportToScene applies it as is to scene nodes,
        /// because those nodes are nested under the parent's scene node.
        /// </summary>
        private Matrix _localTransform;
        private List<M0kjd1hVFpEs1YT5Wr> _geometries;
        private bool _isInstance;
        private bool _isXref;
        private bool _isBlock;

        /// <summary>
        /// Child list that SetParent adds to and removes from. ExportToScene and IsEmpty read it
        /// without a null check, so it must hold a list before either is called.
        /// </summary>
        private List<ExportNode> _children;
        private Int32 _elementId;
        private Int32 _typeId;
        private Int32 _markerId;
        private Int32 _symbolId;
        #region Properties
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string GetId()
        {
            return _id;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetId(string value)
        {
            _id = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string GetName()
        {
            return _name;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetName(string value)
        {
            _name = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private gZaPUelhRTLQtMx484 GetExporter()
        {
            return _exporter;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetExporter(gZaPUelhRTLQtMx484 value)
        {
            _exporter = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Matrix GetLocalTransform()
        {
            return _localTransform;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetLocalTransform(Matrix value)
        {
            _localTransform = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Matrix GetWorldTransform()
        {
            // Composes the transform from the top of the tree down. For a chain root R, child C
            // and grandchild G, G's result is R * C * G, and the order of the factors matters for
            // matrices.
            if (GetParent() != null)
            {
                return (GetParent().GetWorldTransform() * GetLocalTransform());
            }
            return (GetLocalTransform());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<M0kjd1hVFpEs1YT5Wr> GetGeometries()
        {
            return _geometries;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetGeometries(List<M0kjd1hVFpEs1YT5Wr> geometries)
        {
            _geometries = geometries;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsInstance()
        {
            return _isInstance;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetInstance(bool value)
        {
            _isInstance = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsXref()
        {
            return _isXref;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetXref(bool value)
        {
            _isXref = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsBlock()
        {
            return _isBlock;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetBlock(bool value)
        {
            _isBlock = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ExportNode GetParent()
        {
            return _parent;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetParent(ExportNode value)
        {
            // if this was set previously
            if (_parent != null)
            {
                // Detaches from the old parent first so the node is never listed under two
                // parents. Passing the current parent again removes the node and appends it at the
                // end of that parent's list. Passing null just detaches it.
                _parent.GetChildren().Remove(this);
            }
            _parent = value;
            if (_parent != null)
            {
                _parent.GetChildren().Add(this);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ExportNode> GetChildren()
        {
            return _children;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetChildren(List<ExportNode> children)
        {
            _children = children;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Int32 GetElementId()
        {
            return _elementId;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetElementId(Int32 value)
        {
            _elementId = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Int32 GetTypeId()
        {
            return _typeId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetTypeId(Int32 value)
        {
            _typeId = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Int32 GetMarkerId()
        {
            return _markerId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetMarkerId(Int32 value)
        {
            _markerId = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Int32 GetSymbolId()
        {
            return _symbolId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetSymbolId(Int32 value)
        {
            _symbolId = value;
        }
        #endregion
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ExportToScene(gZaPUelhRTLQtMx484 exporter, C3DScene scene, C3DSceneNode parentNode, Boolean createSymbolNode, Boolean handleBlocks)
        {
            Single sizeX = new Single();
            Single sizeY = new Single();
            Single sizeZ = new Single();
            C3DSceneNode marker = null;
            C3DSceneNode parent = null;
            C3DSceneNode node = null;
            C3DGeomObject geometry = null;

            // if we are doing blocks
            if (IsBlock() && handleBlocks)
            {
                // For a block, when block handling is on, the exporter is called with this node
                // before the subtree is exported. The matching call at the end of the method runs
                // after the children.
                exporter.oH510r3by().V9Rk0ERMY1(this);
            }
            // An instance with no children becomes only a hidden unit-sized (1, 1, 1) marker
            // carrying the marker id, and no scene node is made for it. A non-xref instance with
            // no geometries produces nothing at all.
            if (IsInstance() && (GetChildren().Count == 0))
            {
                sizeX = 1f;
                sizeY = 1f;
                sizeZ = 1f;

                if (IsXref())
                {
                    marker = ((oWxFdUHy3ZgynqTu5k)exporter.oH510r3by()).IJ0kfgWp74(sizeX, sizeY, sizeZ, GetMarkerId());
                    marker.MarkAsHidden(true);
                    // The marker gets the full world transform, not the local one, because it is
                    // not placed under this tree's scene nodes by this method.
                    marker.SetNodeLocalTM(0, GetWorldTransform());
                }
                else if (GetGeometries().Count > 0)
                {
                    marker = exporter.oH510r3by().aQskYGTDuf(sizeX, sizeY, sizeZ, GetMarkerId());
                    marker.MarkAsHidden(true);
                    marker.SetNodeLocalTM(0, GetWorldTransform());
                }
            }
            else
            {
                parent = parentNode;
                // The symbol node is inserted between parentNode and this node at most once. The
                // flag is cleared before the children recurse, so descendants attach under this
                // node rather than creating more symbol nodes.
                if (createSymbolNode && (parentNode != null))
                {
                    parent = ((oWxFdUHy3ZgynqTu5k)exporter.oH510r3by()).jirkvPkDZa(parentNode, GetSymbolId(), GetTypeId());
                    createSymbolNode = false;
                }
                // With no parent given, and no symbol node made, the node hangs off the scene
                // root.
                if (parent == null)
                {
                    parent = scene.GetRoot();
                }
                node = null;
                // if we need to create a node
                if (!IsInstance())
                {
                    node = scene.CreateChildNode(parent);
                    node.MarkAsSelected(true);
                    node.SetName(GetName());
                    node.SetNodeLocalTM(0, GetLocalTransform());
                    // Exactly one geometry is attached straight to the node. Any other count,
                    // including zero, takes the group branch, which for zero gives an empty group
                    // object.
                    if (GetGeometries().Count == 1)
                    {
                        // A non-null result from urVVGixq8y is shared through
                        // CreateObjectInstance. Otherwise a fresh geometry object is created,
                        // filled by UAdVjOD7Xx, and HYuVhC3uoS runs only when that fill returned
                        // true.
                        geometry = GetGeometries()[0].urVVGixq8y();
                        if ((geometry != null))
                        {
                            geometry = scene.CreateObjectInstance(
                                geometry, node);
                        }
                        else
                        {
                            geometry = node.Create3DGeomObject();
                            if ((GetGeometries()[0].UAdVjOD7Xx(exporter, scene, geometry)))
                            {
                                GetGeometries()[0].HYuVhC3uoS(geometry);
                            }
                        }
                        // Tags the geometry with this node's element id under the exporter's
                        // lUyz3Zgyn key, whichever way the geometry object was obtained.
                        geometry.SetIntCustomData(
                            gZaPUelhRTLQtMx484.lUyz3Zgyn, GetElementId());
                    }
                    else
                    {
                        C3DBaseObject group = node.Create3DGroupObject();
                        // The group object and each of the per-geometry objects below carry the
                        // same element id.
                        group.SetIntCustomData(
                            gZaPUelhRTLQtMx484.lUyz3Zgyn, GetElementId());
                        // if multiple createObjGroup
                        foreach (M0kjd1hVFpEs1YT5Wr item in GetGeometries())
                        {
                            C3DSceneNode childNode = scene.CreateChildNode(node);
                            childNode.MarkAsSelected(true);
                            childNode.SetName(GetName());
                            // An identity transform keeps each child node exactly at the group
                            // node's transform, so the geometries are not offset from the group.
                            childNode.SetNodeLocalTM(0, Matrix.Identity);
                            geometry = item.urVVGixq8y();
                            if ((geometry != null))
                            {
                                geometry = scene.CreateObjectInstance(
                                    geometry, childNode);
                            }
                            else
                            {
                                geometry = childNode.Create3DGeomObject();
                                if ((item.UAdVjOD7Xx(exporter, scene, geometry)))
                                {
                                    item.HYuVhC3uoS(geometry);
                                }
                            }
                            geometry.SetIntCustomData(
                                gZaPUelhRTLQtMx484.lUyz3Zgyn, GetElementId());
                        }
                    }
                }
                // Recursion passes the node just created as the parent, which is null for
                // instances, along with the possibly cleared symbol flag.
                foreach (ExportNode child in GetChildren())
                {
                    child.ExportToScene(exporter, scene, node, createSymbolNode, handleBlocks);
                }
            }
            // Closes the bracket opened before the subtree, for a block when block handling is on.
            // It runs on both the marker path and the node path.
            if (IsBlock() && handleBlocks)
            {
                ((oWxFdUHy3ZgynqTu5k)exporter.oH510r3by()).xf2kaFDTgJ(this);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Boolean IsEmpty()
        {
            // A null geometry list is treated as empty here. The node is non-empty as soon as it,
            // or any descendant, has at least one geometry, and the search stops at the first such
            // descendant.
            if ((GetGeometries() != null) && (GetGeometries().Count > 0))
            {
                return (false);
            }
            foreach (ExportNode child in GetChildren())
            {
                if ((!child.IsEmpty()))
                {
                    return false;
                }
            }
            // A leaf with no geometries, or a subtree made only of such leaves, counts as empty.
            return (true);
        }
        #endregion
    }
}
