/*
 * Holds a native UVW point pointer with an ownership flag and exposes only getNative, to this
 * assembly. CUVWPointList's element getters wrap points with ownership false, so disposing those
 * wrappers frees nothing.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class CUVWPoint : IDisposable
	{
		#region CUVWPoint

		private bool m_ownsNativeObject = false;
		private unsafe mootools.CUVWPoint* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CUVWPoint.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}

		internal unsafe CUVWPoint(mootools.CUVWPoint* p_point, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_point;
		}
		internal unsafe mootools.CUVWPoint* getNative()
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
