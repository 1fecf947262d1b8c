/*
 * Wraps a native 3D point and answers flag queries by viewing it as a native CPt. When the
 * ownership flag is set, Dispose destroys and frees the point and clears the flag, so a second
 * Dispose frees nothing. The class has no finalizer, so only Dispose releases an owned point.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class C3DPoint : IDisposable
	{
		#region CC3DPoint

		private bool m_ownsNativeObject = false;
		private unsafe mootools.C3DPoint* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.C3DPoint.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe bool IsFlagSet(int p_flag)
		{
			// Casts p_flag to the native point-property enum; IsOneFlagSet passes the int
			// unchanged.
			return mootools.CPt.IsFlagSet((mootools.CPt*)m_native, (mootools._POINT_PROPERTIES)p_flag);
		}
		public unsafe bool IsOneFlagSet(int p_flag)
		{
			return mootools.CPt.IsOneFlagSet((mootools.CPt*)m_native, p_flag);
		}

		internal unsafe C3DPoint(mootools.C3DPoint* p_point, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_point;
		}
		internal unsafe mootools.C3DPoint* getNative()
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
