/*
 * Builds a tree of scene nodes and turns it into nodes and geometry objects of a C3DScene. Each
 * SceneNode holds a local matrix, a parent link kept in step with the parent's child list, a list
 * of geometry filters, three flags and four integers. BuildScene walks the tree depth first: a
 * node creates its own scene node under the parent it is given, attaches its geometry, then passes
 * the new node down as the parent for its children. The static helpers near the end take plain
 * objects, cast them to the concrete type and forward one call.
 */
using DalnoRo.Framework;
using DalnoRo.Framework.Mootools;
using DalnoRo.Framework.MathLib;

namespace App.SceneGraph
{
	internal class SceneNode
	{
		private SceneNode m_pParentNode;
		private string m_strId;
		private string m_strName;
		private whF098HpP3v3HumRMM.NameTable m_pNodeExp;
		private DalnoRo.Framework.MathLib.Matrix m_tmSelf;
		private System.Collections.Generic.List<fQW0Nj9mo7NiN9UCvb.GeometryFilter> m_listExpGeomObject;
		private bool m_bIsNodeInstance;
		private bool m_bIsImportNodeLayer;
		private bool m_bIsJointNode;
		private System.Collections.Generic.List<SceneNode> m_listSubNode;
		private int m_nUserID;
		private int m_nNodeFlags;
		private int m_nBoxFlags;
		private int m_nMeshFlags;

		internal string Title()
		{
			return m_strId;
		}
		
		internal void SetTitle(string value)
		{
			m_strId = value;
		}
		
		internal string NodeName()
		{
			return m_strName;
		}
		
		internal void SetNodeName(string value)
		{
			m_strName = value;
		}
		
		private whF098HpP3v3HumRMM.NameTable NodeTable()
		{
			return m_pNodeExp;
		}
		
		private void SetNodeTable(whF098HpP3v3HumRMM.NameTable value)
		{
			m_pNodeExp = value;
		}
		
		internal DalnoRo.Framework.MathLib.Matrix LocalTransform()
		{
			return m_tmSelf;
		}
		
		internal void SetLocalTransform(DalnoRo.Framework.MathLib.Matrix value)
		{
			m_tmSelf = value;
		}
		
		/// <summary>
		/// Computed recursively, not cached. For a node two levels down the result is root.Local *
		/// mid.Local * self.Local, so a change to any ancestor's matrix shows up at once.
		/// </summary>
		internal DalnoRo.Framework.MathLib.Matrix GetWorldTransform()
		{
			if (Parent() != null)
			{
				return GetTransformOf(Parent()) * LocalTransform();
			}
			return LocalTransform();
		}
		
		internal System.Collections.Generic.List<fQW0Nj9mo7NiN9UCvb.GeometryFilter> Geometries()
		{
			return m_listExpGeomObject;
		}
		
		internal void SetGeometries(System.Collections.Generic.List<fQW0Nj9mo7NiN9UCvb.GeometryFilter> geometries)
		{
			m_listExpGeomObject = geometries;
		}
		
		internal bool IsEmpty()
		{
			return m_bIsNodeInstance;
		}
		
		internal void SetIsEmpty(bool value)
		{
			m_bIsNodeInstance = value;
		}
		
		internal bool IsPlaceholder()
		{
			return m_bIsImportNodeLayer;
		}
		
		internal void SetIsPlaceholder(bool value)
		{
			m_bIsImportNodeLayer = value;
		}
		
		internal bool IsStatic()
		{
			return m_bIsJointNode;
		}
		
		internal void SetIsStatic(bool value)
		{
			m_bIsJointNode = value;
		}
		
		internal SceneNode Parent()
		{
			return m_pParentNode;
		}
		
		/// <summary>
		/// Detaches from the old parent's child list before attaching to the new one, so the parent
		/// link and the child lists always agree. Passing null only detaches. Passing the current
		/// parent removes the node and adds it again at the end of the list.
		/// </summary>
		internal void SetParent(SceneNode value)
		{
			if (m_pParentNode != null)
			{
				m_pParentNode.Children().Remove(this);
			}
			m_pParentNode = value;
			if (m_pParentNode != null)
			{
				m_pParentNode.Children().Add(this);
			}
		}
		
