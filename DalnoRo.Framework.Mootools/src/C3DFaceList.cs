using System;

namespace DalnoRo.Framework.Mootools
{
	/// <summary>
	/// Wraps a native face list and frees it on Dispose only when it owns it.
	/// </summary>
	public class C3DFaceList : IDisposable
	{
		#region CC3DFaceList

		private bool m_ownsNativeObject = false;
		private unsafe mootools.C3DFaceList* m_native;

		private unsafe void CleanUp()
		{
			// Borrowed lists, such as those handed out by channels, are left alone so the native
			// owner can free them.
			if (m_ownsNativeObject)
			{
				mootools.C3DFaceList.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe int GetSize()
		{
			return mootools.CFaceList.GetSize((mootools.CFaceList*)m_native);
		}
		/// <summary>
		/// Fills p_face from the face at p_index; the index is reinterpreted as unsigned, so -1
		/// becomes 4294967295.
		/// </summary>
		public unsafe bool GetFace(int p_index, C3DFace p_face)
		{
			return mootools.CFaceList.GetFace((mootools.CFaceList*)m_native, (UInt32)p_index, (mootools.CFace*)p_face.getNative());
		}
		public unsafe void SetSize(int p_size)
		{
			// The extra arguments 4, mode 0 and -1 are passed unchanged to the native resize.
			mootools.CFaceList.SetSize((mootools.CFaceList*)m_native, p_size, 4, mootools.CFaceList.SetSizeMode.kKeepFaces, -1);
		}

		/// <summary>
		/// Sets the material id of face p_face; a face outside the list is ignored by the native
		/// call. Faces added by SetSize start with -1, no material.
		/// </summary>
		public unsafe void SetMaterialID(int p_face, int p_id)
		{
			mootools.CFaceList.SetMaterialID((mootools.CFaceList*)m_native, (UInt32)p_face, (UInt32)p_id);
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

		internal unsafe C3DFaceList(mootools.C3DFaceList* p_list, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_list;
		}
		internal unsafe mootools.C3DFaceList* getNative()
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
