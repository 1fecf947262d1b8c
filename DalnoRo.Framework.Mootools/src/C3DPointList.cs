/*
 * Wraps a native point list and hands out its elements as C3DPoint wrappers built with ownership
 * false, so disposing an element never frees it. Size and element writes go through the native
 * CElementArray view, and element reads go through C3DPointList. To walk the list, call GetFirst,
 * then GetNext on each returned point until it gives null.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class C3DPointList : IDisposable
	{
		#region CC3DPointList

		private bool m_ownsNativeObject = false;
		private unsafe mootools.C3DPointList* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.C3DPointList.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe int GetSize()
		{
			return mootools.CElementArray.GetSize((mootools.CElementArray*)m_native);
		}
		/// <summary>
		/// Every call builds a fresh wrapper around the same native first point, so compare
		/// elements by getNative rather than by reference.
		/// </summary>
		public unsafe C3DPoint GetFirst()
		{
			mootools.C3DPoint* pm;
			pm = mootools.C3DPointList.GetFirst(m_native);
			if (pm == null)
			{
				return null;
			}
			return new C3DPoint(pm, false);
		}
		/// <summary>
		/// point must be non-null and come from this list; a null native next pointer, at the end
		/// of the list, is returned as null.
		/// </summary>
		public unsafe C3DPoint GetNext(C3DPoint point)
		{
			mootools.C3DPoint* pm;
			pm = mootools.C3DPointList.GetNext(m_native, point.getNative());
			if (pm == null)
			{
				return null;
			}
			return new C3DPoint(pm, false);
		}
		/// <summary>
		/// A null native pointer for p_index becomes null here, not an exception from this wrapper.
		/// </summary>
		public unsafe C3DPoint ElementAt(int p_index)
		{
			mootools.C3DPoint* pm;
			pm = mootools.C3DPointList.GetElementAt(m_native, p_index);
			if (pm == null)
			{
				return null;
			}
			return new C3DPoint(pm, false);
		}

		/// <summary>
		/// Resizes the native list to p_size points; the first ones keep their values and new ones
		/// start at zero.
		/// </summary>
		public unsafe void SetSize(int p_size)
		{
			mootools.CElementArray.SetSize((mootools.CElementArray*)m_native, p_size);
		}
		/// <summary>
		/// Sets the point at p_index; an index outside the list is ignored by the native call.
		/// </summary>
		public unsafe void SetElementAt(int p_index, float p_x, float p_y, float p_z)
		{
			mootools.CElementArray.SetElementAt((mootools.CElementArray*)m_native, p_index, p_x, p_y, p_z);
		}

		internal unsafe C3DPointList(mootools.C3DPointList* p_list, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_list;
		}
		internal unsafe mootools.C3DPointList* getNative()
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
