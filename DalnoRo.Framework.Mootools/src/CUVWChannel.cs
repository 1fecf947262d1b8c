using System;
using System.Runtime.ExceptionServices;

namespace DalnoRo.Framework.Mootools
{
	/// <summary>
	/// Wraps a native UVW channel and hands out borrowed point and face lists.
	/// </summary>
	public class CUVWChannel : CChannel
	{
		#region CCUVWChannel

		/// <summary>
		/// Repeats the base release; with owned channels the base CleanUp also runs.
		/// </summary>
		private unsafe void CleanUp()
		{
			bool flag = true;
			if (m_ownsNativeObject == flag)
			{
				Module1.awv(m_native);
				Module1.ase((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		/// <summary>
		/// The list is borrowed and must not be used after the channel is gone.
		/// </summary>
		public unsafe CUVWPointList GetUVWPointList()
		{
			return new CUVWPointList(Module1.ayw((mootools.CUVWChannel*)m_native), false);
		}
		public unsafe CUVWFaceList GetUVWFaceList()
		{
			return new CUVWFaceList(Module1.ayv((mootools.CUVWChannel*)m_native), false);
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