		private System.Collections.Generic.List<SceneNode> Children()
		{
			return m_listSubNode;
		}
		
		private void SetChildren(System.Collections.Generic.List<SceneNode> children)
		{
			m_listSubNode = children;
		}
		
		internal int Layer()
		{
			return m_nUserID;
		}
		
		internal void SetLayer(int value)
		{
			m_nUserID = value;
		}
		
		internal int Segments()
		{
			return m_nNodeFlags;
		}
		
		internal void SetSegments(int value)
		{
			m_nNodeFlags = value;
		}
		
		internal int Slices()
		{
			return m_nBoxFlags;
		}
		
		internal void SetSlices(int value)
		{
			m_nBoxFlags = value;
		}
		
		internal int Density()
		{
			return m_nMeshFlags;
		}
		
		internal void SetDensity(int value)
		{
			m_nMeshFlags = value;
		}
		
		/// <summary>
		/// When IsStatic() and trackItems are both true, TomfaJq54S and ExitItem are called on the
		/// H9UsaaiGW object. These calls come before and after the whole subtree is built,
		/// including the recursive child builds.
		/// </summary>
		internal void BuildScene(whF098HpP3v3HumRMM.NameTable nameTable, DalnoRo.Framework.Mootools.C3DScene scene, DalnoRo.Framework.Mootools.C3DSceneNode parentNode, bool useBuilderParent, bool trackItems)
		{
			if (IsStatic() && trackItems)
			{
				nameTable.H9UsaaiGW().TomfaJq54S(this);
			}
			// A flagged node with no children becomes at most one hidden 1x1x1 cube that uses
			// Slices(). It is created only when the node is a placeholder or has geometry.
			// Otherwise nothing is added for it.
			if (IsEmpty() && Children().Count == 0)
			{
				float sizeX = 1f;
				float sizeY = 1f;
				float sizeZ = 1f;
				DalnoRo.Framework.Mootools.C3DSceneNode cubeNode = null;
				if (IsPlaceholder())
				{
					// The cube comes from the builder rather than being created under parentNode,
					// so it is placed with the world transform instead of the local one.
					cubeNode = (DalnoRo.Framework.Mootools.C3DSceneNode)CreateNode(nameTable.H9UsaaiGW(), sizeX, sizeY, sizeZ, Slices());
					cubeNode.MarkAsHidden(true);
					cubeNode.SetNodeLocalTM(0, GetWorldTransform());
				}
				else if (Geometries().Count > 0)
				{
					cubeNode = ((Vegetation.Scene.VegetationSceneBuilder)GetSceneOf(nameTable)).AddStackedCube(sizeX, sizeY, sizeZ, Slices());
					cubeNode.MarkAsHidden(true);
					SetNodeTransform(cubeNode, 0, GetWorldTransform());
				}
			}
			else
			{
				DalnoRo.Framework.Mootools.C3DSceneNode targetParent = parentNode;
				// The given parent is swapped for a builder node keyed by Density() and Segments()
				// once. The flag is then cleared, so descendants reach the children loop with
				// false and do not look up a builder node again.
				if (useBuilderParent && parentNode != null)
				{
					targetParent = ((Vegetation.Scene.VegetationSceneBuilder)GetSceneOf(nameTable)).GetOrCreateNode(parentNode, Density(), Segments());
					useBuilderParent = false;
				}
				// A null parent falls back to the scene root, so a top-level call can pass null.
				if (targetParent == null)
				{
					targetParent = scene.GetRoot();
				}
				// This stays null when IsEmpty() is true. Children then get a null parent and,
				// through the check above, attach to the scene root.
				DalnoRo.Framework.Mootools.C3DSceneNode c3DSceneNode = null;
				if (!IsEmpty())
				{
					c3DSceneNode = (DalnoRo.Framework.Mootools.C3DSceneNode)CreateChildNode2(scene, targetParent);
					MarkSelected(c3DSceneNode, true);
					c3DSceneNode.SetName(NodeName());
					c3DSceneNode.SetNodeLocalTM(0, LocalTransform());
					// One geometry is attached directly to this node. Any other count, zero
					// included, goes to the group path. For example, three filters give a group
					// object plus three child nodes, and zero filters give an empty group.
					if (CountOf(Geometries()) == 1)
					{
						// If h7M4jjnZ09 returns an existing geometry object, it is shared through
						// an instance on this node. Otherwise a fresh object is created here and
						// filled only when hVC41liYep returns true.
						DalnoRo.Framework.Mootools.C3DGeomObject c3DGeomObject = Geometries()[0].h7M4jjnZ09();
						if (c3DGeomObject != null)
						{
							c3DGeomObject = (DalnoRo.Framework.Mootools.C3DGeomObject)CreateObjectInstance2(scene, c3DGeomObject, c3DSceneNode);
						}
						else
						{
							c3DGeomObject = c3DSceneNode.Create3DGeomObject();
							if (Geometries()[0].hVC41liYep(nameTable, scene, c3DGeomObject))
							{
								ApplyGeometry(Geometries()[0], c3DGeomObject);
							}
						}
						// The Layer() value is stored as integer custom data under the key
						// gV4zL87qh.
						SetLayerData(c3DGeomObject, whF098HpP3v3HumRMM.NameTable.gV4zL87qh, Layer());
					}
					else
					{
						DalnoRo.Framework.Mootools.C3DBaseObject groupObject = c3DSceneNode.Create3DGroupObject();
						groupObject.SetIntCustomData(whF098HpP3v3HumRMM.NameTable.gV4zL87qh, Layer());
						foreach (fQW0Nj9mo7NiN9UCvb.GeometryFilter geometry in Geometries())
						{
							DalnoRo.Framework.Mootools.C3DSceneNode geometryNode = (DalnoRo.Framework.Mootools.C3DSceneNode)CreateChildNode2(scene, c3DSceneNode);
							geometryNode.MarkAsSelected(true);
							geometryNode.SetName(NodeName());
							// The identity matrix makes each geometry child sit exactly at the
							// group node's transform.
							SetNodeTransform(geometryNode, 0, GetIdentityMatrix());
							DalnoRo.Framework.Mootools.C3DGeomObject c3DGeomObject2 = geometry.h7M4jjnZ09();
							if (c3DGeomObject2 != null)
							{
								c3DGeomObject2 = (DalnoRo.Framework.Mootools.C3DGeomObject)CreateObjectInstance2(scene, c3DGeomObject2, geometryNode);
							}
							else
							{
								c3DGeomObject2 = (DalnoRo.Framework.Mootools.C3DGeomObject)CreateGeomObject(geometryNode);
								if (MatchesGeometry(geometry, nameTable, scene, c3DGeomObject2))
								{
									geometry.SQo4Hqj0JW(c3DGeomObject2);
								}
							}
							((DalnoRo.Framework.Mootools.C3DBaseObject)c3DGeomObject2).SetIntCustomData(whF098HpP3v3HumRMM.NameTable.gV4zL87qh, Layer());
						}
					}
				}
				foreach (SceneNode current in Children())
				{
					BuildChild(current, nameTable, scene, c3DSceneNode, useBuilderParent, trackItems);
				}
			}
			if (IsStatic() && trackItems)
			{
				nameTable.H9UsaaiGW().ExitItem(this);
			}
		}
		
