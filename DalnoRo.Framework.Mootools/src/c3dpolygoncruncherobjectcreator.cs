/*
 * Wraps a pointer to a native polygon cruncher object creator in a disposable managed object. The
 * constructor records the pointer and whether this wrapper must release it. Dispose runs the
 * native delete routine and frees the memory, and getNative hands the raw pointer to other code in
 * the assembly.
 */
using System;
using System.Runtime.InteropServices;
using mootools;

namespace DalnoRo.Framework.Mootools
{
    public class C3DPolygonCruncherObjectCreator : IDisposable
    {
        /// <summary>
        /// When false, disposal leaves the native object alone; it is cleared after freeing, so
        /// repeated Dispose calls release nothing twice.
        /// </summary>
        Boolean m_ownsNativeObject;

        unsafe mootools.C3DPolygonCruncherObjectCreator* m_native;

        internal unsafe C3DPolygonCruncherObjectCreator(mootools.C3DPolygonCruncherObjectCreator* p_creator, [MarshalAs(UnmanagedType.U1)] Boolean p_ownsNativeObject)
        {
            this.m_ownsNativeObject = p_ownsNativeObject;
            this.m_native = p_creator;
        }

        private unsafe void deleteNativeResources()
        {
            if (this.m_ownsNativeObject == true)
            {
                // The delete routine runs while the memory is still allocated; freeing comes
                // second.
                Module1.M_3DPolygonCruncherObjectCreator_del(this.m_native);
                Module1.AFR_Memory_free((void*)this.m_native);
                this.m_ownsNativeObject = false;
            }
        }

        internal unsafe mootools.C3DPolygonCruncherObjectCreator* getNative()
        {
            return this.m_native;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // Native resources are released only when disposing is true.
            if (disposing)
            {
                this.deleteNativeResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
