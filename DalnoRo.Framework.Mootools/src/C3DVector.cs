using System;

namespace DalnoRo.Framework.Mootools
{
	/// <summary>
	/// Wraps a native vector and reuses the point flag calls by casting to the point type.
	/// </summary>
	public class C3DVector : IDisposable
	{
		#region CC3DVector

		private bool m_ownsNativeObject = false;
		private unsafe mootools.C3DVector* m_native;

		internal unsafe C3DVector(mootools.C3DVector* p_vector, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_vector;
		}

		/// <summary>
		/// Creates a new zero native vector owned by this wrapper, for instance for a matrix to
		/// write its translation or scale into; Dispose frees it.
		/// </summary>
		public unsafe C3DVector()
			: this(mootools.C3DVector.Create(), true)
		{
		}

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.C3DVector.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		/// <summary>
		/// The vector pointer is read as a point, so both native types must share the flag layout.
		/// </summary>
		public unsafe bool IsFlagSet(int p_flag)
		{
			return mootools.CPt.IsFlagSet((mootools.CPt*)m_native, (mootools._POINT_PROPERTIES)p_flag);
		}
		public unsafe bool IsOneFlagSet(int p_flag)
		{
			return mootools.CPt.IsOneFlagSet((mootools.CPt*)m_native, p_flag);
		}

		internal unsafe mootools.C3DVector* getNative()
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
