/*
 * Wraps the specified-normal channel that CDependentChannels.GetSpecNormalChannel returns, giving
 * its vector list and normal-face list as wrappers that don't own them. Owned channels are
 * destroyed through the generic native CChannel call, and clearing the flag there keeps CChannel's
 * cleanup from freeing them again.
 */
using System;
using System.Runtime.ExceptionServices;

namespace DalnoRo.Framework.Mootools
{
	public class CSpecNormalChannel : CChannel
	{
		#region CCSpecNormalChannel

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CChannel.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		/// <summary>
		/// Each call makes a new non-owning wrapper, so disposing it leaves the channel's list
		/// intact.
		/// </summary>
		public unsafe C3DVectorList GetNormalVectorList()
		{
			return new C3DVectorList(mootools.CSpecNormalChannel.GetNormalVectorList((mootools.CSpecNormalChannel*)m_native), false);
		}
		public unsafe CNormalFaceList GetNormalFaceList()
		{
			return new CNormalFaceList(mootools.CSpecNormalChannel.GetNormalFaceList((mootools.CSpecNormalChannel*)m_native), false);
		}

		internal unsafe CSpecNormalChannel(mootools.CSpecNormalChannel* p_channel, bool p_ownsNativeObject)
			: base((mootools.CChannel*) p_channel, p_ownsNativeObject)
		{
		}

		internal unsafe mootools.CSpecNormalChannel* getNative()
		{
			return (mootools.CSpecNormalChannel*) m_native;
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
