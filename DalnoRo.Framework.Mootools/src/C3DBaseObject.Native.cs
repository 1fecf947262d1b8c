namespace DalnoRo.Framework.Mootools
{
	public partial class C3DBaseObject
	{
		#region Releasing the native object

		/// <summary>
		/// Called by Dispose(true). Only an owning wrapper releases anything: the native object is
		/// destroyed first and its memory freed after, as in the other wrappers' CleanUp. Clearing
		/// the flag makes a second Dispose skip both calls, so nothing is freed twice.
		/// </summary>
		private unsafe void Finalizer()
		{
			if (m_ownsNativeObject)
			{
				mootools.C3DBaseObject.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}

		#endregion
	}
}
