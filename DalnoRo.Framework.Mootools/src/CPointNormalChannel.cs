/*
 * Wraps a native point-normal channel and exposes its normal vectors and normal faces as
 * non-owning list wrappers. Disposing runs this class's CleanUp first, which destroys and frees an
 * owned channel and clears the flag. The base Dispose runs after it, and its own CleanUp then has
 * nothing left to do.
 */
using System;
using System.Runtime.ExceptionServices;

namespace DalnoRo.Framework.Mootools
{
	public class CPointNormalChannel : CChannel
	{
		#region CCPointNormalChannel

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CChannel.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe C3DVectorList GetNormalVectorList()
		{
			return new C3DVectorList(mootools.CPointNormalChannel.GetNormalVectorList((mootools.CPointNormalChannel*)m_native), false);
		}
		public unsafe CNormalFaceList GetNormalFaceList()
		{
			return new CNormalFaceList(mootools.CPointNormalChannel.GetNormalFaceList((mootools.CPointNormalChannel*)m_native), false);
		}

		internal unsafe CPointNormalChannel(mootools.CPointNormalChannel* p_channel, bool p_ownsNativeObject)
			: base((mootools.CChannel*) p_channel, p_ownsNativeObject)
		{
		}

		internal unsafe mootools.CPointNormalChannel* getNative()
		{
			return (mootools.CPointNormalChannel*) m_native;
		} 

		#endregion

		#region IDisposable 成员
		
		/// <summary>
		/// The attribute lets the finally block run even on a corrupted-state exception from native
		/// cleanup, so base disposal still happens.
		/// </summary>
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
