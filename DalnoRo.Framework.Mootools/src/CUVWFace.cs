using System.Runtime.ExceptionServices;

namespace DalnoRo.Framework.Mootools
{
	public partial class CUVWFace : CFace
	{
		#region CCUVWFace

		/// <summary>
		/// Nothing of its own to release; the base CFace does the work.
		/// </summary>
		unsafe private void CleanUp()
		{
		}

		/// <summary>
		/// Creates a new empty native face owned by this wrapper, ready to be filled by
		/// CUVWFaceList.GetFace; Dispose frees it.
		/// </summary>
		public unsafe CUVWFace()
			: this(mootools.CUVWFace.Create(), true)
		{
		}

		internal unsafe CUVWFace(mootools.CUVWFace* p_face, bool p_ownsNativeObject)
			: base((mootools.CFace*) p_face, p_ownsNativeObject)
		{
		}

		internal unsafe mootools.CUVWFace* getNativeCUVWFace()
		{
			return (mootools.CUVWFace*) m_native;
		} 

		#endregion

		#region CFace 成员

		/// <summary>
		/// The finally keeps the base release running even if CleanUp throws.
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
