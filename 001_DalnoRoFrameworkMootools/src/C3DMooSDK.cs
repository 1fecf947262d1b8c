using System;

namespace DalnoRo.Framework.Mootools
{
    /**
     * <summary>
     * Representation of a 4 by 4 matrix.
     * 
     * This class is used to store transformation matrixes.
     * </summary>
     */
    public class C4x4Matrix : IDisposable
    {
        /// <summary>
        /// Set once by the constructor and never changed. When true, dispose() tears down and frees
        /// the native matrix; when false, another owner frees it.
        /// </summary>
        private bool m_ownsNativeObject;

        /// <summary>
        /// Native matrix this wrapper reads from. It is never reset after freeing, so the wrapper
        /// must not be used after Dispose when it owns the matrix.
        /// </summary>
        private unsafe mootools.qd* m_native;

        /// <summary>
        /// p_ownsNativeObject decides whether Dispose frees p_matrix. Pass true only for a matrix
        /// nobody else will free, or it is freed twice.
        /// </summary>
        internal unsafe C4x4Matrix(mootools.qd* p_matrix, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_matrix;
        }

        /// <summary>
        /// Tears down the native object first and then releases its memory. Reversing the two calls
        /// would tear down freed memory. A second call frees the same pointer again, because
        /// nothing is cleared.
        /// </summary>
        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                Module1.awu(this.m_native);

