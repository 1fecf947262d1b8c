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

	/// <summary>Channel type codes, the same numbers as the wrapper's Channel3DType.</summary>
	public enum _Channel3DType : uint
	{
		kPointUVMapChannel = 1,
		kPointNormalChannel = 16
	}

	#endregion

	#region Types without natives of their own

	public struct C3DExtObject { }
	public struct C3DGroup { }
	public struct C3DObjectCreator { }
	public struct C3DPolygonCruncherObjectCreator { }

	#endregion

	/// <summary>A 3D point.</summary>
	public unsafe struct C3DPoint
	{
		public static void Destroy(C3DPoint* p_point)
		{
			ElementData point = Handles.From<ElementData>(p_point);
			point.X = point.Y = point.Z = 0f;
			point.Flags = 0;
		}
	}

	/// <summary>A 3D vector.</summary>
	public unsafe struct C3DVector
	{
		/// <summary>New zero vector, owned by the caller.</summary>
		public static C3DVector* Create()
		{
			return (C3DVector*)Handles.ToPointer(new ElementData());
		}

		public static void Destroy(C3DVector* p_vector)
		{
			ElementData vector = Handles.From<ElementData>(p_vector);
			vector.X = vector.Y = vector.Z = 0f;
			vector.Flags = 0;
		}
	}

	public unsafe struct CUVWPoint
	{
		public static void Destroy(CUVWPoint* p_point)
		{
			ElementData point = Handles.From<ElementData>(p_point);
			point.X = point.Y = point.Z = 0f;
			point.Flags = 0;
		}
	}

	/// <summary>Points, UVW points and vectors.</summary>
	public unsafe struct CPt
	{
		/// <summary>True when every bit of p_property is set.</summary>
		public static bool IsFlagSet(CPt* p_point, _POINT_PROPERTIES p_property)
		{
			uint flags = Handles.From<ElementData>(p_point).Flags;
			return p_property != 0 && (flags & (uint)p_property) == (uint)p_property;
		}

		/// <summary>True when one bit of p_mask is set.</summary>
		public static bool IsOneFlagSet(CPt* p_point, int p_mask)
		{
			return (Handles.From<ElementData>(p_point).Flags & (uint)p_mask) != 0;
		}
	}

	/// <summary>A 4x4 matrix.</summary>
	public unsafe struct C4x4Matrix
	{
		/// <summary>New identity matrix, owned by the caller.</summary>
		public static C4x4Matrix* Create()
		{
			return (C4x4Matrix*)Handles.ToPointer(new MatrixData());
		}

		public static void Destroy(C4x4Matrix* p_matrix)
		{
			Handles.From<MatrixData>(p_matrix).M = Matrix4.Identity();
		}

		/// <summary>Writes the translation (last column) into p_vector.</summary>
		public static void GetTranslation(C4x4Matrix* p_matrix, C3DVector* p_vector)
		{
			float[] m = Handles.From<MatrixData>(p_matrix).M;
			ElementData vector = Handles.From<ElementData>(p_vector);
			vector.X = m[3];
			vector.Y = m[7];
			vector.Z = m[11];
		}

		/// <summary>Writes the scale (lengths of the three axis columns) into p_vector.</summary>
		public static void GetScale(C4x4Matrix* p_matrix, C3DVector* p_vector)
		{
			float[] m = Handles.From<MatrixData>(p_matrix).M;
			ElementData vector = Handles.From<ElementData>(p_vector);
			vector.X = (float)Math.Sqrt(m[0] * m[0] + m[4] * m[4] + m[8] * m[8]);
			vector.Y = (float)Math.Sqrt(m[1] * m[1] + m[5] * m[5] + m[9] * m[9]);
			vector.Z = (float)Math.Sqrt(m[2] * m[2] + m[6] * m[6] + m[10] * m[10]);
		}
	}

	public unsafe struct C3DFace
	{
		/// <summary>New empty face, owned by the caller.</summary>
		public static C3DFace* Create()
		{
			return (C3DFace*)Handles.ToPointer(new FaceData());
		}

		public static void Destroy(C3DFace* p_face)
		{
			Handles.From<FaceData>(p_face).CopyFrom(new FaceData());
		}

		public static uint GetMaterialID(C3DFace* p_face)
		{
			return Handles.From<FaceData>(p_face).MaterialId;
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

	/// <summary>Mesh, UVW and normal faces.</summary>
	public unsafe struct CFace
	{
		public static void Destroy(CFace* p_face)
		{
			Handles.From<FaceData>(p_face).CopyFrom(new FaceData());
		}

		/// <summary>True when every bit of p_property is set.</summary>
		public static bool IsFlagSet(CFace* p_face, _FACE_PROPERTIES p_property)
		{
			uint flags = Handles.From<FaceData>(p_face).Flags;
			return p_property != 0 && (flags & (uint)p_property) == (uint)p_property;
		}

		/// <summary>True when one bit of p_mask is set.</summary>
		public static bool IsOneFlagSet(CFace* p_face, int p_mask)
		{
			return (Handles.From<FaceData>(p_face).Flags & (uint)p_mask) != 0;
		}
	}

	/// <summary>Point, UVW point and vector lists.</summary>
	public unsafe struct CElementArray
	{
		public static int GetSize(CElementArray* p_list)
		{
			return Handles.From<ElementListData>(p_list).Items.Count;
		}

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

	public unsafe struct C3DPointList
	{
		public static void Destroy(C3DPointList* p_list)
		{
			Handles.From<ElementListData>(p_list).Items.Clear();
		}

		public static C3DPoint* GetElementAt(C3DPointList* p_list, int p_index)
		{
			return (C3DPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(p_index));
		}

		public static C3DPoint* GetNext(C3DPointList* p_list, C3DPoint* p_point)
		{
			return (C3DPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).After(Handles.From<ElementData>(p_point)));
		}

		public static C3DPoint* GetFirst(C3DPointList* p_list)
		{
			return (C3DPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(0));
		}
	}

	public unsafe struct CUVWPointList
	{
		public static void Destroy(CUVWPointList* p_list)
		{
			Handles.From<ElementListData>(p_list).Items.Clear();
		}

		public static CUVWPoint* GetElementAt(CUVWPointList* p_list, int p_index)
		{
			return (CUVWPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(p_index));
		}

		public static CUVWPoint* GetNext(CUVWPointList* p_list, CUVWPoint* p_point)
		{
			return (CUVWPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).After(Handles.From<ElementData>(p_point)));
		}

		public static CUVWPoint* GetFirst(CUVWPointList* p_list)
		{
			return (CUVWPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(0));
		}
	}

	public unsafe struct C3DVectorList
	{
		public static void Destroy(C3DVectorList* p_list)
		{
			Handles.From<ElementListData>(p_list).Items.Clear();
		}

		public static C3DVector* GetElementAt(C3DVectorList* p_list, int p_index)
		{
			return (C3DVector*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(p_index));
		}

		public static C3DVector* GetNext(C3DVectorList* p_list, C3DVector* p_vector)
		{
			return (C3DVector*)Handles.ToPointer(Handles.From<ElementListData>(p_list).After(Handles.From<ElementData>(p_vector)));
		}

		public static C3DVector* GetFirst(C3DVectorList* p_list)
		{
			return (C3DVector*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(0));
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

		public static int GetSize(CFaceList* p_list)
		{
			return Handles.From<FaceListData>(p_list).Items.Count;
		}

		/// <summary>
		/// Copies face p_index (points, material, flags) into p_face. False when out of range.
		/// </summary>
		public static bool GetFace(CFaceList* p_list, uint p_index, CFace* p_face)
		{
			FaceData source = Handles.From<FaceListData>(p_list).At(p_index);
			FaceData target = Handles.From<FaceData>(p_face);
			if (source == null)
			{
				return false;
			}
			target.CopyFrom(source);
			return true;
		}

		/// <summary>
		/// Resizes the list to p_size faces: the first ones stay (all are emptied with the reset mode),
		/// new ones have no points and p_materialId as material (-1: none). p_maxPolySize is the largest
		/// polygon expected; the stand-in does not limit it.
		/// </summary>
		public static void SetSize(CFaceList* p_list, int p_size, int p_maxPolySize, CFaceList.SetSizeMode p_mode, int p_materialId)
		{
			FaceListData list = Handles.From<FaceListData>(p_list);
			if (p_mode == CFaceList.SetSizeMode.kResetFaces)
			{
				list.Items.Clear();
			}
			if (p_size < 0)
			{
				p_size = 0;
			}
			if (list.Items.Count > p_size)
			{
				list.Items.RemoveRange(p_size, list.Items.Count - p_size);
			}
			while (list.Items.Count < p_size)
			{
				list.Items.Add(new FaceData { MaterialId = (uint)p_materialId });
			}
		}

		public static void SetFlag(CFaceList* p_list, uint p_flag, bool p_set)
		{
			FaceListData list = Handles.From<FaceListData>(p_list);
			list.Flags = p_set ? (list.Flags | p_flag) : (list.Flags & ~p_flag);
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

	public unsafe struct C3DFaceList
	{
		public static void Destroy(C3DFaceList* p_list)
		{
			Handles.From<FaceListData>(p_list).Items.Clear();
		}
	}

	public unsafe struct CUVWFaceList
	{
		public static void Destroy(CUVWFaceList* p_list)
		{
			Handles.From<FaceListData>(p_list).Items.Clear();
		}
	}

	public unsafe struct CNormalFaceList
	{
		public static void Destroy(CNormalFaceList* p_list)
		{
			Handles.From<FaceListData>(p_list).Items.Clear();
		}
	}

	public unsafe struct C3DBaseObject
	{
		/// <summary>New object of a kind: geom kinds get empty geometry, groups none.</summary>
		public static C3DBaseObject* Create(_OBJECT_KINDOF p_kind)
		{
			return (C3DBaseObject*)Handles.ToPointer(new ObjectData((int)p_kind));
		}

		/// <summary>Drops the object's data (its handle is freed by the free call).</summary>
		public static void Destroy(C3DBaseObject* p_object)
		{
			ObjectData obj = Handles.From<ObjectData>(p_object);
			Handles.FreeParts(obj);
			obj.Mesh = obj.IsGeom ? new MeshData() : null;
			obj.CustomData = new CustomDataStore();
		}

		public static _OBJECT_KINDOF GetKindOf(C3DBaseObject* p_object)
		{
			return (_OBJECT_KINDOF)Handles.From<ObjectData>(p_object).Kind;
		}

		public static uint GetObjectID(C3DBaseObject* p_object)
		{
			return Handles.From<ObjectData>(p_object).Id;
		}

		/// <summary>True for an object that shares its geometry with an instance.</summary>
		public static bool IsInstanciated(C3DBaseObject* p_object)
		{
			return Handles.From<ObjectData>(p_object).Instanced;
		}

		public static bool IsGeomObject(C3DBaseObject* p_object)
		{
			return Handles.From<ObjectData>(p_object).IsGeom;
		}

		/// <summary>A full copy of the object, attached to nothing.</summary>
		public static C3DBaseObject* Copy(C3DBaseObject* p_object, int p_copyflags, C3DObjectCreator* p_creator)
		{
			return (C3DBaseObject*)Handles.ToPointer(Handles.From<ObjectData>(p_object).Clone());
		}

		/// <summary>The object's custom data.</summary>
		public static CCustomData* GetCustomData(C3DBaseObject* p_object)
		{
			return (CCustomData*)Handles.ToPointer(Handles.From<ObjectData>(p_object).CustomData);
		}
	}

	/// <summary>Integer custom data by channel id.</summary>
	public unsafe struct CCustomData
	{
		public static void SetIntCustomData(CCustomData* p_data, uint p_channelId, int p_value)
		{
			Handles.From<CustomDataStore>(p_data).Values[p_channelId] = p_value;
		}
	}

	public unsafe struct C3DObject
	{
		/// <summary>Sets the object's six numeric parameters.</summary>
		public static void SetParameters(C3DObject* p_object, float p_a, float p_b, float p_c, float p_d, float p_e, float p_f)
		{
			float[] parameters = Handles.From<ObjectData>(p_object).Parameters;
			parameters[0] = p_a;
			parameters[1] = p_b;
			parameters[2] = p_c;
			parameters[3] = p_d;
			parameters[4] = p_e;
			parameters[5] = p_f;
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

	public unsafe struct CChannel
	{
		public static void Destroy(CChannel* p_channel)
		{
			ChannelData channel = Handles.From<ChannelData>(p_channel);
			Handles.FreeParts(channel);
			channel.Points = new ElementListData();
			channel.Faces = new FaceListData();
		}
	}

	public unsafe struct CDependentChannels
	{
		public static void Destroy(CDependentChannels* p_channels)
		{
			ChannelSetData channels = Handles.From<ChannelSetData>(p_channels);
			Handles.FreeParts(channels);
			channels.Items.Clear();
		}

		/// <summary>Number of channels of type p_type (every channel of the stand-in is valid).</summary>
		public static int GetChannelsNumber(CDependentChannels* p_channels, uint p_type, bool p_onlyValid)
		{
			return Handles.From<ChannelSetData>(p_channels).OfType(p_type).Count();
		}

		/// <summary>The p_index-th channel of type p_type, or null.</summary>
		public static CChannel* GetChannelByIndex(CDependentChannels* p_channels, int p_index, uint p_type, bool p_onlyValid)
		{
			ChannelData channel = p_index < 0 ? null : Handles.From<ChannelSetData>(p_channels).OfType(p_type).ElementAtOrDefault(p_index);
			return (CChannel*)Handles.ToPointer(channel);
		}

		/// <summary>The channel of type p_type with id p_id, or null.</summary>
		public static CChannel* GetChannelByID(CDependentChannels* p_channels, uint p_id, _Channel3DType p_type)
		{
			ChannelData channel = Handles.From<ChannelSetData>(p_channels).OfType((uint)p_type).FirstOrDefault(c => c.Id == p_id);
			return (CChannel*)Handles.ToPointer(channel);
		}

		/// <summary>The first normal channel (type 16), or null.</summary>
		public static CSpecNormalChannel* GetSpecNormalChannel(CDependentChannels* p_channels)
		{
			ChannelData channel = Handles.From<ChannelSetData>(p_channels).OfType((uint)_Channel3DType.kPointNormalChannel).FirstOrDefault();
			return (CSpecNormalChannel*)Handles.ToPointer(channel);
		}
	}

	public unsafe struct CUVWChannel
	{
		public static CUVWPointList* GetUVWPointList(CUVWChannel* p_channel)
		{
			return (CUVWPointList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Points);
		}

		public static CUVWFaceList* GetUVWFaceList(CUVWChannel* p_channel)
		{
			return (CUVWFaceList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Faces);
		}
	}

	public unsafe struct CPointNormalChannel
	{
		public static C3DVectorList* GetNormalVectorList(CPointNormalChannel* p_channel)
		{
			return (C3DVectorList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Points);
		}

		public static CNormalFaceList* GetNormalFaceList(CPointNormalChannel* p_channel)
		{
			return (CNormalFaceList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Faces);
		}
	}

	public unsafe struct CSpecNormalChannel
	{
		public static C3DVectorList* GetNormalVectorList(CSpecNormalChannel* p_channel)
		{
			return (C3DVectorList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Points);
		}

		public static CNormalFaceList* GetNormalFaceList(CSpecNormalChannel* p_channel)
		{
			return (CNormalFaceList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Faces);
		}
	}

	public unsafe struct C3DSceneNode
	{
		/// <summary>New node, in no scene yet.</summary>
		public static C3DSceneNode* Create()
		{
			return (C3DSceneNode*)Handles.ToPointer(new NodeData());
		}

		/// <summary>Detaches the node from its parent and drops its children and object.</summary>
		public static void Destroy(C3DSceneNode* p_node)
		{
			NodeData node = Handles.From<NodeData>(p_node);
			Handles.FreeParts(node);
			if (node.Parent != null)
			{
				node.Parent.Children.Remove(node);
				node.Parent = null;
			}
			node.Children.Clear();
			node.Object = null;
		}

		public static uint GetNodeID(C3DSceneNode* p_node)
		{
			return Handles.From<NodeData>(p_node).Id;
		}

		/// <summary>The node's geom object, or null (none, or a group).</summary>
		public static C3DGeomObject* GetGeomObject(C3DSceneNode* p_node, int p_time)
		{
			ObjectData obj = Handles.From<NodeData>(p_node).Object;
			return (obj != null && obj.IsGeom) ? (C3DGeomObject*)Handles.ToPointer(obj) : null;
		}

		/// <summary>Attaches p_object to the node, in place of any object it had.</summary>
		public static void SetObject(C3DSceneNode* p_node, C3DBaseObject* p_object, bool p_replace)
		{
			Handles.From<NodeData>(p_node).Object = Handles.FromOrNull<ObjectData>(p_object);
		}

		public static void SetFlag(C3DSceneNode* p_node, _SCENE_NODE_FLAGS p_flag, bool p_state)
		{
			NodeData node = Handles.From<NodeData>(p_node);
			node.Flags = p_state ? (node.Flags | (uint)p_flag) : (node.Flags & ~(uint)p_flag);
		}

		public static bool IsFlagSet(C3DSceneNode* p_node, uint p_flag)
		{
			return (Handles.From<NodeData>(p_node).Flags & p_flag) != 0;
		}

		/// <summary>Local matrix (one for every time).</summary>
		public static void GetNodeLocalTM(C3DSceneNode* p_node, int p_time, C4x4Matrix* p_matrix)
		{
			Handles.From<MatrixData>(p_matrix).M = (float[])Handles.From<NodeData>(p_node).Local.Clone();
		}

		/// <summary>Object-local matrix: objects of the stand-in sit at their node's origin.</summary>
		public static void GetObjectLocalTM(C3DSceneNode* p_node, int p_time, C4x4Matrix* p_matrix)
		{
			Handles.From<NodeData>(p_node);
			Handles.From<MatrixData>(p_matrix).M = Matrix4.Identity();
		}

		/// <summary>Local matrices multiplied from the root down; the root's own only on request.</summary>
		public static void GetNodeTM(C3DSceneNode* p_node, int p_time, C4x4Matrix* p_matrix, bool p_includeRootOrientation)
		{
			Handles.From<MatrixData>(p_matrix).M = Handles.From<NodeData>(p_node).World(p_includeRootOrientation);
		}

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

	public unsafe struct C3DNodePos
	{
		public static void Destroy(C3DNodePos* p_position)
		{
		}
	}

	public unsafe struct C3DScene
	{
		public static C3DScene* Create()
		{
			return (C3DScene*)Handles.ToPointer(new SceneData());
		}

		/// <summary>Drops the scene's nodes, objects and materials and frees their pointers.</summary>
		public static void Destroy(C3DScene* p_scene)
		{
			SceneData scene = Handles.From<SceneData>(p_scene);
			Handles.FreeParts(scene);
			scene.Root = new NodeData();
			scene.Materials.Clear();
		}

		public static double GetScaleFactor(C3DScene* p_scene)
		{
			return Handles.From<SceneData>(p_scene).Scale;
		}

		public static void SetScaleFactor(C3DScene* p_scene, float p_scale)
		{
			Handles.From<SceneData>(p_scene).Scale = p_scale;
		}

		public static C3DSceneNode* GetRoot(C3DScene* p_scene)
		{
			return (C3DSceneNode*)Handles.ToPointer(Handles.From<SceneData>(p_scene).Root);
		}

		/// <summary>First child, or null.</summary>
		public static C3DSceneNode* GetChildNode(C3DScene* p_scene, C3DSceneNode* p_node)
		{
			NodeData node = Handles.From<NodeData>(p_node);
			return (C3DSceneNode*)Handles.ToPointer(node.Children.FirstOrDefault());
		}

		/// <summary>Next sibling, or null.</summary>
		public static C3DSceneNode* GetRightNode(C3DScene* p_scene, C3DSceneNode* p_node)
		{
			NodeData node = Handles.From<NodeData>(p_node);
			if (node.Parent == null)
			{
				return null;
			}
			int index = node.Parent.Children.IndexOf(node);
			return (C3DSceneNode*)Handles.ToPointer(node.Parent.Children.ElementAtOrDefault(index + 1));
		}

		public static C3DSceneNode* GetParent(C3DScene* p_scene, C3DSceneNode* p_node)
		{
			return (C3DSceneNode*)Handles.ToPointer(Handles.From<NodeData>(p_node).Parent);
		}

		/// <summary>Appends p_child as the last child of p_parent.</summary>
		public static void AppendChildNode(C3DScene* p_scene, C3DSceneNode* p_parent, C3DSceneNode* p_child)
		{
			Handles.From<SceneData>(p_scene);
			Handles.From<NodeData>(p_parent).AppendChild(Handles.From<NodeData>(p_child));
		}

		/// <summary>New material with the next id of the scene (from 1).</summary>
		public static C3DMaterial* CreateMaterial(C3DScene* p_scene)
		{
			return (C3DMaterial*)Handles.ToPointer(Handles.From<SceneData>(p_scene).CreateMaterial());
		}

		/// <summary>The material with that id, or null.</summary>
		public static C3DMaterial* GetMaterialByID(C3DScene* p_scene, uint p_id)
		{
			return (C3DMaterial*)Handles.ToPointer(Handles.From<SceneData>(p_scene).MaterialById(p_id));
		}

		/// <summary>The object with that id attached to a node of the scene, or null.</summary>
		public static C3DBaseObject* GetObjectByID(C3DScene* p_scene, uint p_id)
		{
			NodeData holder = Handles.From<SceneData>(p_scene).Root.Subtree().FirstOrDefault(node => node.Object != null && node.Object.Id == p_id);
			return holder == null ? null : (C3DBaseObject*)Handles.ToPointer(holder.Object);
		}

		/// <summary>
		/// An instance of p_object: a new object (own id and custom data, copied) sharing its geometry.
		/// </summary>
		public static C3DBaseObject* CreateObjectInstance(C3DScene* p_scene, C3DBaseObject* p_object)
		{
			Handles.From<SceneData>(p_scene);
			ObjectData source = Handles.From<ObjectData>(p_object);
			ObjectData instance = new ObjectData(source.Kind);
			instance.Mesh = source.Mesh;
			instance.CustomData = source.CustomData.Clone();
			instance.Parameters = (float[])source.Parameters.Clone();
			instance.Instanced = source.Instanced = true;
			return (C3DBaseObject*)Handles.ToPointer(instance);
		}

		/// <summary>A new scene holding a copy of p_node's subtree and of the materials.</summary>
		public static C3DScene* Copy(C3DScene* p_scene, int p_flags, C3DSceneNode* p_node, C3DObjectCreator* p_creator)
		{
			return (C3DScene*)Handles.ToPointer(SceneOps.CopyNode(Handles.From<SceneData>(p_scene), Handles.From<NodeData>(p_node)));
		}

		/// <summary>Every object of the stand-in already has its final type: reports success (1).</summary>
		public static int ConvertToType(C3DScene* p_scene, C3DSceneNode* p_parent, C3DObjectCreator* p_creator)
		{
			Handles.From<SceneData>(p_scene);
			return 1;
		}

		/// <summary>Bakes node matrices into the mesh points (p_top null: the whole scene).</summary>
		public static void ConvertToGlobalCoordinates(C3DScene* p_scene, C3DSceneNode* p_top)
		{
			SceneOps.ConvertToGlobal(Handles.From<SceneData>(p_scene), Handles.FromOrNull<NodeData>(p_top));
		}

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

		public static void Destroy(CSceneExportOptions* p_options)
		{
			Handles.From<ExportOptionsData>(p_options).CustomData.Values.Clear();
		}

		/// <summary>The export options' custom data.</summary>
		public static CCustomData* GetCustomData(CSceneExportOptions* p_options)
		{
			return (CCustomData*)Handles.ToPointer(Handles.From<ExportOptionsData>(p_options).CustomData);
		}
	}

	public unsafe struct CSceneImportOptions
	{
		public static void Destroy(CSceneImportOptions* p_options)
		{
		}
	}

	public unsafe struct C3DIo
	{
		/// <summary>Registers the file formats: saving works from now on.</summary>
		public static void RegisterFiles()
		{
			IoData.FormatsRegistered = true;
		}

		/// <summary>Unregisters the file formats: saving fails from now on.</summary>
		public static void UnregisterFiles()
		{
			IoData.FormatsRegistered = false;
		}

		/// <summary>New file object for p_path, owned by the caller.</summary>
		public static C3DIo* Create(char* p_path, int p_flags)
		{
			return (C3DIo*)Handles.ToPointer(new IoData { Path = p_path == null ? string.Empty : new string(p_path), Flags = p_flags });
		}

		public static void Destroy(C3DIo* p_io)
		{
			Handles.From<IoData>(p_io).Path = string.Empty;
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
		public static void Destroy(C3DMaterial* p_material)
		{
			MaterialData material = Handles.From<MaterialData>(p_material);
			Handles.FreeParts(material);
			material.DiffuseMap = null;
		}

		public static uint GetMaterialID(C3DMaterial* p_material)
		{
			return Handles.From<MaterialData>(p_material).Id;
		}

		public static float GetTransparencyFactor(C3DMaterial* p_material, uint p_time)
		{
			return Handles.From<MaterialData>(p_material).Transparency;
		}

		public static bool IsTransparent(C3DMaterial* p_material, uint p_time)
		{
			return Handles.From<MaterialData>(p_material).Transparency > 0f;
		}

		public static void SetTransparencyFactor(C3DMaterial* p_material, uint p_time, float p_value)
		{
			Handles.From<MaterialData>(p_material).Transparency = p_value;
		}

		/// <summary>The diffuse map, or null.</summary>
		public static CMaterialMap* GetDiffuseMaps(C3DMaterial* p_material)
		{
			return (CMaterialMap*)Handles.ToPointer(Handles.From<MaterialData>(p_material).DiffuseMap);
		}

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

	public unsafe struct CMaterialMap
	{
		public static void Destroy(CMaterialMap* p_map)
		{
			Handles.From<MapData>(p_map).Path = string.Empty;
		}

		/// <summary>The UVW channel id the map uses.</summary>
		public static uint GetChannelID(CMaterialMap* p_map)
		{
			return Handles.From<MapData>(p_map).ChannelId;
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
