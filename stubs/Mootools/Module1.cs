// Stand-in for the native 3D SDK: not the SDK itself. Module1 holds the flat native functions the
// wrapper calls; each does what the wrapper member calling it says, on the stand-in's data.
// Destroy functions drop the data of an object; the free call (ase) then releases its pointer.
using System;
using System.Linq;
using mootools;

public static unsafe class Module1
{
	#region Memory

	/// <summary>Frees a pointer (releases its handle). Unknown pointers are ignored.</summary>
	public static void ase(void* p_pointer)
	{
		Handles.Free(p_pointer);
	}

	public static void AFR_Memory_free(void* p_pointer)
	{
		Handles.Free(p_pointer);
	}

	/// <summary>Size of the wrapper's 56-byte value type that ate/atd copy and destroy.</summary>
	private const int kCjSize = 56;

	/// <summary>Copy-constructs the 56-byte value at p_target from p_source.</summary>
	public static void ate(void* p_target, void* p_source)
	{
		Buffer.MemoryCopy(p_source, p_target, kCjSize, kCjSize);
	}

	/// <summary>Destroys the 56-byte value (clears it).</summary>
	public static void atd(void* p_object)
	{
		byte* bytes = (byte*)p_object;
		for (int i = 0; i < kCjSize; i++)
		{
			bytes[i] = 0;
		}
	}

	public static void M_3DPolygonCruncherObjectCreator_del(C3DPolygonCruncherObjectCreator* p_creator)
	{
	}

	#endregion

	#region Objects

	public static _OBJECT_KINDOF arz(mootools.C3DBaseObject* p_object)
	{
		return (_OBJECT_KINDOF)Handles.From<ObjectData>(p_object).Kind;
	}

	public static uint ary(mootools.C3DBaseObject* p_object)
	{
		return Handles.From<ObjectData>(p_object).Id;
	}

	/// <summary>True for an object that shares its geometry with an instance.</summary>
	public static bool arx(mootools.C3DBaseObject* p_object)
	{
		return Handles.From<ObjectData>(p_object).Instanced;
	}

	public static bool arw(mootools.C3DBaseObject* p_object)
	{
		return Handles.From<ObjectData>(p_object).IsGeom;
	}

	/// <summary>A full copy of the object, attached to nothing.</summary>
	public static mootools.C3DBaseObject* arv(mootools.C3DBaseObject* p_object, int p_copyflags, C3DObjectCreator* p_creator)
	{
		return (mootools.C3DBaseObject*)Handles.ToPointer(Handles.From<ObjectData>(p_object).Clone());
	}

	/// <summary>The object's custom data.</summary>
	public static CCustomData* aru(mootools.C3DBaseObject* p_object)
	{
		return (CCustomData*)Handles.ToPointer(Handles.From<ObjectData>(p_object).CustomData);
	}

	public static void art(CCustomData* p_data, uint p_channelId, int p_value)
	{
		Handles.From<CustomDataStore>(p_data).Values[p_channelId] = p_value;
	}

	/// <summary>New object of a kind: geom kinds get empty geometry, groups none.</summary>
	public static mootools.C3DBaseObject* awf(_OBJECT_KINDOF p_kind)
	{
		return (mootools.C3DBaseObject*)Handles.ToPointer(new ObjectData((int)p_kind));
	}

	/// <summary>Sets the object's six numeric parameters.</summary>
	public static void awe(C3DObject* p_object, float p_a, float p_b, float p_c, float p_d, float p_e, float p_f)
	{
		float[] parameters = Handles.From<ObjectData>(p_object).Parameters;
		parameters[0] = p_a;
		parameters[1] = p_b;
		parameters[2] = p_c;
		parameters[3] = p_d;
		parameters[4] = p_e;
		parameters[5] = p_f;
	}

	#endregion

	#region Faces and face lists

	public static void asa(mootools.C3DFace* p_face)
	{
		Handles.From<FaceData>(p_face).CopyFrom(new FaceData());
	}

	public static uint asd(mootools.C3DFace* p_face)
	{
		return Handles.From<FaceData>(p_face).MaterialId;
	}

