// Stand-in for the native 3D SDK: not the SDK itself. The native types are empty structs: a
// pointer to one is a handle to stand-in data (see Handles). Static methods are the natives the
// wrapper calls on a type.
using System;
using System.Linq;

namespace mootools
{
	#region Enumerations

	/// <summary>Same numbers as the wrapper's C3DBaseObject.OBJECT_KINDOF.</summary>
	public enum _OBJECT_KINDOF
	{
		kObjectAll = -1,
		kObjectUnknown = 0,
		kObjectMesh = 1,
		kObjectCurve = 2,
		kObjectPatch = 4,
		kObjectGroup = 8
	}

	public enum _SCENE_NODE_FLAGS : uint
	{
		kNodeHidden = 1,
		kNodeSelected = 2
	}

	public enum _POINT_PROPERTIES : uint
	{
		kPointNone = 0,
		kPointSelected = 1,
		kPointHidden = 2,
		kPointMarked = 4
	}

	public enum _FACE_PROPERTIES : uint
	{
		kFaceNone = 0,
		kFaceSelected = 1,
		kFaceHidden = 2,
		kFaceMarked = 4
	}

	/// <summary>The type codes 1 and 16 the wrapper passes as raw numbers.</summary>
	public enum _Channel3DType : uint
	{
		kPointUVMapChannel = 1,
		kPointNormalChannel = 16
	}

	#endregion

	#region Types without natives of their own

	public struct C3DExtObject { }
	public struct C3DObject { }
	public struct C3DGroup { }
	public struct C3DFaceList { }
	public struct C3DPointList { }
	public struct C3DVectorList { }
	public struct C3DNodePos { }
	public struct C3DObjectCreator { }
	public struct C3DPolygonCruncherObjectCreator { }
	public struct CChannel { }
	public struct CDependentChannels { }
	public struct CFace { }
	public struct CMaterialMap { }
	public struct CNormalFaceList { }
	public struct CPointNormalChannel { }
	public struct CPt { }
	public struct CSceneImportOptions { }
	public struct CSpecNormalChannel { }
	public struct CUVWChannel { }
	public struct CUVWFaceList { }
	public struct CUVWPoint { }
	public struct CUVWPointList { }
	/// <summary>Integer custom data by channel id.</summary>
	public struct CCustomData { }
	/// <summary>A 3D point.</summary>
	public struct cm { }

	#endregion

	/// <summary>A 3D vector.</summary>
	public unsafe struct cl
	{
		/// <summary>New zero vector, owned by the caller.</summary>
		public static cl* Create()
		{
			return (cl*)Handles.ToPointer(new ElementData());
		}
	}

	/// <summary>A 4x4 matrix.</summary>
	public unsafe struct qd
	{
		/// <summary>New identity matrix, owned by the caller.</summary>
		public static qd* Create()
		{
			return (qd*)Handles.ToPointer(new MatrixData());
		}
	}

	public unsafe struct C3DFace
	{
		/// <summary>New empty face, owned by the caller.</summary>
		public static C3DFace* Create()
		{
			return (C3DFace*)Handles.ToPointer(new FaceData());
		}
	}

	public unsafe struct CUVWFace
	{
		public static CUVWFace* Create()
		{
			return (CUVWFace*)Handles.ToPointer(new FaceData());
		}
	}

	public unsafe struct CNormalFace
	{
		public static CNormalFace* Create()
		{
			return (CNormalFace*)Handles.ToPointer(new FaceData());
		}
	}

	/// <summary>Point, UVW point and vector lists.</summary>
	public unsafe struct CElementArray
	{
		public static void SetSize(CElementArray* p_list, int p_size)
		{
			Handles.From<ElementListData>(p_list).Resize(p_size);
		}

		/// <summary>False, nothing stored, when p_index is out of range.</summary>
		public static bool SetElementAt(CElementArray* p_list, int p_index, float p_x, float p_y, float p_z)
		{
			ElementData element = Handles.From<ElementListData>(p_list).At(p_index);
			if (element == null)
			{
				return false;
			}
			element.X = p_x;
			element.Y = p_y;
			element.Z = p_z;
			return true;
		}
	}

