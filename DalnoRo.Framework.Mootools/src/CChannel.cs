/*
 * Base wrapper for native channels; the point-normal, specified-normal and UVW subclasses cast
 * m_native to their own native type. Its CleanUp runs only while m_ownsNativeObject is set and
 * then clears it, so a subclass's own cleanup can run first without a double free.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class CChannel : IDisposable {
		#region CCChannel

		protected bool m_ownsNativeObject = false;
		protected unsafe mootools.CChannel* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CChannel.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}

		internal unsafe CChannel(mootools.CChannel* p_channel, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_channel;
		}
		internal unsafe mootools.CChannel* getNativeChannel()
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