	public static void axc(CFace* p_face)
	{
		Handles.From<FaceData>(p_face).CopyFrom(new FaceData());
	}

	/// <summary>True when every bit of p_property is set.</summary>
	public static bool axe(CFace* p_face, _FACE_PROPERTIES p_property)
	{
		uint flags = Handles.From<FaceData>(p_face).Flags;
		return p_property != 0 && (flags & (uint)p_property) == (uint)p_property;
	}

	/// <summary>True when one bit of p_mask is set.</summary>
	public static bool axd(CFace* p_face, int p_mask)
	{
		return (Handles.From<FaceData>(p_face).Flags & (uint)p_mask) != 0;
	}

	public static void ash(mootools.C3DFaceList* p_list)
	{
		Handles.From<FaceListData>(p_list).Items.Clear();
	}

	public static void ayy(mootools.CUVWFaceList* p_list)
	{
		Handles.From<FaceListData>(p_list).Items.Clear();
	}

	public static void axk(mootools.CNormalFaceList* p_list)
	{
		Handles.From<FaceListData>(p_list).Items.Clear();
	}

	public static int asn(CFaceList* p_list)
	{
		return Handles.From<FaceListData>(p_list).Items.Count;
	}

	/// <summary>
	/// Copies face p_index (points, material, flags) into p_face. False when out of range.
	/// </summary>
	public static bool asm(CFaceList* p_list, uint p_index, CFace* p_face)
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
	public static void asl(CFaceList* p_list, int p_size, int p_maxPolySize, CFaceList.SetSizeMode p_mode, int p_materialId)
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

	public static void axm(CFaceList* p_list, uint p_flag, bool p_set)
	{
		FaceListData list = Handles.From<FaceListData>(p_list);
		list.Flags = p_set ? (list.Flags | p_flag) : (list.Flags & ~p_flag);
	}

	#endregion

	#region Points, vectors and their lists

	public static void atv(cm* p_point)
	{
		ElementData point = Handles.From<ElementData>(p_point);
		point.X = point.Y = point.Z = 0f;
		point.Flags = 0;
	}

	public static void awj(cl* p_vector)
	{
		ElementData vector = Handles.From<ElementData>(p_vector);
		vector.X = vector.Y = vector.Z = 0f;
		vector.Flags = 0;
	}

	public static void ayz(mootools.CUVWPoint* p_point)
	{
		ElementData point = Handles.From<ElementData>(p_point);
		point.X = point.Y = point.Z = 0f;
		point.Flags = 0;
	}

	/// <summary>True when every bit of p_property is set.</summary>
	public static bool atx(CPt* p_point, _POINT_PROPERTIES p_property)
	{
		uint flags = Handles.From<ElementData>(p_point).Flags;
		return p_property != 0 && (flags & (uint)p_property) == (uint)p_property;
	}

	/// <summary>True when one bit of p_mask is set.</summary>
	public static bool atw(CPt* p_point, int p_mask)
	{
		return (Handles.From<ElementData>(p_point).Flags & (uint)p_mask) != 0;
	}

	public static int aud(CElementArray* p_list)
	{
		return Handles.From<ElementListData>(p_list).Items.Count;
	}

	public static void aty(mootools.C3DPointList* p_list)
	{
		Handles.From<ElementListData>(p_list).Items.Clear();
	}

	public static cm* aua(mootools.C3DPointList* p_list, int p_index)
	{
		return (cm*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(p_index));
	}

	public static cm* aub(mootools.C3DPointList* p_list, cm* p_point)
	{
		return (cm*)Handles.ToPointer(Handles.From<ElementListData>(p_list).After(Handles.From<ElementData>(p_point)));
	}

	public static cm* auc(mootools.C3DPointList* p_list)
	{
		return (cm*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(0));
	}

	public static void aza(mootools.CUVWPointList* p_list)
	{
		Handles.From<ElementListData>(p_list).Items.Clear();
	}

	public static mootools.CUVWPoint* azc(mootools.CUVWPointList* p_list, int p_index)
	{
		return (mootools.CUVWPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(p_index));
	}

