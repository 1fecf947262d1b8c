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