	/// <summary>Mesh, UVW and normal face lists.</summary>
	public unsafe struct CFaceList
	{
		public enum SetSizeMode
		{
			/// <summary>Keeps the faces already there.</summary>
			kKeepFaces = 0,
			/// <summary>Empties every face.</summary>
			kResetFaces = 1
		}

		/// <summary>
		/// Face p_face gets the first p_size indices of p_points as its polygon. False, nothing
		/// stored, when p_face is out of range.
		/// </summary>
		public static bool SetPolySize(CFaceList* p_list, uint p_face, int p_size, int* p_points)
		{
			FaceData face = Handles.From<FaceListData>(p_list).At(p_face);
			if (face == null)
			{
				return false;
			}
			int[] points = new int[p_points == null ? 0 : Math.Max(0, p_size)];
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = p_points[i];
			}
			face.Points = points;
			return true;
		}

		/// <summary>False, nothing stored, when p_face is out of range.</summary>
		public static bool SetMaterialID(CFaceList* p_list, uint p_face, uint p_id)
		{
			FaceData face = Handles.From<FaceListData>(p_list).At(p_face);
			if (face == null)
			{
				return false;
			}
			face.MaterialId = p_id;
			return true;
		}
	}

	public unsafe struct C3DBaseObject
	{
		/// <summary>Drops the object's data (its handle is freed by the free call).</summary>
		public static void Destroy(C3DBaseObject* p_object)
		{
			ObjectData obj = Handles.From<ObjectData>(p_object);
			Handles.FreeParts(obj);
			obj.Mesh = obj.IsGeom ? new MeshData() : null;
			obj.CustomData = new CustomDataStore();
		}
	}

	public unsafe struct C3DGeomObject
	{
		private static MeshData mesh(C3DGeomObject* p_object)
		{
			return Handles.From<ObjectData>(p_object).Mesh;
		}

		/// <summary>Null for objects without geometry (groups).</summary>
		public static C3DFaceList* GetFaceList(C3DGeomObject* p_object)
		{
			MeshData data = mesh(p_object);
			return data == null ? null : (C3DFaceList*)Handles.ToPointer(data.Faces);
		}

		public static C3DPointList* GetPointList(C3DGeomObject* p_object)
		{
			MeshData data = mesh(p_object);
			return data == null ? null : (C3DPointList*)Handles.ToPointer(data.Points);
		}

		/// <summary>The first point-normal channel, or null.</summary>
		public static CPointNormalChannel* GetPointNormalChannel(C3DGeomObject* p_object)
		{
			MeshData data = mesh(p_object);
			return data == null ? null : (CPointNormalChannel*)Handles.ToPointer(data.Channels.OfType((uint)_Channel3DType.kPointNormalChannel).FirstOrDefault());
		}

		/// <summary>The object's channel set (possibly empty); null for objects without geometry.</summary>
		public static CDependentChannels* GetChannels(C3DGeomObject* p_object)
		{
			MeshData data = mesh(p_object);
			return data == null ? null : (CDependentChannels*)Handles.ToPointer(data.Channels);
		}

		/// <summary>Id of the first UVW channel, uint.MaxValue when there is none.</summary>
		public static uint GetGlobalUVWChannel(C3DGeomObject* p_object)
		{
			MeshData data = mesh(p_object);
			ChannelData channel = data == null ? null : data.Channels.OfType((uint)_Channel3DType.kPointUVMapChannel).FirstOrDefault();
			return channel == null ? uint.MaxValue : channel.Id;
		}

		/// <summary>
		/// Keeps the first UVW channel as the global one (with p_removeOthers the other UVW channels
		/// go) and returns its id, uint.MaxValue when there is none.
		/// </summary>
		public static uint GlobalizeChannels(C3DGeomObject* p_object, C3DScene* p_scene, bool p_removeOthers)
		{
			Handles.From<SceneData>(p_scene);
			MeshData data = mesh(p_object);
			ChannelData first = data == null ? null : data.Channels.OfType((uint)_Channel3DType.kPointUVMapChannel).FirstOrDefault();
			if (first != null && p_removeOthers)
			{
				data.Channels.Items.RemoveAll(channel => channel.Type == (uint)_Channel3DType.kPointUVMapChannel && channel != first);
			}
			return first == null ? uint.MaxValue : first.Id;
		}

		/// <summary>Makes every connected piece wind one way (MeshOps.UnifyNormals).</summary>
		public static bool UnifyNormals(C3DGeomObject* p_object)
		{
			MeshData data = mesh(p_object);
			if (data != null)
			{
				MeshOps.UnifyNormals(data);
			}
			return data != null;
		}

		/// <summary>Reverses the point order of every face and of the channel faces.</summary>
		public static bool FlipNormals(C3DGeomObject* p_object)
		{
			MeshData data = mesh(p_object);
			for (int i = 0; data != null && i < data.Faces.Items.Count; i++)
			{
				MeshOps.Flip(data, i);
			}
			return data != null;
		}

		/// <summary>
		/// Splits the faces into triangles (MeshOps.Triangulate); every face is taken and materials
		/// are always kept.
		/// </summary>
		public static bool Triangulate(C3DGeomObject* p_object, uint p_polysProperties, _FACE_PROPERTIES p_faceProperties, bool p_keepMaterials)
		{
			MeshData data = mesh(p_object);
			if (data != null)
			{
				MeshOps.Triangulate(data);
			}
			return data != null;
		}

		/// <summary>Merges the points closer than p_distance (MeshOps.Weld); nonzero for a geom object.</summary>
		public static int Weld3DPoints(C3DGeomObject* p_object, float p_distance, int p_markField, uint p_polysProperties, uint p_ignoreMaterials)
		{
			MeshData data = mesh(p_object);
			if (data != null)
			{
				MeshOps.Weld(data, p_distance);
			}
			return data != null ? 1 : 0;
		}

		/// <summary>
		/// A new channel of p_type, attached to nothing yet; p_id uint.MaxValue lets AppendChannel
		/// pick the id.
		/// </summary>
		public static CChannel* CreateChannel(_Channel3DType p_type, uint p_id)
		{
			return (CChannel*)Handles.ToPointer(new ChannelData { Type = (uint)p_type, Id = p_id });
		}

		public static void AppendChannel(C3DGeomObject* p_object, CChannel* p_channel)
		{
			mesh(p_object).Channels.Append(Handles.From<ChannelData>(p_channel));
		}
	}

	public unsafe struct CMultiresolutionObject
	{
		/// <summary>
		/// Keeps the ratio and reports success (1); no face is removed.
		/// </summary>
		public static int SetObjectRatio(CMultiresolutionObject* p_object, double p_ratio, int p_requiredNbr, uint p_flags)
		{
			Handles.From<ObjectData>(p_object).Ratio = p_ratio;
			return 1;
		}
	}

	public unsafe struct C3DSceneNode
	{
		public static void SetName(C3DSceneNode* p_node, char* p_name)
		{
			Handles.From<NodeData>(p_node).Name = p_name == null ? string.Empty : new string(p_name);
		}

		/// <summary>
		/// p_matrix: 16 floats, row-major, translation in the last column. The stand-in keeps one
		/// matrix for every time.
		/// </summary>
		public static void SetNodeLocalTM(C3DSceneNode* p_node, int p_time, float* p_matrix)
		{
			float[] local = new float[16];
			for (int i = 0; i < 16; i++)
			{
				local[i] = p_matrix[i];
			}
			Handles.From<NodeData>(p_node).Local = local;
		}
	}

	public unsafe struct C3DScene
	{
		private static string[] names(char** p_names, int p_count)
		{
			string[] result = new string[p_count];
			for (int i = 0; i < p_count; i++)
			{
				result[i] = (p_names == null || p_names[i] == null) ? string.Empty : new string(p_names[i]);
			}
			return result;
		}

		private static int[] values(int* p_values, int p_count)
		{
			int[] result = new int[p_count];
			for (int i = 0; i < p_count; i++)
			{
				result[i] = p_values[i];
			}
			return result;
		}

		/// <summary>
		/// Groups the objects of the whole scene under new children of the root, one per listed
		/// value that matches; returns the number of objects moved.
		/// </summary>
		public static int CollapseSceneByFilter(C3DScene* p_scene, uint p_mask, int* p_values, char** p_names, int p_count)
		{
			SceneData scene = Handles.From<SceneData>(p_scene);
			return SceneOps.CollapseByFilter(scene.Root, scene.Root, p_mask, values(p_values, p_count), names(p_names, p_count));
		}

		/// <summary>
		/// Same as CollapseSceneByFilter for the objects of p_node's subtree; the new nodes are
		/// children of p_node.
		/// </summary>
		public static int CollapseNodeByFilter(C3DScene* p_scene, C3DSceneNode* p_node, uint p_mask, int* p_values, char** p_names, int p_count)
		{
			Handles.From<SceneData>(p_scene);
			NodeData node = Handles.From<NodeData>(p_node);
			return SceneOps.CollapseByFilter(node, node, p_mask, values(p_values, p_count), names(p_names, p_count));
		}

		public static int CollapseByMaterial(C3DScene* p_scene)
		{
			return SceneOps.CollapseByMaterial(Handles.From<SceneData>(p_scene));
		}

		/// <summary>Clears the hidden flag of every node.</summary>
		public static void ShowHiddenNodes(C3DScene* p_scene)
		{
			foreach (NodeData node in Handles.From<SceneData>(p_scene).Root.Subtree())
			{
				node.Flags &= ~NodeData.kHidden;
			}
		}
	}

	public unsafe struct CSceneExportOptions
	{
		/// <summary>New options, owned by the caller.</summary>
		public static CSceneExportOptions* Create(int p_flags)
		{
			return (CSceneExportOptions*)Handles.ToPointer(new ExportOptionsData { Flags = p_flags });
		}
	}

	public unsafe struct C3DIo
	{
		/// <summary>New file object for p_path, owned by the caller.</summary>
		public static C3DIo* Create(char* p_path, int p_flags)
		{
			return (C3DIo*)Handles.ToPointer(new IoData { Path = p_path == null ? string.Empty : new string(p_path), Flags = p_flags });
		}

		/// <summary>
		/// Writes the scene to the file's path (format: SceneOps.Write). False when the file formats
		/// are not registered or the file cannot be written.
		/// </summary>
		public static bool Save(C3DIo* p_io, C3DScene* p_scene, CSceneExportOptions* p_options)
		{
			IoData io = Handles.From<IoData>(p_io);
			SceneData scene = Handles.From<SceneData>(p_scene);
			ExportOptionsData options = Handles.FromOrNull<ExportOptionsData>(p_options);
			if (!IoData.FormatsRegistered || io.Path.Length == 0)
			{
				return false;
			}
			try
			{
				System.IO.File.WriteAllText(io.Path, SceneOps.Write(scene, options), new System.Text.UTF8Encoding(false));
				return true;
			}
			catch (System.IO.IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}
	}

	public unsafe struct C3DMaterial
	{
		public static void SetName(C3DMaterial* p_material, char* p_name)
		{
			Handles.From<MaterialData>(p_material).Name = p_name == null ? string.Empty : new string(p_name);
		}

		/// <summary>Colour channels from 0 to 1; one colour for every time.</summary>
		public static void SetDiffuseColor(C3DMaterial* p_material, uint p_time, float p_red, float p_green, float p_blue)
		{
			MaterialData material = Handles.From<MaterialData>(p_material);
			material.Red = p_red;
			material.Green = p_green;
			material.Blue = p_blue;
		}

		/// <summary>
		/// Sets the diffuse map's file path (the file need not exist yet; saving reads it). False,
		/// nothing changed, for a null or empty path.
		/// </summary>
		public static bool SetDiffuseMaps(C3DMaterial* p_material, char* p_path)
		{
			MaterialData material = Handles.From<MaterialData>(p_material);
			string path = p_path == null ? string.Empty : new string(p_path);
			if (path.Length == 0)
			{
				return false;
			}
			if (material.DiffuseMap == null)
			{
				material.DiffuseMap = new MapData();
			}
			material.DiffuseMap.Path = path;
			return true;
		}
	}

	/// <summary>The optimizer keeps its settings and reduces nothing.</summary>
	public unsafe struct CSceneOptimizer
	{
		private static OptimizerData data(CSceneOptimizer* p_optimizer)
		{
			return Handles.From<OptimizerData>(p_optimizer);
		}

		public static void __delete(CSceneOptimizer* p_optimizer)
		{
			OptimizerData optimizer = data(p_optimizer);
			optimizer.Scene = null;
			Handles.Free(p_optimizer);
		}

		public static void SetScene(CSceneOptimizer* p_optimizer, C3DScene* p_scene, bool p_optimizerHandleDeletion)
		{
			data(p_optimizer).Scene = Handles.FromOrNull<SceneData>(p_scene);
			data(p_optimizer).HandlesDeletion = p_optimizerHandleDeletion;
		}

		public static C3DScene* GetScene(CSceneOptimizer* p_optimizer, uint p_flags)
		{
			return (C3DScene*)Handles.ToPointer(data(p_optimizer).Scene);
		}

		public static void SetFlags(CSceneOptimizer* p_optimizer, uint p_flags, bool p_set)
		{
			OptimizerData optimizer = data(p_optimizer);
			optimizer.Flags = p_set ? (optimizer.Flags | p_flags) : (optimizer.Flags & ~p_flags);
		}

		public static void LockInitialization(CSceneOptimizer* p_optimizer)
		{
			data(p_optimizer).LockCount++;
		}

		public static void UnlockInitialization(CSceneOptimizer* p_optimizer)
		{
			OptimizerData optimizer = data(p_optimizer);
			optimizer.LockCount = Math.Max(0, optimizer.LockCount - 1);
		}

		public static int GetOptimizeMode(CSceneOptimizer* p_optimizer)
		{
			return data(p_optimizer).Mode;
		}

		public static bool SetOptimizeMode(CSceneOptimizer* p_optimizer, int p_mode, bool p_cleanNotNeedParameters)
		{
			data(p_optimizer).Mode = p_mode;
			return true;
		}

		public static bool SetConstraintRatio(CSceneOptimizer* p_optimizer, float p_constraint)
		{
			data(p_optimizer).ConstraintRatio = p_constraint;
			return true;
		}

		public static float GetConstraintRatio(CSceneOptimizer* p_optimizer)
		{
			return data(p_optimizer).ConstraintRatio;
		}

		public static bool SetUVWTolerance(CSceneOptimizer* p_optimizer, float p_tolerance)
		{
			data(p_optimizer).UVWTolerance = p_tolerance;
			return true;
		}

		public static float GetUVWTolerance(CSceneOptimizer* p_optimizer)
		{
			return data(p_optimizer).UVWTolerance;
		}

		public static bool SetVCTolerance(CSceneOptimizer* p_optimizer, int p_tolerance)
		{
			data(p_optimizer).VCTolerance = p_tolerance;
			return true;
		}

		public static int GetVCTolerance(CSceneOptimizer* p_optimizer)
		{
			return data(p_optimizer).VCTolerance;
		}

		public static bool SetNormalThreshold(CSceneOptimizer* p_optimizer, double p_radianThreshold)
		{
			data(p_optimizer).NormalThreshold = p_radianThreshold;
			return true;
		}

		public static double GetNormalThreshold(CSceneOptimizer* p_optimizer)
		{
			return data(p_optimizer).NormalThreshold;
		}

		public static bool SetSymetryTolerance(CSceneOptimizer* p_optimizer, float p_tolerance)
		{
			data(p_optimizer).SymetryTolerance = p_tolerance;
			return true;
		}

		/// <summary>1: nothing was removed.</summary>
		public static double GetOptimisationRatio(CSceneOptimizer* p_optimizer)
		{
			data(p_optimizer);
			return 1.0;
		}
	}
}
