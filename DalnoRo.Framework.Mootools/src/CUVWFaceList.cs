using System;

namespace DalnoRo.Framework.Mootools
{
	/// <summary>
	/// Wraps a native UVW face list and frees it only when owned.
	/// </summary>
	public class CUVWFaceList : IDisposable
	{
		#region CCUVWFaceList

		private bool m_ownsNativeObject = false;
		private unsafe mootools.CUVWFaceList* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CUVWFaceList.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe int GetSize()
		{
			return mootools.CFaceList.GetSize((mootools.CFaceList*)m_native);
		}
		/// <summary>
		/// The negative-index rule is the same as in the other face lists: it is cast to uint.
		/// </summary>
		public unsafe bool GetFace(int p_index, CUVWFace p_face)
		{
			return mootools.CFaceList.GetFace((mootools.CFaceList*)m_native, (uint)p_index, p_face.getNative());
		}
		public unsafe void SetSize(int p_size)
		{
			mootools.CFaceList.SetSize((mootools.CFaceList*)m_native, p_size, 4, mootools.CFaceList.SetSizeMode.kKeepFaces, -1);
			// Native flag 2 is set after every resize, in the same way as in the normal-face list.
			mootools.CFaceList.SetFlag((mootools.CFaceList*)m_native, 2u, true);
		}

		/// <summary>
		/// Gives face p_face a polygon of p_size points, the first p_size indices of p_points. The
		/// index is reinterpreted as unsigned like in GetFace; a face outside the list is ignored by
		/// the native call.
		/// </summary>
		public unsafe void SetPolySize(int p_face, int p_size, int[] p_points)
		{
			fixed (int* points = p_points)
			{
				mootools.CFaceList.SetPolySize((mootools.CFaceList*)m_native, (uint)p_face, p_size, points);
			}
		}

		internal unsafe CUVWFaceList(mootools.CUVWFaceList* p_list, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_list;
		}
		internal unsafe mootools.CUVWFaceList* getNative()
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
