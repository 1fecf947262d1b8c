/*
 * Wraps a native UVW point list. Size and writes go through the native CElementArray view, while
 * first, next and indexed reads go through CUVWPointList and return CUVWPoint wrappers that don't
 * own their points. To fill the list, call SetSize first, then SetElementAt for each index.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class CUVWPointList : IDisposable
	{
		#region CCUVWPointList

		private bool m_ownsNativeObject = false;
		private unsafe mootools.CUVWPointList* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CUVWPointList.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe int GetSize()
		{
			return mootools.CElementArray.GetSize((mootools.CElementArray*)m_native);
		}
		public unsafe CUVWPoint GetFirst()
		{
			mootools.CUVWPoint* uvwpoint;
			uvwpoint = mootools.CUVWPointList.GetFirst(m_native);
			if (uvwpoint == null)
			{
				return null;
			}
			return new CUVWPoint(uvwpoint, false);
		}
		/// <summary>
		/// To walk the list, call GetFirst, then GetNext on each result until it gives null. point
		/// must be non-null and from this list, since its native pointer is where the native lookup
		/// starts.
		/// </summary>
		public unsafe CUVWPoint GetNext(CUVWPoint point)
		{
			mootools.CUVWPoint* uvwpoint;
			uvwpoint = mootools.CUVWPointList.GetNext(m_native, point.getNative());
			if (uvwpoint == null)
			{
				return null;
			}
			return new CUVWPoint(uvwpoint, false);
		}
		/// <summary>
		/// A null native result becomes null. Each call wraps the point anew, so two calls for one
		/// index give different objects.
		/// </summary>
		public unsafe CUVWPoint ElementAt(int p_index)
		{
			mootools.CUVWPoint* uvwpoint;
			uvwpoint = mootools.CUVWPointList.GetElementAt(m_native, p_index);
			if (uvwpoint == null)
			{
				return null;
			}
			return new CUVWPoint(uvwpoint, false);
		}

		/// <summary>
		/// Resizes the native list to p_size UVW points; the first ones keep their values and new ones
		/// start at zero.
		/// </summary>
		public unsafe void SetSize(int p_size)
		{
			mootools.CElementArray.SetSize((mootools.CElementArray*)m_native, p_size);
		}
		/// <summary>
		/// Sets the UVW point at p_index; an index outside the list is ignored by the native call.
		/// </summary>
		public unsafe void SetElementAt(int p_index, float p_x, float p_y, float p_z)
		{
			mootools.CElementArray.SetElementAt((mootools.CElementArray*)m_native, p_index, p_x, p_y, p_z);
		}

		internal unsafe CUVWPointList(mootools.CUVWPointList* p_list, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_list;
		}
		internal unsafe mootools.CUVWPointList* getNative()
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