                Module1.ase((void*)this.m_native);
            }
        }

        /**
         * <summary>
         * Gets the translation part of the represented matrix.
         * </summary>
         * <returns>The translation part of the represented matrix as a new C3DVector.</returns>
         */
        public unsafe C3DVector GetTranslation()
        {
            // The vector is created first so the native call can write the translation into its
            // storage. Each call returns a fresh vector that the caller disposes.
            C3DVector result = new C3DVector();
            Module1.awr(this.m_native, result.getNative());
            return result;
        }

        /**
         * <summary>
         * Gets the scale part of the represented matrix.
         * </summary>
         * <returns>The scale part of the represented matrix as a new C3DVector.</returns>
         */
        public unsafe C3DVector GetScale()
        {
            // Same pattern as GetTranslation. The native call fills the new vector with the matrix
            // scale.
            C3DVector result = new C3DVector();
            Module1.aws(this.m_native, result.getNative());
            return result;
        }

        /**
         * @cond NEVER
         */
        internal unsafe mootools.qd* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            // Native memory is released only on an explicit Dispose. No finalizer calls this with
            // false, so an owned matrix that is never disposed leaks.
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // No finalizer is declared, so this only matters for subclasses that add one.
            GC.SuppressFinalize(this);
        }
    }


    /**
     * <summary>
     * Representation of a 3DGroupObject.
     * 
     * This class is used to store group objects in a scene.
     * </summary>
     */
    public class C3DGroupObject : C3DBaseObject
    {
        /// <summary>
        /// Holds nothing of its own to release. Dispose(bool) still calls it so that base cleanup
        /// follows the same try/finally order as other wrappers.
        /// </summary>
        private void dispose()
        {

        }

        /**
         * @cond NEVER
         */
        internal unsafe C3DGroupObject(mootools.C3DGroup* p_object, bool p_ownsNativeObject)
            : base((mootools.C3DBaseObject*)p_object, p_ownsNativeObject)
        {
        }

        /// <summary>
        /// Downcasts the base pointer. This holds because the only constructor takes a C3DGroup
        /// pointer.
        /// </summary>
        internal unsafe mootools.C3DGroup* getNative()
        {
            return ((mootools.C3DGroup*)this.m_native);
        }
        /**
         * @endcond
         */


        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                // The finally block ensures the base class releases the native object even if this
                // class's cleanup throws.
                try
                {
                    this.dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }


    /**
     * <summary>
     * Representation of a 3DSceneNode.
     * 
     * This class is used to store scene nodes in a scene.
     * </summary>
     */
    public class C3DSceneNode : IDisposable
    {
        /// <summary>
        /// When true, Dispose destroys and frees the native node. Every wrapper created by this
        /// class and by C3DScene passes false, so the scene keeps ownership of its nodes.
        /// </summary>
        private bool m_ownsNativeObject;

        private unsafe mootools.C3DSceneNode* m_native;

        /// <summary>
        /// Destroys the node and then frees its memory, in that order, and only for owning
        /// wrappers. Freeing a node that is still in a scene would leave the scene holding a
        /// dangling pointer.
        /// </summary>
        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                Module1.avu(this.m_native);
                Module1.ase((void*)this.m_native);
            }
        }
        /**
         * <summary>
         * Gets the geom node of this scene node.
         * </summary>
         * 
         * <param name="p_time">Point in time to get the node's geom object for.</param>
         * <returns>The geom object of this scene node if existent; null otherwise.</returns>
         */
        public unsafe C3DGeomObject GetGeomObject(int p_time)
        {
            // A null result means there is no geom object at p_time, and null is returned. The
            // wrapper does not own the object, so disposing it never frees the node's geometry.
            mootools.C3DGeomObject* t = Module1.awg(this.m_native, p_time);
            return t == null ? null : new C3DGeomObject(t, false);
        }
        /**
         * <summary>
         * Gets the local transformation matrix of the node at a specific point in time.
         * </summary>
         * 
         * <param name="p_time">Point in time to get the transformation for.</param>
         * <returns>The local node transformation matrix at the specified time.</returns>
         */
        public unsafe C4x4Matrix GetNodeLocalTM(int p_time)
        {
            // The native call writes the local transform into the new matrix. The caller disposes
            // the returned matrix.
            C4x4Matrix result = new C4x4Matrix();
            Module1.avy(this.m_native, p_time, result.getNative());
            return result;
        }

        /// <summary>
        /// Same as GetNodeLocalTM, but fills the object-local transform instead of the node-local
        /// one.
        /// </summary>
        public unsafe C4x4Matrix GetObjectLocalTM(int p_time)
        {
            C4x4Matrix result = new C4x4Matrix();
            Module1.avx(this.m_native, p_time, result.getNative());
            return result;
        }
        /**
         * <summary>
         * Gets the transformation matrix at a specific point in time
         * including the transformation of all parent nodes.
         * </summary>
         * 
         * <param name="p_time">Point in time to get the transformation for.</param>
         * <param name="p_includeRootOrientation">
         * true to include the orientation of the root node; otherwise false.
         * </param>
         * <returns>The node tranformation matrix at the specified time.</returns>
         */
        public unsafe C4x4Matrix GetNodeTM(int p_time, bool p_includeRootOrientation)
        {
            // The native call fills the matrix with the transform accumulated through the parent
            // nodes, as the summary states. p_includeRootOrientation is passed through unchanged.
            C4x4Matrix result = new C4x4Matrix();
            Module1.avw(this.m_native, p_time, result.getNative(), p_includeRootOrientation);
            return result;
        }

        /**
         * <summary>
         * get node id.
         * </summary>
         * <returns>id as uint</returns>
         */
        public unsafe uint GetNodeID()
        {
            return Module1.avv(this.m_native);
        }

        /*
         * <summary>
         * Creates a new C3DGeomObject and attaches it to this scene node.
         * </summary>
         * 
         * <returns>A new C3DGeomObject instance.</returns>
         */
        public unsafe C3DGeomObject Create3DGeomObject()
        {
            // Kind 1 creates the object that is cast to C3DGeomObject below. The next call sets
            // its six numeric parameters to zero.
            mootools.C3DObject* result = (mootools.C3DObject*)Module1.awf((mootools._OBJECT_KINDOF)(1));
            Module1.awe(result, 0, 0, 0, 0, 0, 0);

            // After this call the object is attached to the node, and the returned wrapper does
            // not own it. Disposing the wrapper leaves the object with the node.
            Module1.avf(this.m_native, (mootools.C3DBaseObject*)result, true);
            return new C3DGeomObject((mootools.C3DGeomObject*)result, false);
        }

        /*
         * <summary>
         * Creates a new C3DGroupObject and attaches it to this scene node.
         * </summary>
         * 
         * <returns>A new C3DGroupObject instance.</returns>
         */
        public unsafe C3DGroupObject Create3DGroupObject()
        {
            // Kind 8 creates the group object. It gets no zeroing call, unlike the geom object
            // above.
            mootools.C3DGroup* result = (mootools.C3DGroup*)Module1.awf((mootools._OBJECT_KINDOF)(8));

            // Attaches the group to the node. The wrapper below takes no ownership, so the node
            // keeps the object.
            Module1.avf(this.m_native, (mootools.C3DBaseObject*)result, true);
            return new C3DGroupObject(result, false);
        }

        /**
         * <summary>
         * Sets the hidden flag.
         * </summary>
         * 
         * <param name="p_state">true if object should be hidden; otherwise false.</param>
         */
        public unsafe void MarkAsHidden(bool p_state)
        {
            // Flag 1 is the hidden flag; MarkAsSelected uses flag 2. Both are raw flag values, so
            // keep them in line with the native flag enumeration.
            Module1.aux(this.m_native, (mootools._SCENE_NODE_FLAGS)(1), p_state);
        }

        /**
         * <summary>
         * Sets the selected flag.
         * </summary>
         * 
         * <param name="p_state">true if object should be selected; otherwise false.</param>
         */
        public unsafe void MarkAsSelected(bool p_state)
        {
            Module1.aux(this.m_native, (mootools._SCENE_NODE_FLAGS)(2), p_state);
        }

        /// <summary>
        /// flag is passed to the native call as a raw value. Values 1 (hidden) and 2 (selected)
        /// match the setters above.
        /// </summary>
        public unsafe bool IsFlagSet(uint flag)
        {
            return Module1.ava(this.m_native, flag);
        }

        /**
         * @cond NEVER
         */
        internal unsafe C3DSceneNode(mootools.C3DSceneNode* p_node, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_node;
        }

        internal unsafe mootools.C3DSceneNode* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /**
     * <summary>
     * Representation of a MaterialMap.
     * 
     * This class is used to store material maps.
     * </summary>
     */
    public class CMaterialMap : IDisposable
    {
        private bool m_ownsNativeObject;

        private unsafe mootools.CMaterialMap* m_native;

        /// <summary>
        /// Owning wrappers only: tears down the native map, then frees its memory.
        /// </summary>
        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                Module1.axf(this.m_native);

                Module1.ase((void*)this.m_native);
            }
        }

        public unsafe uint GetChannelID()
        {
            return Module1.axg(this.m_native);
        }

        /**
         * @cond NEVER
         */
        internal unsafe CMaterialMap(mootools.CMaterialMap* p_map, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_map;
        }

        internal unsafe mootools.CMaterialMap* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /**
     * <summary>
     * Representation of a 3Material.
     * 
     * This class is used to store materials.
     * </summary>
     */
    public class C3DMaterial : IDisposable
    {
        /// <summary>
        /// False for every wrapper created in this class, including those from
        /// C3DScene.CreateMaterial. Those materials are therefore never freed through this wrapper.
        /// </summary>
        private bool m_ownsNativeObject;

        private unsafe mootools.C3DMaterial* m_native;

        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                Module1.ath(this.m_native);

                Module1.ase((void*)this.m_native);
            }
        }

        public unsafe int GetMaterialID()
        {
            // The native ID is cast to int. An ID above int.MaxValue would come back negative.
            return (int)Module1.atr(this.m_native);
        }

        public unsafe float GetTransparencyFactor(uint time)
        {
            return Module1.atp(this.m_native, time);
        }

        public unsafe bool IsTransparent(uint time)
        {
            return Module1.ato(this.m_native, time);
        }

        /// <summary>
        /// Returns null when the material has no diffuse map. The map wrapper does not own the map,
        /// so disposing it leaves the material intact.
        /// </summary>
        public unsafe CMaterialMap GetDiffuseMaps()
        {
            mootools.CMaterialMap* p_map = Module1.atn(this.m_native);
            return p_map == null ? null : new CMaterialMap(p_map, false);
        }


        public unsafe void SetTransparencyFactor(uint p_time, float p_value)
        {
            Module1.atk(this.m_native, p_time, p_value);
        }

        /**
         * @cond NEVER
         */
        internal unsafe C3DMaterial(mootools.C3DMaterial* p_material, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_material;
        }

        internal unsafe mootools.C3DMaterial* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    /**
     * <summary>
     * Representation of a 3DNodePos.
     * 
     * This class is used to store node positions.
     * </summary>
     */
    public class C3DNodePos : IDisposable
    {
        private bool m_ownsNativeObject;

        private unsafe mootools.C3DNodePos* m_native;

        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                Module1.atu(this.m_native);

                Module1.ase((void*)this.m_native);
            }
        }

        /**
         * @cond NEVER
         */
        internal unsafe C3DNodePos(mootools.C3DNodePos* p_node, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_node;
        }

        internal unsafe mootools.C3DNodePos* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /**
     * <summary>
     * Representation of a 3DScene.
     * 
     * This class is used to store scenes.
     * </summary>
     */
    public class C3DScene : IDisposable
    {
        /// <summary>
        /// When true, Dispose destroys and frees the scene. CreateScene and Copy both pass false,
        /// so Dispose on those wrappers frees nothing.
        /// </summary>
        private bool m_ownsNativeObject;

        private unsafe mootools.C3DScene* m_native;

        /// <summary>
        /// Tears down the native scene before freeing its memory, and only when this wrapper owns
        /// it.
        /// </summary>
        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                Module1.auj(this.m_native);

                Module1.ase((void*)this.m_native);
            }
        }

        /**
         * <summary>
         * Gets the root node of the scene.
         * </summary>
         * <returns>The root node of the scene.</returns>
         */
        public unsafe C3DSceneNode GetRoot()
        {
            // Returns null if the scene has no root. The node wrapper does not own the node.
            mootools.C3DSceneNode* p_node = Module1.avr(this.m_native);
            return p_node == null ? null : new C3DSceneNode(p_node, false);
        }

        /**
         * <summary>
         * Gets the child node of the specific node.
         * </summary>
         * <param name="p_node">The node whos child should be returned.</param>
         * <returns>The child node of the specified node; otherwise null.</returns>
         */
        public unsafe C3DSceneNode GetChildNode(C3DSceneNode p_node)
        {
            // Unlike GetParent, a null p_node is not checked here and throws
            // NullReferenceException.
            mootools.C3DSceneNode* temp = Module1.avq(this.m_native, p_node.getNative());
            return temp == null ? null : new C3DSceneNode(temp, false);
        }

        /// <summary>
        /// Returns the next node to the right of node, or null when there is none. node must not be
        /// null.
        /// </summary>
        public unsafe C3DSceneNode GetRightNode(C3DSceneNode node)
        {
            mootools.C3DSceneNode* temp = Module1.avp(this.m_native, node.getNative());
            return temp == null ? null : new C3DSceneNode(temp, false);
        }


        /**
         * <summary>
         * Gets the parent node of the specific node.
         * </summary>
         * <param name="p_node">The node whos parent should be returned.</param>
         * <returns>The parent node of the specified node; otherwise null.</returns>
         */
        public unsafe C3DSceneNode GetParent(C3DSceneNode p_node)
        {
            // A null node returns null before any native call.
            if (p_node == null)
                return null;
            mootools.C3DSceneNode* temp = Module1.avm(this.m_native, p_node.getNative());
            return temp == null ? null : new C3DSceneNode(temp, false);
        }

        /**
         * <summary>
         * Gets a material by a specific id.
         * </summary>
         * <param name="id">The id of the material which should be returned.</param>
         * <returns>The material found.</returns>
         */
        public unsafe C3DMaterial GetMaterialByID(int id)
        {
            // There is no null check here, unlike the other lookups. An unknown id gives a wrapper
            // around whatever pointer the native call returns. The cast to uint turns a negative
            // id into a large value; for example, -1 becomes 4294967295.
            return new C3DMaterial(Module1.avl(this.m_native, (uint)id), false);
        }

        /**
         * <summary>
         * Gets an object by a specific id.
         * </summary>
         * <param name="id">The id of the object which should be returned.</param>
         * <returns>The object found; otherwise null.</returns>
         */
        public unsafe C3DBaseObject GetObjectByID(uint id)
        {
            mootools.C3DBaseObject* temp = Module1.avk(this.m_native, id);
            if (temp != null)
            {
                // Objects whose native check returns true are wrapped as C3DGeomObject so callers
                // can downcast. All others get the base wrapper. Neither wrapper owns the object.
                return Module1.arw(temp) == true ? new C3DGeomObject((mootools.C3DGeomObject*)temp, false) :
                                                   new C3DBaseObject(temp, false);
            }
            return null;
        }

        /**
         * <summary>
         * Copies a specific node into a new scene by using a specific number of flags.
         * </summary>
         * <param name="p_flags">The flags to use for copying.</param>
         * <param name="p_Object">The node to create a copy from.</param>
         * <returns>The created C3DScene, if successful; otherwise null.</returns>
         */
        public unsafe C3DScene Copy(int p_flags, C3DSceneNode p_Object, C3DPolygonCruncherObjectCreator p_objectCreator)
        {
            // p_Object and p_objectCreator must not be null. Returns null when the native copy
            // fails. The new scene's wrapper does not own it.
            mootools.C3DScene* temp = Module1.avj(this.m_native, p_flags, p_Object.getNative(), (mootools.C3DObjectCreator*)p_objectCreator.getNative());
            return temp == null ? null : new C3DScene(temp, false);
        }

        /// <summary>
        /// A null p_ParentNode is passed to the native call as a null pointer. p_objectCreator must
        /// not be null. The native int result is returned unchanged.
        /// </summary>
        public unsafe int ConvertToType(C3DSceneNode p_ParentNode, C3DPolygonCruncherObjectCreator p_objectCreator)
        {
            if (p_ParentNode == null)
                return Module1.avi(this.m_native, null, (mootools.C3DObjectCreator*)p_objectCreator.getNative());
            else
                return Module1.avi(this.m_native, p_ParentNode.getNative(), (mootools.C3DObjectCreator*)p_objectCreator.getNative());
        }

        public unsafe void ConvertToGlobalCoordinates()
        {
            // The null argument is passed straight to the native call.
            Module1.auz(this.m_native, null);
        }

        /**
         * <summary>
         * Gets the current scale factor.
         * </summary>
         * <returns>The current scale factor as double.</returns>
         */
        public unsafe double GetScaleFactor()
        {
            return Module1.aup(this.m_native);
        }

        /**
         * <summary>
         * Creates a new C3DScene.
         * The ownership moves to the calling manager/application.
         * </summary>
         * 
         * <returns>The created scene.</returns>
         */
        public static unsafe C3DScene CreateScene()
        {

            // The wrapper is created with ownership false. Despite the summary, Dispose on it will
            // not free the new scene.
            return new C3DScene(Module1.avh(), false);
        }

        /**
         * <summary>
         * Creates a new C3DMaterial,
         * the ownership moves to the calling manager/application.
         * </summary>
         * 
         * <returns>The created material.</returns>
         */
        public unsafe C3DMaterial CreateMaterial()
        {
            // The material is created through this scene, and the wrapper does not own it.
            return new C3DMaterial(Module1.avc(this.m_native), false);
        }

        /**
         * <summary>
         * Creates a new C3DSceneNode.
         * The ownership moves to the calling manager/application.
         * </summary>
         * <param name="p_parent">Parent node.</param>
         * 
         * <returns>The created scene node.</returns>
         */
        public unsafe C3DSceneNode CreateChildNode(C3DSceneNode p_parent)
        {
            // Creates a detached node and then links it under p_parent. The node belongs to the
            // scene only after the second call, and p_parent must not be null.
            mootools.C3DSceneNode* p_child = Module1.ave();
            Module1.avd(this.m_native, p_parent.getNative(), p_child);
            return new C3DSceneNode(p_child, false);
        }

        /// <summary>
        /// Creates an instance of p_source through the scene and attaches it to p_node. Neither
        /// argument may be null, and the returned wrapper does not own the instance.
        /// </summary>
        public unsafe C3DGeomObject CreateObjectInstance(C3DGeomObject p_source, C3DSceneNode p_node)
        {
            mootools.C3DGeomObject* p_geom = (mootools.C3DGeomObject*)
            Module1.avg(this.m_native, (mootools.C3DBaseObject*)p_source.getNative());
            Module1.avf(p_node.getNative(), (mootools.C3DBaseObject*)p_geom, true);
            return new C3DGeomObject(p_geom, false);
        }

        /**
         * <summary>
         * Sets the current scale factor.
         * </summary>
         * <param name="p_scale">The scale as float value.</param>
         */
        public unsafe void SetScaleFactor(float p_scale)
        {
            // The float is passed as is. GetScaleFactor returns a double.
            Module1.aut(this.m_native, p_scale);
        }

        /**
         * @cond NEVER
         */
        internal unsafe C3DScene(mootools.C3DScene* p_scene, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_scene;
        }

        internal unsafe mootools.C3DScene* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    /**
     * <summary>
     * Representation of a SceneImportOptions.
     * 
     * This class is used to store scene import settings.
     * </summary>
     */
    public class CSceneImportOptions : IDisposable
    {
        private bool m_ownsNativeObject;

        private unsafe mootools.CSceneImportOptions* m_native;

        /**
         * <summary>
         * Enumeration of scene import flags.
         * 
         * See _SCENE_IMPORT_FLAGS in the original x3dsdk's header files.
         * </summary>
         */
        public enum SceneImportFlags : int
        {
            SCENE_IMPORT_DEFAULT = 0,
            /** triangulation flag */
            SCENE_IMPORT_TRIANGULATE = 1,
            /** welds points flag */
            SCENE_IMPORT_WELD_POINTS = 2,
            /** merges coplanar faces flag */
            SCENE_IMPORT_MERGE_COPLANAR_FACES = 4,
            /** enables normal unification option */
            SCENE_IMPORT_UNIFY_NORMALS = 8,
            /** enables scene concatenation */
            SCENE_IMPORT_CONCATENATE = 16,
            /** enables concatenation by materials */
            SCENE_IMPORT_CONCATENATE_BY_MATERIALS = 32,
            /** enables transformation to global coordinates */
            SCENE_IMPORT_GLOBAL_COORDINATES = 64,
            /** enables cleanup */
            SCENE_IMPORT_CLEAN_GROUPS = 128,
            /** enables generate texture uv */
            SCENE_IMPORT_GENERATE_UV = 0x100,
            /** update model, e.g. after it has changed */
            SCENE_IMPORT_UPDATE_MODE = 0x1000000
        }

        /**
         * @cond NEVER
         */
        internal unsafe CSceneImportOptions(mootools.CSceneImportOptions* p_options, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_options;
        }
        /**
         * @endcond
         */

        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                Module1.axw(this.m_native);

                Module1.ase((void*)this.m_native);
            }
        }

        /**
         * @cond NEVER
         */
        internal unsafe mootools.CSceneImportOptions* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /**
     * <summary>
     * Representation of a SceneExportOptions.
     * 
     * This class is used to store scene export settings.
     * </summary>
     */
    public class CSceneExportOptions : IDisposable
    {
        private bool m_ownsNativeObject;

        private unsafe mootools.CSceneExportOptions* m_native;

        /**
         * <summary>
         * Enumeration of scene export flags.
         * 
         * See _SCENE_EXPORT_FLAGS in the original x3dsdk's header files.
         * </summary>
         */
        public enum SceneExportFlags : int
        {
            /** default */
            SCENE_EXPORT_DEFAULT = 0,
            /** triangulation flag */
            SCENE_EXPORT_TRIANGULATE = 1024,
            /** transforms to global coordinates */
            SCENE_EXPORT_GLOBAL_COORDINATES = 524288,
            /** enables cleanup */
            SCENE_EXPORT_CLEAN_GROUPS = 512,
        }

        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                Module1.axp(this.m_native);
                Module1.ase((void*)this.m_native);
            }
        }

        /// <summary>
        /// Writes into the export options' custom-data object. true is stored as 1 and false as 0.
        /// </summary>
        public unsafe void SetBoolCustomData(uint p_id, bool p_value)
        {
            Module1.axt(Module1.axu(this.m_native), p_id, p_value == true ? 1 : 0);
        }

        public unsafe void SetEmbeddedCustomData(bool p_value)
        {
            // Uses the same store as SetBoolCustomData, with the fixed key 0x454D4244.
            Module1.axt(Module1.axu(this.m_native), 0x454D4244, p_value == true ? 1 : 0);
        }

        /**
         * @cond NEVER
         */
        internal unsafe mootools.CSceneExportOptions* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /**
     * <summary>
     * Representation of an IO builder.
     * 
     * This class is used to serialize/deserialize scenes.
     * </summary>
     */
    public class C3DIo : IDisposable
    {
        /**
         * <summary>
         * Enumeration of io flags.
         * 
         * See _FILE_PARSER_FLAGS in the original x3dsdk's header files.
         * </summary>
         */
        public enum FileParserFlags : int
        {
            /** default */
            FILE_PARSER_DEFAULT = 0,
            /** save files */
            FILE_PARSER_SAVING = 0,
            /** load files */
            FILE_PARSER_LOADING = 1,
            /** don't prompt user if there is an error */
            FILE_PARSER_SILENT_MODE = 2,
            /** shows a Dialog if necessary */
            FILE_PARSER_SHOW_DIALOG = 4,
            /** use given parameter structure */
            FILE_PARSER_PARAMETERS_PROVIDED = 8,
            /** bypasses parameter retrieving */
            FILE_PARSER_QUICK_MODE = 16,
            /** use _FILE_PARSER_PREFERENCES_FLAGS param */
            FILE_PARSER_PREFS_FLAGS = 65535,
            /** no params unless others set */
            FILE_PARSER_PREFS_NONE = 0,
            /** set display log option */
            FILE_PARSER_PREFS_DISPLAY_LOG = 4096,
        }

        private bool m_ownsNativeObject;

        private unsafe mootools.C3DIo* m_native;

        /// <summary>
        /// Static calls into native file-format registration. Formats are meant to be registered
        /// before scenes are loaded or saved.
        /// </summary>
        public static void fileRegisterFiles()
        {
            Module1.atc();
        }

        /// <summary>
        /// Reverses fileRegisterFiles. Calls should be paired with it.
        /// </summary>
        public static void fileUnregisterFiles()
        {
            Module1.atb();
        }

        /**
         * @cond NEVER
         */
        internal unsafe C3DIo(mootools.C3DIo* p_io, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_io;
        }
        /**
         * @endcond
         */

        private unsafe void dispose()
        {
            // Tears down the native IO object, then frees it. This happens only when the wrapper
            // owns it.
            if (this.m_ownsNativeObject == true)
            {
                Module1.ata(this.m_native);

                Module1.ase((void*)this.m_native);
            }
        }

        /**
         * @cond NEVER
         */
        internal unsafe mootools.C3DIo* getNative()
        {
            return this.m_native;
        }
        /**
         * @endcond
         */

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }



    /**
     * <summary>
     * Mootools x3dsdk .Net Library.
     * 
     * Represents the actual x3dsdk.
     * </summary>
     */
    public sealed class Library
    {
        /// <summary>
        /// Has no state. Constructing it triggers no native setup.
        /// </summary>
        public Library()
        {

        }
    }

}