		/// <summary>
		/// Returns true only when this node and every descendant have no geometry. A null geometry
		/// list counts as empty, and a childless node without geometry yields true. The first node
		/// found with geometry stops the walk.
		/// </summary>
		internal bool AllChildrenMatch()
		{
			if (Geometries() != null && Geometries().Count > 0)
			{
				return false;
			}
			foreach (SceneNode current in Children())
			{
				if (!CheckChildren(current))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Each static helper below casts its object arguments to the concrete types it needs. An
		/// argument of another type throws InvalidCastException.
		/// </summary>
		internal static DalnoRo.Framework.MathLib.Matrix GetTransformOf(object node)
		{
			return ((SceneNode)node).GetWorldTransform();
		}
		internal static object CreateNode(object builder, float sizeX, float sizeY, float sizeZ, int slices)
		{
			// Delegates to GetOrAddCube on the builder, which BuildScene passes as the result of
			// H9UsaaiGW().
			return ((Vegetation.Scene.VegetationSceneBuilder)builder).GetOrAddCube(sizeX, sizeY, sizeZ, slices);
		}
		internal static object GetSceneOf(object nameTable)
		{
			// Returns the H9UsaaiGW object of the name table. BuildScene casts it to
			// VegetationSceneBuilder.
			return ((whF098HpP3v3HumRMM.NameTable)nameTable).H9UsaaiGW();
		}
		internal static void SetNodeTransform(object node, int index, DalnoRo.Framework.MathLib.Matrix transform)
		{
			((DalnoRo.Framework.Mootools.C3DSceneNode)node).SetNodeLocalTM(index, transform);
		}
		internal static object CreateChildNode2(object scene, object parent)
		{
			return ((DalnoRo.Framework.Mootools.C3DScene)scene).CreateChildNode((DalnoRo.Framework.Mootools.C3DSceneNode)parent);
		}
		internal static void MarkSelected(object node, bool selected)
		{
			((DalnoRo.Framework.Mootools.C3DSceneNode)node).MarkAsSelected(selected);
		}
		internal static int CountOf(object list)
		{
			return ((System.Collections.Generic.List<fQW0Nj9mo7NiN9UCvb.GeometryFilter>)list).Count;
		}
		internal static void ApplyGeometry(object filter, object geomObject)
		{
			((fQW0Nj9mo7NiN9UCvb.GeometryFilter)filter).SQo4Hqj0JW((DalnoRo.Framework.Mootools.C3DGeomObject)geomObject);
		}
		internal static object CreateObjectInstance2(object scene, object geomObject, object node)
		{
			return ((DalnoRo.Framework.Mootools.C3DScene)scene).CreateObjectInstance((DalnoRo.Framework.Mootools.C3DGeomObject)geomObject, (DalnoRo.Framework.Mootools.C3DSceneNode)node);
		}
		internal static void SetLayerData(object target, uint key, int value)
		{
			((DalnoRo.Framework.Mootools.C3DBaseObject)target).SetIntCustomData(key, value);
		}
		internal static DalnoRo.Framework.MathLib.Matrix GetIdentityMatrix()
		{
			return DalnoRo.Framework.MathLib.Matrix.Identity;
		}
		internal static object CreateGeomObject(object node)
		{
			return ((DalnoRo.Framework.Mootools.C3DSceneNode)node).Create3DGeomObject();
		}
		internal static bool MatchesGeometry(object filter, object nameTable, object scene, object geomObject)
		{
			return ((fQW0Nj9mo7NiN9UCvb.GeometryFilter)filter).hVC41liYep((whF098HpP3v3HumRMM.NameTable)nameTable, (DalnoRo.Framework.Mootools.C3DScene)scene, (DalnoRo.Framework.Mootools.C3DGeomObject)geomObject);
		}
		/// <summary>
		/// Passes the flags through unchanged, so a child sees whatever useBuilderParent value the
		/// parent's BuildScene holds after its own check.
		/// </summary>
		internal static void BuildChild(object child, object nameTable, object scene, object parentNode, bool useBuilderParent, bool trackItems)
		{
			((SceneNode)child).BuildScene((whF098HpP3v3HumRMM.NameTable)nameTable, (DalnoRo.Framework.Mootools.C3DScene)scene, (DalnoRo.Framework.Mootools.C3DSceneNode)parentNode, useBuilderParent, trackItems);
		}
		/// <summary>
		/// Mutually recursive with AllChildrenMatch, so the walk goes down the whole subtree.
		/// </summary>
		internal static bool CheckChildren(object node)
		{
			return ((SceneNode)node).AllChildrenMatch();
		}
	}
}
