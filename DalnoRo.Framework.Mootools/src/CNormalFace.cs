using System.Runtime.ExceptionServices;

namespace DalnoRo.Framework.Mootools
{
	public partial class CNormalFace : CFace {

		#region CCNormalFace
		
		/// <summary>
		/// Nothing of its own to release; the base CFace handles the native face.
		/// </summary>
		unsafe private void CleanUp()
		{
		}

		/// <summary>
		/// Creates a new empty native face owned by this wrapper, ready to be filled by
		/// CNormalFaceList.GetFace; Dispose frees it.
		/// </summary>
		public unsafe CNormalFace()
			: this(mootools.CNormalFace.Create(), true)
		{
		}

		internal unsafe CNormalFace(mootools.CNormalFace* p_face, bool p_ownsNativeObject)
			: base((mootools.CFace*) p_face, p_ownsNativeObject)
		{
		}

		internal unsafe mootools.CNormalFace* getNativeCNormalFace()
		{
			return (mootools.CNormalFace*) m_native;
		} 

		#endregion

        #region CFace 成员

        /// <summary>
        /// The finally makes sure the base release still runs even if CleanUp throws.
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
