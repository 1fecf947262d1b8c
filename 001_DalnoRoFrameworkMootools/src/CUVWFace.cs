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
