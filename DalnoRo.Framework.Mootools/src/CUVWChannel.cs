/*
 * Wraps a native UVW channel and hands out its UVW point list and UVW face list as non-owning
 * wrappers, made new on each call. Dispose runs the local CleanUp inside try and CChannel's
 * disposal in finally, so the base step runs even if native destruction throws. Because CleanUp
 * has already cleared the flag, that base step does nothing.
 */
using System;
using System.Runtime.ExceptionServices;

namespace DalnoRo.Framework.Mootools
{
	public class CUVWChannel : CChannel
	{
		#region CCUVWChannel

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CChannel.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe CUVWPointList GetUVWPointList()
		{
			return new CUVWPointList(mootools.CUVWChannel.GetUVWPointList((mootools.CUVWChannel*)m_native), false);
		}
		public unsafe CUVWFaceList GetUVWFaceList()
		{
			return new CUVWFaceList(mootools.CUVWChannel.GetUVWFaceList((mootools.CUVWChannel*)m_native), false);
		}

		internal unsafe CUVWChannel(mootools.CUVWChannel* p_channel, bool p_ownsNativeObject)
			: base((mootools.CChannel*) p_channel, p_ownsNativeObject)
		{
		}
		internal unsafe mootools.CUVWChannel* getNative()
		{
			return (mootools.CUVWChannel*) m_native;
		} 

		#endregion

		#region IDisposable 成员

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				//清理托管资源

				try { CleanUp(); }
				finally
				{
					//通知基类销毁
					base.Dispose(true);
				}
			}
			else
			{
				//通知基类销毁
				base.Dispose(false);
			}
		}

		#endregion
	}
}
