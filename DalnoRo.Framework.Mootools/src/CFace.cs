/*
 * Wraps a native face for flag queries and is the base of the normal and UVW face wrappers, which
 * reach m_native through its protected field. Dispose destroys and frees an owned face once,
 * because it clears the flag afterwards.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class CFace : IDisposable
	{
		#region CC3DFace

		protected bool m_ownsNativeObject = false;
		protected unsafe mootools.CFace* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CFace.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe bool IsFlagSet(int p_flag)
		{
			// Casts p_flag to the native face-property enum; IsOneFlagSet passes the int
			// unchanged.
			return mootools.CFace.IsFlagSet(m_native, (mootools._FACE_PROPERTIES)p_flag);
		}
		public unsafe bool IsOneFlagSet(int p_flag)
		{
			return mootools.CFace.IsOneFlagSet(m_native, p_flag);
		}

		internal unsafe CFace(mootools.CFace* p_face, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_face;
		}
		internal unsafe mootools.CFace* getNative()
		{
			return m_native;
		} 

		#endregion

		#region IDisposable 成员

		protected virtual void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				//清理托管资源

				CleanUp();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

	}
}