	public static mootools.CUVWPoint* azd(mootools.CUVWPointList* p_list, mootools.CUVWPoint* p_point)
	{
		return (mootools.CUVWPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).After(Handles.From<ElementData>(p_point)));
	}

	public static mootools.CUVWPoint* aze(mootools.CUVWPointList* p_list)
	{
		return (mootools.CUVWPoint*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(0));
	}

	public static void awm(mootools.C3DVectorList* p_list)
	{
		Handles.From<ElementListData>(p_list).Items.Clear();
	}

	public static cl* awo(mootools.C3DVectorList* p_list, int p_index)
	{
		return (cl*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(p_index));
	}

	public static cl* awp(mootools.C3DVectorList* p_list, cl* p_vector)
	{
		return (cl*)Handles.ToPointer(Handles.From<ElementListData>(p_list).After(Handles.From<ElementData>(p_vector)));
	}

	public static cl* awq(mootools.C3DVectorList* p_list)
	{
		return (cl*)Handles.ToPointer(Handles.From<ElementListData>(p_list).At(0));
	}

	#endregion

	#region Matrices

	public static void awu(qd* p_matrix)
	{
		Handles.From<MatrixData>(p_matrix).M = Matrix4.Identity();
	}

	/// <summary>Writes the translation (last column) into p_vector.</summary>
	public static void awr(qd* p_matrix, cl* p_vector)
	{
		float[] m = Handles.From<MatrixData>(p_matrix).M;
		ElementData vector = Handles.From<ElementData>(p_vector);
		vector.X = m[3];
		vector.Y = m[7];
		vector.Z = m[11];
	}

	/// <summary>Writes the scale (lengths of the three axis columns) into p_vector.</summary>
	public static void aws(qd* p_matrix, cl* p_vector)
	{
		float[] m = Handles.From<MatrixData>(p_matrix).M;
		ElementData vector = Handles.From<ElementData>(p_vector);
		vector.X = (float)Math.Sqrt(m[0] * m[0] + m[4] * m[4] + m[8] * m[8]);
		vector.Y = (float)Math.Sqrt(m[1] * m[1] + m[5] * m[5] + m[9] * m[9]);
		vector.Z = (float)Math.Sqrt(m[2] * m[2] + m[6] * m[6] + m[10] * m[10]);
	}

	#endregion

	#region Channels

	public static void awv(mootools.CChannel* p_channel)
	{
		ChannelData channel = Handles.From<ChannelData>(p_channel);
		Handles.FreeParts(channel);
		channel.Points = new ElementListData();
		channel.Faces = new FaceListData();
	}

	public static void aww(mootools.CDependentChannels* p_channels)
	{
		ChannelSetData channels = Handles.From<ChannelSetData>(p_channels);
		Handles.FreeParts(channels);
		channels.Items.Clear();
	}

	/// <summary>Number of channels of type p_type (every channel of the stand-in is valid).</summary>
	public static int axb(mootools.CDependentChannels* p_channels, uint p_type, bool p_onlyValid)
	{
		return Handles.From<ChannelSetData>(p_channels).OfType(p_type).Count();
	}

	/// <summary>The p_index-th channel of type p_type, or null.</summary>
	public static mootools.CChannel* axa(mootools.CDependentChannels* p_channels, int p_index, uint p_type, bool p_onlyValid)
	{
		ChannelData channel = p_index < 0 ? null : Handles.From<ChannelSetData>(p_channels).OfType(p_type).ElementAtOrDefault(p_index);
		return (mootools.CChannel*)Handles.ToPointer(channel);
	}

	/// <summary>The channel of type p_type with id p_id, or null.</summary>
	public static mootools.CChannel* awz(mootools.CDependentChannels* p_channels, uint p_id, _Channel3DType p_type)
	{
		ChannelData channel = Handles.From<ChannelSetData>(p_channels).OfType((uint)p_type).FirstOrDefault(c => c.Id == p_id);
		return (mootools.CChannel*)Handles.ToPointer(channel);
	}

	/// <summary>The first normal channel (type 16), or null.</summary>
	public static mootools.CSpecNormalChannel* awx(mootools.CDependentChannels* p_channels)
	{
		ChannelData channel = Handles.From<ChannelSetData>(p_channels).OfType((uint)_Channel3DType.kPointNormalChannel).FirstOrDefault();
		return (mootools.CSpecNormalChannel*)Handles.ToPointer(channel);
	}

	public static mootools.CUVWPointList* ayw(mootools.CUVWChannel* p_channel)
	{
		return (mootools.CUVWPointList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Points);
	}

	public static mootools.CUVWFaceList* ayv(mootools.CUVWChannel* p_channel)
	{
		return (mootools.CUVWFaceList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Faces);
	}

	public static mootools.C3DVectorList* axo(mootools.CPointNormalChannel* p_channel)
	{
		return (mootools.C3DVectorList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Points);
	}

	public static mootools.CNormalFaceList* axn(mootools.CPointNormalChannel* p_channel)
	{
		return (mootools.CNormalFaceList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Faces);
	}

	public static mootools.C3DVectorList* ayu(mootools.CSpecNormalChannel* p_channel)
	{
		return (mootools.C3DVectorList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Points);
	}

	public static mootools.CNormalFaceList* ayt(mootools.CSpecNormalChannel* p_channel)
	{
		return (mootools.CNormalFaceList*)Handles.ToPointer(Handles.From<ChannelData>(p_channel).Faces);
	}

	#endregion

	#region Materials

	public static void ath(mootools.C3DMaterial* p_material)
	{
		MaterialData material = Handles.From<MaterialData>(p_material);
		Handles.FreeParts(material);
		material.DiffuseMap = null;
	}

	public static uint atr(mootools.C3DMaterial* p_material)
	{
		return Handles.From<MaterialData>(p_material).Id;
	}

	public static float atp(mootools.C3DMaterial* p_material, uint p_time)
	{
		return Handles.From<MaterialData>(p_material).Transparency;
	}

	public static bool ato(mootools.C3DMaterial* p_material, uint p_time)
	{
		return Handles.From<MaterialData>(p_material).Transparency > 0f;
	}

	public static void atk(mootools.C3DMaterial* p_material, uint p_time, float p_value)
	{
		Handles.From<MaterialData>(p_material).Transparency = p_value;
	}

	/// <summary>The diffuse map, or null.</summary>
	public static mootools.CMaterialMap* atn(mootools.C3DMaterial* p_material)
	{
		return (mootools.CMaterialMap*)Handles.ToPointer(Handles.From<MaterialData>(p_material).DiffuseMap);
	}

	public static void axf(mootools.CMaterialMap* p_map)
	{
		Handles.From<MapData>(p_map).Path = string.Empty;
	}

	/// <summary>The UVW channel id the map uses.</summary>
	public static uint axg(mootools.CMaterialMap* p_map)
	{
		return Handles.From<MapData>(p_map).ChannelId;
	}

	#endregion

	#region Scene nodes

	/// <summary>New node, in no scene yet.</summary>
	public static mootools.C3DSceneNode* ave()
	{
		return (mootools.C3DSceneNode*)Handles.ToPointer(new NodeData());
	}

	/// <summary>Detaches the node from its parent and drops its children and object.</summary>
	public static void avu(mootools.C3DSceneNode* p_node)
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

	public static uint avv(mootools.C3DSceneNode* p_node)
	{
		return Handles.From<NodeData>(p_node).Id;
	}

	/// <summary>The node's geom object, or null (none, or a group).</summary>
	public static mootools.C3DGeomObject* awg(mootools.C3DSceneNode* p_node, int p_time)
	{
		ObjectData obj = Handles.From<NodeData>(p_node).Object;
		return (obj != null && obj.IsGeom) ? (mootools.C3DGeomObject*)Handles.ToPointer(obj) : null;
	}

	/// <summary>Attaches p_object to the node, in place of any object it had.</summary>
	public static void avf(mootools.C3DSceneNode* p_node, mootools.C3DBaseObject* p_object, bool p_replace)
	{
		Handles.From<NodeData>(p_node).Object = Handles.FromOrNull<ObjectData>(p_object);
	}

	public static void aux(mootools.C3DSceneNode* p_node, _SCENE_NODE_FLAGS p_flag, bool p_state)
	{
		NodeData node = Handles.From<NodeData>(p_node);
		node.Flags = p_state ? (node.Flags | (uint)p_flag) : (node.Flags & ~(uint)p_flag);
	}

	public static bool ava(mootools.C3DSceneNode* p_node, uint p_flag)
	{
		return (Handles.From<NodeData>(p_node).Flags & p_flag) != 0;
	}

	/// <summary>Local matrix (one for every time).</summary>
	public static void avy(mootools.C3DSceneNode* p_node, int p_time, qd* p_matrix)
	{
		Handles.From<MatrixData>(p_matrix).M = (float[])Handles.From<NodeData>(p_node).Local.Clone();
	}

	/// <summary>Object-local matrix: objects of the stand-in sit at their node's origin.</summary>
	public static void avx(mootools.C3DSceneNode* p_node, int p_time, qd* p_matrix)
	{
		Handles.From<NodeData>(p_node);
		Handles.From<MatrixData>(p_matrix).M = Matrix4.Identity();
	}

	/// <summary>Local matrices multiplied from the root down; the root's own only on request.</summary>
	public static void avw(mootools.C3DSceneNode* p_node, int p_time, qd* p_matrix, bool p_includeRootOrientation)
	{
		Handles.From<MatrixData>(p_matrix).M = Handles.From<NodeData>(p_node).World(p_includeRootOrientation);
	}

	#endregion

	#region Scenes

	public static mootools.C3DScene* avh()
	{
		return (mootools.C3DScene*)Handles.ToPointer(new SceneData());
	}

	/// <summary>Drops the scene's nodes, objects and materials and frees their pointers.</summary>
	public static void auj(mootools.C3DScene* p_scene)
	{
		SceneData scene = Handles.From<SceneData>(p_scene);
		Handles.FreeParts(scene);
		scene.Root = new NodeData();
		scene.Materials.Clear();
	}

	public static double aup(mootools.C3DScene* p_scene)
	{
		return Handles.From<SceneData>(p_scene).Scale;
	}

	public static void aut(mootools.C3DScene* p_scene, float p_scale)
	{
		Handles.From<SceneData>(p_scene).Scale = p_scale;
	}

	public static mootools.C3DSceneNode* avr(mootools.C3DScene* p_scene)
	{
		return (mootools.C3DSceneNode*)Handles.ToPointer(Handles.From<SceneData>(p_scene).Root);
	}

	/// <summary>First child, or null.</summary>
	public static mootools.C3DSceneNode* avq(mootools.C3DScene* p_scene, mootools.C3DSceneNode* p_node)
	{
		NodeData node = Handles.From<NodeData>(p_node);
		return (mootools.C3DSceneNode*)Handles.ToPointer(node.Children.FirstOrDefault());
	}

	/// <summary>Next sibling, or null.</summary>
	public static mootools.C3DSceneNode* avp(mootools.C3DScene* p_scene, mootools.C3DSceneNode* p_node)
	{
		NodeData node = Handles.From<NodeData>(p_node);
		if (node.Parent == null)
		{
			return null;
		}
		int index = node.Parent.Children.IndexOf(node);
		return (mootools.C3DSceneNode*)Handles.ToPointer(node.Parent.Children.ElementAtOrDefault(index + 1));
	}

	public static mootools.C3DSceneNode* avm(mootools.C3DScene* p_scene, mootools.C3DSceneNode* p_node)
	{
		return (mootools.C3DSceneNode*)Handles.ToPointer(Handles.From<NodeData>(p_node).Parent);
	}

	/// <summary>Appends p_child as the last child of p_parent.</summary>
	public static void avd(mootools.C3DScene* p_scene, mootools.C3DSceneNode* p_parent, mootools.C3DSceneNode* p_child)
	{
		Handles.From<SceneData>(p_scene);
		Handles.From<NodeData>(p_parent).AppendChild(Handles.From<NodeData>(p_child));
	}

	/// <summary>New material with the next id of the scene (from 1).</summary>
	public static mootools.C3DMaterial* avc(mootools.C3DScene* p_scene)
	{
		return (mootools.C3DMaterial*)Handles.ToPointer(Handles.From<SceneData>(p_scene).CreateMaterial());
	}

	/// <summary>The material with that id, or null.</summary>
	public static mootools.C3DMaterial* avl(mootools.C3DScene* p_scene, uint p_id)
	{
		return (mootools.C3DMaterial*)Handles.ToPointer(Handles.From<SceneData>(p_scene).MaterialById(p_id));
	}

	/// <summary>The object with that id attached to a node of the scene, or null.</summary>
	public static mootools.C3DBaseObject* avk(mootools.C3DScene* p_scene, uint p_id)
	{
		NodeData holder = Handles.From<SceneData>(p_scene).Root.Subtree().FirstOrDefault(node => node.Object != null && node.Object.Id == p_id);
		return holder == null ? null : (mootools.C3DBaseObject*)Handles.ToPointer(holder.Object);
	}

	/// <summary>
	/// An instance of p_object: a new object (own id and custom data, copied) sharing its geometry.
	/// </summary>
	public static mootools.C3DBaseObject* avg(mootools.C3DScene* p_scene, mootools.C3DBaseObject* p_object)
	{
		Handles.From<SceneData>(p_scene);
		ObjectData source = Handles.From<ObjectData>(p_object);
		ObjectData instance = new ObjectData(source.Kind);
		instance.Mesh = source.Mesh;
		instance.CustomData = source.CustomData.Clone();
		instance.Parameters = (float[])source.Parameters.Clone();
		instance.Instanced = source.Instanced = true;
		return (mootools.C3DBaseObject*)Handles.ToPointer(instance);
	}

	/// <summary>A new scene holding a copy of p_node's subtree and of the materials.</summary>
	public static mootools.C3DScene* avj(mootools.C3DScene* p_scene, int p_flags, mootools.C3DSceneNode* p_node, C3DObjectCreator* p_creator)
	{
		return (mootools.C3DScene*)Handles.ToPointer(SceneOps.CopyNode(Handles.From<SceneData>(p_scene), Handles.From<NodeData>(p_node)));
	}

	/// <summary>Every object of the stand-in already has its final type: reports success (1).</summary>
	public static int avi(mootools.C3DScene* p_scene, mootools.C3DSceneNode* p_parent, C3DObjectCreator* p_creator)
	{
		Handles.From<SceneData>(p_scene);
		return 1;
	}

	/// <summary>Bakes node matrices into the mesh points (p_top null: the whole scene).</summary>
	public static void auz(mootools.C3DScene* p_scene, mootools.C3DSceneNode* p_top)
	{
		SceneOps.ConvertToGlobal(Handles.From<SceneData>(p_scene), Handles.FromOrNull<NodeData>(p_top));
	}

	public static void atu(C3DNodePos* p_position)
	{
	}

	#endregion

	#region Files and options

	/// <summary>Registers the file formats: saving works from now on.</summary>
	public static void atc()
	{
		IoData.FormatsRegistered = true;
	}

	/// <summary>Unregisters the file formats: saving fails from now on.</summary>
	public static void atb()
	{
		IoData.FormatsRegistered = false;
	}

	public static void ata(mootools.C3DIo* p_io)
	{
		Handles.From<IoData>(p_io).Path = string.Empty;
	}

	public static void axp(mootools.CSceneExportOptions* p_options)
	{
		Handles.From<ExportOptionsData>(p_options).CustomData.Values.Clear();
	}

	/// <summary>The export options' custom data.</summary>
	public static CCustomData* axu(mootools.CSceneExportOptions* p_options)
	{
		return (CCustomData*)Handles.ToPointer(Handles.From<ExportOptionsData>(p_options).CustomData);
	}

	public static void axt(CCustomData* p_data, uint p_id, int p_value)
	{
		Handles.From<CustomDataStore>(p_data).Values[p_id] = p_value;
	}

	public static void axw(CSceneImportOptions* p_options)
	{
	}

	#endregion
}
