using System;

namespace DalnoRo.Framework.Mootools
{
	/// <summary>
	/// Unlike the other wrappers this one has no ownership flag, so CleanUp always destroys and
	/// frees the native face, once: the pointer is cleared after.
	/// </summary>
	public class C3DFace : IDisposable
	{
		#region CC3DFace

		private unsafe mootools.C3DFace* m_native;

		private unsafe void CleanUp()
		{
			if (m_native == null)
				return;
			mootools.C3DFace.Destroy(m_native);
			// Destruction runs before the memory is freed; swapping the two calls would destroy
			// freed memory.
			Module1.AFR_Memory_free((void*)m_native);
			m_native = null;
		}
		public unsafe int GetMaterialID()
		{
			return (int)mootools.C3DFace.GetMaterialID(m_native);
		}

		/// <summary>
		/// Creates a new empty native face for C3DFaceList.GetFace to fill. The wrapper always owns
		/// it, which is why CleanUp frees it without checking a flag.
		/// </summary>
		public unsafe C3DFace()
		{
			m_native = mootools.C3DFace.Create();
		}

		internal unsafe mootools.C3DFace* getNative()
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
