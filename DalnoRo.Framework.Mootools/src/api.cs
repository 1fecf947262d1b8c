/*
 * Wraps native mootools geometry, object and scene-optimizer types in managed classes that each
 * hold a raw native pointer and forward every call to a matching static function in the mootools
 * namespace. The geometry wrappers pass their pointer and ownership flag up the constructor chain
 * to C3DBaseObject, and each getNative re-casts the shared m_native to the subclass's own native
 * type. Lists and channels handed out are wrapped with ownership false, so disposing those
 * wrappers never deletes native data. CSceneOptimizer stores its own pointer and ownership flag,
 * and deletes the native optimizer only on an explicit Dispose while it owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace DalnoRo.Framework.Mootools
{
    /// <summary>
    ///         dalnoro C3DGeomObject
    /// </summary>
    public class C3DGeomObject : C3DBaseObject, IDisposable
    {
        // Methods
        internal unsafe C3DGeomObject(mootools.C3DGeomObject* p_object, [MarshalAs(UnmanagedType.U1)] bool p_ownsNativeObject) : base((mootools.C3DBaseObject*) p_object, p_ownsNativeObject)
        {
        }

        // Fields
        internal int _channeldID;

        /// <summary>
        /// Returns a non-owning wrapper around the native face list. Unlike the channel getters
        /// below, the result is not checked for null, so a wrapper is built whatever pointer comes
        /// back.
        /// </summary>
        public unsafe C3DFaceList GetFaceList()
        {
            return new C3DFaceList(mootools.C3DGeomObject.GetFaceList((mootools.C3DGeomObject*) m_native), false);
        }

        /// <summary>
        /// Same pattern as GetFaceList: a non-owning wrapper with no null check on the native
        /// result.
        /// </summary>
        public unsafe C3DPointList GetPointList()
        {
            return new C3DPointList(mootools.C3DGeomObject.GetPointList((mootools.C3DGeomObject*) m_native), false);
        }

        public unsafe CPointNormalChannel GetPointNormalChannel()
        {
            mootools.CPointNormalChannel* channel = mootools.C3DGeomObject.GetPointNormalChannel((mootools.C3DGeomObject*)m_native);
            // A null native channel yields null instead of a wrapper, so callers must check the
            // result before using it.
            return (((IntPtr) channel) != IntPtr.Zero) ? new CPointNormalChannel(channel, false) : null;
        }

        public unsafe CDependentChannels GetChannels()
        {
            mootools.CDependentChannels* channels = mootools.C3DGeomObject.GetChannels((mootools.C3DGeomObject*)m_native);
            // As with the normal channel, a missing channel set comes back as null rather than as
            // an empty wrapper.
            return (((IntPtr)channels) != IntPtr.Zero) ? new CDependentChannels(channels, false) : null;
        }

        public unsafe int GetGlobalUVWChannel()
        {
            // The native result is narrowed to int with an explicit cast before it is returned.
            return (int)mootools.C3DGeomObject.GetGlobalUVWChannel((mootools.C3DGeomObject*)m_native);
        }

        public unsafe int GlobalizeChannels(C3DScene p_scene, [MarshalAs(UnmanagedType.U1)] bool p_removeOthers)
        {
            // p_scene must not be null, because its native pointer is read here. The count
            // returned by the native call is cast to int.
            return (int)mootools.C3DGeomObject.GlobalizeChannels((mootools.C3DGeomObject*)m_native, p_scene.getNative(), p_removeOthers);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool UnifyNormals()
        {
            return mootools.C3DGeomObject.UnifyNormals((mootools.C3DGeomObject*)m_native);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool FlipNormals()
        {
            return mootools.C3DGeomObject.FlipNormals((mootools.C3DGeomObject*)m_native);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Triangulate()
        {
            // 0xffff sets all low 16 bits (65535), and it is passed as a uint together with
            // kFaceNone and true as fixed arguments.
            int p_polysProperties = 0xffff; // 16 bit
            return mootools.C3DGeomObject.Triangulate((mootools.C3DGeomObject*)m_native, (uint)p_polysProperties, mootools._FACE_PROPERTIES.kFaceNone, true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Weld3DPoints(float p_distance)
        {
            // The mark field, polygon properties and material flag are all fixed here; only the
            // weld distance comes from the caller.
            int p_markField = 1;
            // value of PolysProperties
            int polyPropValue = 0xffff; // 16bits as mootools.C3DGeomObject.weld3Dpoints() is using 4th parameter as a unsigned int
            // ignore materials
            int ignoreMaterials = 0;

            // The native result is compared against zero, so any nonzero value becomes true and
            // zero becomes false.
            return (mootools.C3DGeomObject.Weld3DPoints((mootools.C3DGeomObject*)m_native, p_distance, p_markField, (uint)polyPropValue, (uint)ignoreMaterials) != 0);
        }

        public unsafe CUVWChannel CreateUVWChannel()
        {
            // The channel is created apart from any object, with uint.MaxValue as its second
            // argument, and is attached to this object on the next line. Attaching it before
            // returning means the caller receives a channel that already belongs to this geometry.
            mootools.CUVWChannel* channel = (mootools.CUVWChannel*)mootools.C3DGeomObject.CreateChannel(mootools._Channel3DType.kPointUVMapChannel, uint.MaxValue);
            mootools.C3DGeomObject.AppendChannel((mootools.C3DGeomObject*)m_native, (mootools.CChannel*) channel);
            // The wrapper does not own the channel, so disposing it leaves the appended native
            // channel alone.
            return new CUVWChannel(channel, false);
        }

        public unsafe CSpecNormalChannel CreateNormalChannel()
        {
            // Follows the same create-then-append sequence as CreateUVWChannel, this time with the
            // point-normal channel type.
            mootools.CSpecNormalChannel* channel = (mootools.CSpecNormalChannel*)mootools.C3DGeomObject.CreateChannel(mootools._Channel3DType.kPointNormalChannel, uint.MaxValue);
            mootools.C3DGeomObject.AppendChannel((mootools.C3DGeomObject*)m_native, (mootools.CChannel*)channel);
            return new CSpecNormalChannel(channel, false);
        }

        /// <summary>
        /// This method hides the base getNative instead of overriding it, so the method that runs,
        /// and the pointer type it returns, depend on the static type of the reference.
        /// </summary>
        internal unsafe mootools.C3DGeomObject* getNative()
        {
            return (mootools.C3DGeomObject*) m_native;
        }
    }

    /// <summary>
    ///         dalnoro C3DObject
    /// </summary>
    public class C3DObject : C3DGeomObject, IDisposable
    {
        // Methods
        internal unsafe C3DObject(mootools.C3DObject* p_object, [MarshalAs(UnmanagedType.U1)] bool p_ownsNativeObject) : base((mootools.C3DGeomObject*) p_object, p_ownsNativeObject)
        {
        }

        /// <summary>
        /// Hides C3DGeomObject.getNative in the same way and returns the shared pointer cast to the
        /// object type.
        /// </summary>
        internal unsafe mootools.C3DObject* getNative()
        {
            return (mootools.C3DObject*) m_native;
        }
    }

    /// <summary>
    /// Does not derive from C3DBaseObject, so it keeps its own native pointer and ownership flag
    /// and has its own dispose logic.
    /// </summary>
    public class CSceneOptimizer : IDisposable
    {
        // Methods
        internal unsafe CSceneOptimizer(mootools.CSceneOptimizer* p_optimizer, [MarshalAs(UnmanagedType.U1)] bool p_ownsNativeObject)
        {
            m_ownsNativeObject = p_ownsNativeObject;
            m_native = p_optimizer;
        }

        public void Dispose()
        {
            // SuppressFinalize runs after the native delete, so the finalizer queue does not
            // repeat cleanup that has already been done.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool p_disposing)
        {
            // A call with p_disposing false does nothing. Clearing the ownership flag after the
            // delete keeps a second Dispose call from deleting the same native optimizer again.
            if (p_disposing && m_ownsNativeObject == true)
            {
                mootools.CSceneOptimizer.__delete(this.m_native);
                m_ownsNativeObject = false;
            }
        }

        // Fields
        public static float kOPTIMIZE_NO_CONSTRAINT = -1.0f;
        /// <summary>
        /// These are public static fields and are not readonly, so any code can reassign them.
        /// </summary>
        public static int kDEFAULT_OPTIMIZATION_MODE = 29363616;
        /// <summary>
        /// The protect mode is the default mode with the bits of 196608 ORed in, so every bit set
        /// in the default mode stays set.
        /// </summary>
        public static int kPROTECT_OPTIMIZATION_MODE = (kDEFAULT_OPTIMIZATION_MODE | 196608);
        public static int kPROTECT_EXCLUDEBORDER_OPTIMIZATION_MODE = 29560256;
        private bool m_ownsNativeObject;
        private unsafe mootools.CSceneOptimizer* m_native;

        public unsafe void SetScene(C3DScene p_scene, [MarshalAs(UnmanagedType.U1)] bool p_optimizerHandleDeletion)
        {
            // p_scene must not be null, because its native pointer is read. The deletion flag is
            // handed straight to the native optimizer.
            mootools.CSceneOptimizer.SetScene(this.m_native, p_scene.getNative(), p_optimizerHandleDeletion);
        }

        public unsafe C3DScene GetScene(uint p_flags)
        {
            mootools.C3DScene* scene = mootools.CSceneOptimizer.GetScene(this.m_native, p_flags);
            // When the native optimizer has no scene to return, the result is null rather than a
            // wrapper.
            return ((scene != null) ? new C3DScene(scene, false) : null);
        }

        public unsafe void SetFlags(uint p_newflags, [MarshalAs(UnmanagedType.U1)] bool p_set)
        {
            mootools.CSceneOptimizer.SetFlags(this.m_native, p_newflags, p_set);
        }

        public unsafe void LockInitialization()
        {
            mootools.CSceneOptimizer.LockInitialization(this.m_native);
        }

        public unsafe void UnlockInitialization()
        {
            mootools.CSceneOptimizer.UnlockInitialization(this.m_native);
        }

        public unsafe int GetOptimizeMode()
        {
            return mootools.CSceneOptimizer.GetOptimizeMode(this.m_native);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetOptimizeMode(int p_mode, [MarshalAs(UnmanagedType.U1)] bool p_cleanNotNeedParameters)
        {
            return mootools.CSceneOptimizer.SetOptimizeMode(this.m_native, p_mode, p_cleanNotNeedParameters);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetConstraintRatio(float p_constraint)
        {
            return mootools.CSceneOptimizer.SetConstraintRatio(this.m_native, p_constraint);
        }

        public unsafe float GetConstraintRatio()
        {
            return mootools.CSceneOptimizer.GetConstraintRatio(this.m_native);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetUVWTolerance(float p_tolerance)
        {
            return mootools.CSceneOptimizer.SetUVWTolerance(this.m_native, p_tolerance);
        }

        public unsafe float GetUVWTolerance()
        {
            return mootools.CSceneOptimizer.GetUVWTolerance(this.m_native);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetVCTolerance(int p_tolerance)
        {
            return mootools.CSceneOptimizer.SetVCTolerance(this.m_native, p_tolerance);
        }

        public unsafe int GetVCTolerance()
        {
            return mootools.CSceneOptimizer.GetVCTolerance(this.m_native);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetNormalThreshold(double p_radianThreshold)
        {
            return mootools.CSceneOptimizer.SetNormalThreshold(this.m_native, p_radianThreshold);
        }

        public unsafe double GetNormalThreshold()
        {
            return mootools.CSceneOptimizer.GetNormalThreshold(this.m_native);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetSymetryTolerance(float p_tolerance)
        {
            return mootools.CSceneOptimizer.SetSymetryTolerance(this.m_native, p_tolerance);
        }

        public unsafe double GetOptimisationRatio()
        {
            return mootools.CSceneOptimizer.GetOptimisationRatio(this.m_native);
        }

        /// <summary>
        /// Returns the stored pointer unchanged; it is not cleared by Dispose.
        /// </summary>
        internal unsafe mootools.CSceneOptimizer* getNative()
        {
            return this.m_native;
        }
    }

    /// <summary>
    ///         dalnoro C3DExtObject
    /// </summary>
    public class C3DExtObject : C3DObject, IDisposable
    {
        // Methods
        internal unsafe C3DExtObject(mootools.C3DExtObject* p_object, [MarshalAs(UnmanagedType.U1)] bool p_ownsNativeObject) : base((mootools.C3DObject*) p_object, p_ownsNativeObject)
        {
        }

        /// <summary>
        /// Hides C3DObject.getNative and returns the shared pointer cast to the extended object
        /// type.
        /// </summary>
        internal unsafe mootools.C3DExtObject* getNative()
        {
            return (mootools.C3DExtObject*) m_native;
        }
    }

    /// <summary>
    ///         dalnoro CMultiresolutionObject
    /// </summary>
    public class CMultiresolutionObject : C3DObject, IDisposable
    {
        // Methods
        internal unsafe CMultiresolutionObject(mootools.CMultiresolutionObject* p_object, [MarshalAs(UnmanagedType.U1)] bool p_ownsNativeObject) : base((mootools.C3DObject*) p_object, p_ownsNativeObject)
        {
        }

        /// <summary>
        /// Reuses the native pointer of an existing object without owning it, so disposing this
        /// wrapper never frees that object. The pointer cast does no type check, and p_obj must not
        /// be null.
        /// </summary>
        public unsafe CMultiresolutionObject(C3DBaseObject p_obj) : base((mootools.C3DObject*) p_obj.getNative(), false)
        {
        }

        public unsafe int SetObjectRatio(double p_ratio, int p_requiredNbr)
        {
            // Passes the caller's ratio and required count along with a fixed fourth argument of
            // 17u, and returns the native int result unchanged.
            return mootools.CMultiresolutionObject.SetObjectRatio((mootools.CMultiresolutionObject*)this.m_native, p_ratio, p_requiredNbr, 17u);
        }

        /// <summary>
        /// Hides C3DObject.getNative and returns the pointer cast to the multiresolution type that
        /// SetObjectRatio also uses.
        /// </summary>
        internal unsafe mootools.CMultiresolutionObject* getNative()
        {
            return (mootools.CMultiresolutionObject*) m_native;
        }
    }
}
