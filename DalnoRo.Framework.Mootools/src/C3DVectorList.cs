/*
 * Wraps a native vector list for reading: size, first, next and indexed element. Each element
 * comes back as a C3DVector with ownership false, so its Dispose leaves the native vector alone.
 * GetSize reads the list through the native CElementArray view.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class C3DVectorList : IDisposable
	{
		#region CC3DVectorList

		private bool m_ownsNativeObject = false;
		private unsafe mootools.C3DVectorList* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.C3DVectorList.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe int GetSize()
		{
			return mootools.CElementArray.GetSize((mootools.CElementArray*)m_native);
		}
		public unsafe C3DVector GetFirst()
		{
			mootools.C3DVector* vector;
			vector = mootools.C3DVectorList.GetFirst(m_native);
			if (vector == null)
			{
				return null;
			}
			return new C3DVector(vector, false);
		}
		/// <summary>
		/// Pass a vector obtained from this list; the walk ends when the native next pointer is
		/// null, which is returned as null. A null point throws NullReferenceException at
		/// getNative.
		/// </summary>
		public unsafe C3DVector GetNext(C3DVector point)
		{
			mootools.C3DVector* vector;
			vector = mootools.C3DVectorList.GetNext(m_native, point.getNative());
			if (vector == null)
			{
				return null;
			}
			return new C3DVector(vector, false);
		}
		/// <summary>
		/// A null native result becomes null.
		/// </summary>
		public unsafe C3DVector ElementAt(int p_index)
		{
			mootools.C3DVector* vector;
			vector = mootools.C3DVectorList.GetElementAt(m_native, p_index);
			if (vector == null)
			{
				return null;
			}
			return new C3DVector(vector, false);
		}

		internal unsafe C3DVectorList(mootools.C3DVectorList* p_list, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_list;
		}
		internal unsafe mootools.C3DVectorList* getNative()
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
