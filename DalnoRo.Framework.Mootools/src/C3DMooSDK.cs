using System;
using System.Runtime.InteropServices;
using DalnoRo.Framework.MathLib;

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
        private unsafe mootools.C4x4Matrix* m_native;

        /// <summary>
        /// p_ownsNativeObject decides whether Dispose frees p_matrix. Pass true only for a matrix
        /// nobody else will free, or it is freed twice.
        /// </summary>
        internal unsafe C4x4Matrix(mootools.C4x4Matrix* p_matrix, bool p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_matrix;
        }

        /// <summary>
        /// Creates a new identity native matrix owned by this wrapper, so Dispose frees it. The
        /// node calls (GetNodeTM, GetNodeLocalTM...) write into such a matrix.
        /// </summary>
        public unsafe C4x4Matrix()
            : this(mootools.C4x4Matrix.Create(), true)
        {
        }

        /// <summary>
        /// Tears down the native object first and then releases its memory. Reversing the two calls
        /// would tear down freed memory. Clearing the flag makes a second call free nothing.
        /// </summary>
        private unsafe void dispose()
        {
            if (this.m_ownsNativeObject == true)
            {
                mootools.C4x4Matrix.Destroy(this.m_native);

                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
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
            mootools.C4x4Matrix.GetTranslation(this.m_native, result.getNative());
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
            mootools.C4x4Matrix.GetScale(this.m_native, result.getNative());
            return result;
        }

        /**
         * @cond NEVER
         */
        internal unsafe mootools.C4x4Matrix* getNative()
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
                mootools.C3DSceneNode.Destroy(this.m_native);
                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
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
            mootools.C3DGeomObject* t = mootools.C3DSceneNode.GetGeomObject(this.m_native, p_time);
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
            mootools.C3DSceneNode.GetNodeLocalTM(this.m_native, p_time, result.getNative());
            return result;
        }

        /// <summary>
        /// Same as GetNodeLocalTM, but fills the object-local transform instead of the node-local
        /// one.
        /// </summary>
        public unsafe C4x4Matrix GetObjectLocalTM(int p_time)
        {
            C4x4Matrix result = new C4x4Matrix();
            mootools.C3DSceneNode.GetObjectLocalTM(this.m_native, p_time, result.getNative());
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
            mootools.C3DSceneNode.GetNodeTM(this.m_native, p_time, result.getNative(), p_includeRootOrientation);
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
            return mootools.C3DSceneNode.GetNodeID(this.m_native);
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
            mootools.C3DObject* result = (mootools.C3DObject*)mootools.C3DBaseObject.Create(mootools._OBJECT_KINDOF.kObjectMesh);
            mootools.C3DObject.SetParameters(result, 0, 0, 0, 0, 0, 0);

            // After this call the object is attached to the node, and the returned wrapper does
            // not own it. Disposing the wrapper leaves the object with the node.
            mootools.C3DSceneNode.SetObject(this.m_native, (mootools.C3DBaseObject*)result, true);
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
            mootools.C3DGroup* result = (mootools.C3DGroup*)mootools.C3DBaseObject.Create(mootools._OBJECT_KINDOF.kObjectGroup);

            // Attaches the group to the node. The wrapper below takes no ownership, so the node
            // keeps the object.
            mootools.C3DSceneNode.SetObject(this.m_native, (mootools.C3DBaseObject*)result, true);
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
            mootools.C3DSceneNode.SetFlag(this.m_native, mootools._SCENE_NODE_FLAGS.kNodeHidden, p_state);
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
            mootools.C3DSceneNode.SetFlag(this.m_native, mootools._SCENE_NODE_FLAGS.kNodeSelected, p_state);
        }

        /// <summary>
        /// flag is passed to the native call as a raw value. Values 1 (hidden) and 2 (selected)
        /// match the setters above.
        /// </summary>
        public unsafe bool IsFlagSet(uint flag)
        {
            return mootools.C3DSceneNode.IsFlagSet(this.m_native, flag);
        }

        /**
         * <summary>
         * Sets the name of the node.
         * </summary>
         * 
         * <param name="p_name">The new name; null gives an empty name.</param>
         */
        public unsafe void SetName(string p_name)
        {
            // The pinned string is passed as a null-terminated character pointer; the native call
            // copies it, so nothing stays pinned afterwards.
            fixed (char* name = p_name)
            {
                mootools.C3DSceneNode.SetName(this.m_native, name);
            }
        }

        /**
         * <summary>
         * Sets the local transformation matrix of the node at a specific point in time.
         * </summary>
         * 
         * <param name="p_time">Point in time to set the transformation for.</param>
         * <param name="p_matrix">The local transformation; its translation is M14, M24, M34.</param>
         */
        public unsafe void SetNodeLocalTM(int p_time, Matrix p_matrix)
        {
            // The native call takes 16 floats row by row (Mrc at index (r - 1) * 4 + c - 1), so the
            // translation column lands at indices 3, 7 and 11.
            float* m = stackalloc float[16];
            m[0] = p_matrix.M11; m[1] = p_matrix.M12; m[2] = p_matrix.M13; m[3] = p_matrix.M14;
            m[4] = p_matrix.M21; m[5] = p_matrix.M22; m[6] = p_matrix.M23; m[7] = p_matrix.M24;
            m[8] = p_matrix.M31; m[9] = p_matrix.M32; m[10] = p_matrix.M33; m[11] = p_matrix.M34;
            m[12] = p_matrix.M41; m[13] = p_matrix.M42; m[14] = p_matrix.M43; m[15] = p_matrix.M44;
            mootools.C3DSceneNode.SetNodeLocalTM(this.m_native, p_time, m);
        }

        /*
         * <summary>
         * Creates a box mesh and attaches it to this scene node.
         * </summary>
         * 
         * <param name="p_sizeX">Size of the box along X.</param>
         * <param name="p_sizeY">Size of the box along Y.</param>
         * <param name="p_sizeZ">Size of the box along Z.</param>
         * <returns>The new box as a C3DGeomObject instance.</returns>
         */
        public unsafe C3DGeomObject Create3DCubeObject(float p_sizeX, float p_sizeY, float p_sizeZ)
        {
            // The box is centred on the node's origin: 8 corners and 6 quads wound
            // counter-clockwise seen from outside. Its faces get no material (-1). As with
            // Create3DGeomObject, the node keeps the object and the wrapper does not own it.
            C3DGeomObject result = this.Create3DGeomObject();
            float x = p_sizeX / 2f;
            float y = p_sizeY / 2f;
            float z = p_sizeZ / 2f;

            C3DPointList points = result.GetPointList();
            points.SetSize(8);
            points.SetElementAt(0, -x, -y, -z);
            points.SetElementAt(1, x, -y, -z);
            points.SetElementAt(2, x, y, -z);
            points.SetElementAt(3, -x, y, -z);
            points.SetElementAt(4, -x, -y, z);
            points.SetElementAt(5, x, -y, z);
            points.SetElementAt(6, x, y, z);
            points.SetElementAt(7, -x, y, z);

            C3DFaceList faces = result.GetFaceList();
            faces.SetSize(6);
            faces.SetPolySize(0, 4, new int[] { 0, 3, 2, 1 });
            faces.SetPolySize(1, 4, new int[] { 4, 5, 6, 7 });
            faces.SetPolySize(2, 4, new int[] { 0, 1, 5, 4 });
            faces.SetPolySize(3, 4, new int[] { 1, 2, 6, 5 });
            faces.SetPolySize(4, 4, new int[] { 2, 3, 7, 6 });
            faces.SetPolySize(5, 4, new int[] { 3, 0, 4, 7 });
            return result;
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
                mootools.CMaterialMap.Destroy(this.m_native);

                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
            }
        }

        public unsafe uint GetChannelID()
        {
            return mootools.CMaterialMap.GetChannelID(this.m_native);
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
                mootools.C3DMaterial.Destroy(this.m_native);

                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
            }
        }

        public unsafe int GetMaterialID()
        {
            // The native ID is cast to int. An ID above int.MaxValue would come back negative.
            return (int)mootools.C3DMaterial.GetMaterialID(this.m_native);
        }

        public unsafe float GetTransparencyFactor(uint time)
        {
            return mootools.C3DMaterial.GetTransparencyFactor(this.m_native, time);
        }

        public unsafe bool IsTransparent(uint time)
        {
            return mootools.C3DMaterial.IsTransparent(this.m_native, time);
        }

        /// <summary>
        /// Returns null when the material has no diffuse map. The map wrapper does not own the map,
        /// so disposing it leaves the material intact.
        /// </summary>
        public unsafe CMaterialMap GetDiffuseMaps()
        {
            mootools.CMaterialMap* p_map = mootools.C3DMaterial.GetDiffuseMaps(this.m_native);
            return p_map == null ? null : new CMaterialMap(p_map, false);
        }


        public unsafe void SetTransparencyFactor(uint p_time, float p_value)
        {
            mootools.C3DMaterial.SetTransparencyFactor(this.m_native, p_time, p_value);
        }

        /// <summary>
        /// A null name gives an empty name. The native call copies the characters.
        /// </summary>
        public unsafe void SetName(string p_name)
        {
            fixed (char* name = p_name)
            {
                mootools.C3DMaterial.SetName(this.m_native, name);
            }
        }

        /// <summary>
        /// Channels run from 0 to 1, as in Color3.
        /// </summary>
        public unsafe void SetDiffuseColor(uint p_time, Color3 p_color)
        {
            mootools.C3DMaterial.SetDiffuseColor(this.m_native, p_time, p_color.Red, p_color.Green, p_color.Blue);
        }

        /// <summary>
        /// Sets the path of the diffuse map file; GetDiffuseMaps then returns it. Returns false,
        /// changing nothing, for a null or empty path. The file is only read when the scene is
        /// saved with embedded maps.
        /// </summary>
        public unsafe bool SetDiffuseMaps(string p_path)
        {
            fixed (char* path = p_path)
            {
                return mootools.C3DMaterial.SetDiffuseMaps(this.m_native, path);
            }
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
                mootools.C3DNodePos.Destroy(this.m_native);

                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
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
        /// When true, Dispose destroys and frees the scene, once. CreateScene passes true; Copy
        /// passes false, so Dispose on its wrapper frees nothing.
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
                mootools.C3DScene.Destroy(this.m_native);

                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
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
            mootools.C3DSceneNode* p_node = mootools.C3DScene.GetRoot(this.m_native);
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
            mootools.C3DSceneNode* temp = mootools.C3DScene.GetChildNode(this.m_native, p_node.getNative());
            return temp == null ? null : new C3DSceneNode(temp, false);
        }

        /// <summary>
        /// Returns the next node to the right of node, or null when there is none. node must not be
        /// null.
        /// </summary>
        public unsafe C3DSceneNode GetRightNode(C3DSceneNode node)
        {
            mootools.C3DSceneNode* temp = mootools.C3DScene.GetRightNode(this.m_native, node.getNative());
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
            mootools.C3DSceneNode* temp = mootools.C3DScene.GetParent(this.m_native, p_node.getNative());
            return temp == null ? null : new C3DSceneNode(temp, false);
        }

        /**
         * <summary>
         * Gets a material by a specific id.
         * </summary>
         * <param name="id">The id of the material which should be returned.</param>
         * <returns>The material found; otherwise null.</returns>
         */
        public unsafe C3DMaterial GetMaterialByID(int id)
        {
            // An unknown id gives null, as in the other lookups. The cast to uint turns a negative
            // id into a large value; for example, -1 becomes 4294967295.
            mootools.C3DMaterial* temp = mootools.C3DScene.GetMaterialByID(this.m_native, (uint)id);
            return temp == null ? null : new C3DMaterial(temp, false);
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
            mootools.C3DBaseObject* temp = mootools.C3DScene.GetObjectByID(this.m_native, id);
            if (temp != null)
            {
                // Objects whose native check returns true are wrapped as C3DGeomObject so callers
                // can downcast. All others get the base wrapper. Neither wrapper owns the object.
                return mootools.C3DBaseObject.IsGeomObject(temp) == true ? new C3DGeomObject((mootools.C3DGeomObject*)temp, false) :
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
            mootools.C3DScene* temp = mootools.C3DScene.Copy(this.m_native, p_flags, p_Object.getNative(), (mootools.C3DObjectCreator*)p_objectCreator.getNative());
            return temp == null ? null : new C3DScene(temp, false);
        }

        /// <summary>
        /// A null p_ParentNode is passed to the native call as a null pointer. p_objectCreator must
        /// not be null. The native int result is returned unchanged.
        /// </summary>
        public unsafe int ConvertToType(C3DSceneNode p_ParentNode, C3DPolygonCruncherObjectCreator p_objectCreator)
        {
            if (p_ParentNode == null)
                return mootools.C3DScene.ConvertToType(this.m_native, null, (mootools.C3DObjectCreator*)p_objectCreator.getNative());
            else
                return mootools.C3DScene.ConvertToType(this.m_native, p_ParentNode.getNative(), (mootools.C3DObjectCreator*)p_objectCreator.getNative());
        }

        public unsafe void ConvertToGlobalCoordinates()
        {
            // The null argument is passed straight to the native call.
            mootools.C3DScene.ConvertToGlobalCoordinates(this.m_native, null);
        }

        /**
         * <summary>
         * Gets the current scale factor.
         * </summary>
         * <returns>The current scale factor as double.</returns>
         */
        public unsafe double GetScaleFactor()
        {
            return mootools.C3DScene.GetScaleFactor(this.m_native);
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

            // The wrapper owns the new scene, so Dispose on it tears the scene down and frees it.
            return new C3DScene(mootools.C3DScene.Create(), true);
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
            return new C3DMaterial(mootools.C3DScene.CreateMaterial(this.m_native), false);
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
            mootools.C3DSceneNode* p_child = mootools.C3DSceneNode.Create();
            mootools.C3DScene.AppendChildNode(this.m_native, p_parent.getNative(), p_child);
            return new C3DSceneNode(p_child, false);
        }

        /// <summary>
        /// Creates an instance of p_source through the scene and attaches it to p_node. Neither
        /// argument may be null, and the returned wrapper does not own the instance.
        /// </summary>
        public unsafe C3DGeomObject CreateObjectInstance(C3DGeomObject p_source, C3DSceneNode p_node)
        {
            mootools.C3DGeomObject* p_geom = (mootools.C3DGeomObject*)
            mootools.C3DScene.CreateObjectInstance(this.m_native, (mootools.C3DBaseObject*)p_source.getNative());
            mootools.C3DSceneNode.SetObject(p_node.getNative(), (mootools.C3DBaseObject*)p_geom, true);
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
            mootools.C3DScene.SetScaleFactor(this.m_native, p_scale);
        }

        /**
         * <summary>
         * Collapses the objects of the whole scene by a custom data filter: every object whose
         * custom data under p_mask equals p_values[i] moves under one new child node of the root,
         * named p_names[i]. A value of -1 takes every object.
         * </summary>
         * <param name="p_mask">Custom data channel compared with the values.</param>
         * <param name="p_values">The values to group by, in order; the first match wins.</param>
         * <param name="p_names">The node name of each value, same order as p_values.</param>
         */
        public unsafe void CollapseSceneByFilter(uint p_mask, int[] p_values, string[] p_names)
        {
            IntPtr[] names = C3DScene.allocNames(p_values.Length, p_names);
            try
            {
                fixed (int* values = p_values)
                fixed (IntPtr* nativeNames = names)
                {
                    mootools.C3DScene.CollapseSceneByFilter(this.m_native, p_mask, values, (char**)nativeNames, p_values.Length);
                }
            }
            finally
            {
                C3DScene.freeNames(names);
            }
        }

        /**
         * <summary>
         * Same as CollapseSceneByFilter, for the objects of p_node and its descendants only; the
         * new nodes are children of p_node.
         * </summary>
         */
        public unsafe void CollapseNodeByFilter(C3DSceneNode p_node, uint p_mask, int[] p_values, string[] p_names)
        {
            // p_node must not be null, because its native pointer is read before the call.
            IntPtr[] names = C3DScene.allocNames(p_values.Length, p_names);
            try
            {
                fixed (int* values = p_values)
                fixed (IntPtr* nativeNames = names)
                {
                    mootools.C3DScene.CollapseNodeByFilter(this.m_native, p_node.getNative(), p_mask, values, (char**)nativeNames, p_values.Length);
                }
            }
            finally
            {
                C3DScene.freeNames(names);
            }
        }

        /**
         * <summary>
         * Collapses the objects of the scene by material: one new child node of the root per
         * material, named after it, holding the objects whose first material is that one.
         * </summary>
         */
        public unsafe void CollapseByMaterial()
        {
            mootools.C3DScene.CollapseByMaterial(this.m_native);
        }

        /**
         * <summary>
         * Clears the hidden flag of every node of the scene.
         * </summary>
         */
        public unsafe void ShowHiddenNodes()
        {
            mootools.C3DScene.ShowHiddenNodes(this.m_native);
        }

        /**
         * <summary>
         * Frees the scene and everything in it, whatever the ownership flag says. Wrappers of its
         * nodes, objects and materials must not be used afterwards.
         * </summary>
         */
        public unsafe void Delete()
        {
            // Same two calls as dispose. The pointer and the flag are cleared, so a later Delete
            // or Dispose frees nothing twice.
            if (this.m_native != null)
            {
                mootools.C3DScene.Destroy(this.m_native);
                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_native = null;
            }
            this.m_ownsNativeObject = false;
        }

        /// <summary>
        /// One unmanaged null-terminated copy per value; a missing or null name gives an empty
        /// one. freeNames releases them.
        /// </summary>
        private static IntPtr[] allocNames(int p_count, string[] p_names)
        {
            IntPtr[] result = new IntPtr[p_count];
            for (int i = 0; i < p_count; i++)
            {
                string name = (p_names != null && i < p_names.Length) ? p_names[i] : null;
                result[i] = Marshal.StringToHGlobalUni(name ?? string.Empty);
            }
            return result;
        }

        private static void freeNames(IntPtr[] p_names)
        {
            foreach (IntPtr name in p_names)
            {
                Marshal.FreeHGlobal(name);
            }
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
                mootools.CSceneImportOptions.Destroy(this.m_native);

                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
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
         * Creates new export options; the wrapper owns them and Dispose frees them.
         * </summary>
         * <param name="p_flags">Export flags, passed to the native options as they are.</param>
         */
        public unsafe CSceneExportOptions(SceneExportFlags p_flags)
        {
            this.m_ownsNativeObject = true;
            this.m_native = mootools.CSceneExportOptions.Create((int)p_flags);
        }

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
                mootools.CSceneExportOptions.Destroy(this.m_native);
                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
            }
        }

        /// <summary>
        /// Writes into the export options' custom-data object. true is stored as 1 and false as 0.
        /// </summary>
        public unsafe void SetBoolCustomData(uint p_id, bool p_value)
        {
            mootools.CCustomData.SetIntCustomData(mootools.CSceneExportOptions.GetCustomData(this.m_native), p_id, p_value == true ? 1 : 0);
        }

        public unsafe void SetEmbeddedCustomData(bool p_value)
        {
            // Uses the same store as SetBoolCustomData, with the fixed key 0x454D4244.
            mootools.CCustomData.SetIntCustomData(mootools.CSceneExportOptions.GetCustomData(this.m_native), 0x454D4244, p_value == true ? 1 : 0);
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
            mootools.C3DIo.RegisterFiles();
        }

        /// <summary>
        /// Reverses fileRegisterFiles. Calls should be paired with it.
        /// </summary>
        public static void fileUnregisterFiles()
        {
            mootools.C3DIo.UnregisterFiles();
        }

        /**
         * <summary>
         * Creates an IO builder for a file; the wrapper owns it and Dispose frees it.
         * </summary>
         * <param name="p_path">Path of the file to save to.</param>
         * <param name="p_flags">Parser flags, passed to the native object as they are.</param>
         */
        public unsafe C3DIo(string p_path, FileParserFlags p_flags)
        {
            this.m_ownsNativeObject = true;
            fixed (char* path = p_path)
            {
                this.m_native = mootools.C3DIo.Create(path, (int)p_flags);
            }
        }

        /**
         * <summary>
         * Saves a scene to the file given to the constructor.
         * </summary>
         * <param name="p_scene">The scene to save; must not be null.</param>
         * <param name="p_options">Export options; null for the defaults.</param>
         * <returns>
         * true if the file was written; false otherwise, for instance when the file formats are
         * not registered (see fileRegisterFiles).
         * </returns>
         */
        public unsafe bool Save(C3DScene p_scene, CSceneExportOptions p_options)
        {
            return mootools.C3DIo.Save(this.m_native, p_scene.getNative(), p_options == null ? null : p_options.getNative());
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
                mootools.C3DIo.Destroy(this.m_native);

                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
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

        /// <summary>
        /// Registers the SDK's file formats, which saving needs. Process-wide: call it once before
        /// exporting and pair it with Shutdown.
        /// </summary>
        public static void Initialize()
        {
            C3DIo.fileRegisterFiles();
        }

        /// <summary>
        /// Unregisters the file formats; C3DIo.Save fails until Initialize is called again.
        /// </summary>
        public static void Shutdown()
        {
            C3DIo.fileUnregisterFiles();
        }
    }

}
