/*
 * Wraps a native normal-face list through the generic native CFaceList calls: getting the size,
 * reading a face into a caller's CNormalFace, and resizing. Ownership, cleanup and disposal work
 * as in the other list wrappers.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class CNormalFaceList : IDisposable {

		#region CCNormalFaceList
		
		private bool m_ownsNativeObject = false;
		private unsafe mootools.CNormalFaceList* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CNormalFaceList.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		public unsafe int GetSize()
		{
			return mootools.CFaceList.GetSize((mootools.CFaceList*)m_native);
		}
		/// <summary>
		/// p_face must be a constructed CNormalFace, whose native face is passed as the target. The
		/// index is reinterpreted as unsigned, so -1 becomes 4294967295.
		/// </summary>
		public unsafe bool GetFace(int p_index, CNormalFace p_face)
		{
			return mootools.CFaceList.GetFace((mootools.CFaceList*)m_native, (UInt32)p_index, p_face.getNative());
		}
		public unsafe void SetSize(int p_size)
		{
			mootools.CFaceList.SetSize((mootools.CFaceList*)m_native, p_size, 4, mootools.CFaceList.SetSizeMode.kKeepFaces, -1);
			// Every resize is followed by setting flag 2 on the list; C3DFaceList.SetSize does not
			// do this.
			mootools.CFaceList.SetFlag((mootools.CFaceList*)m_native, 2u, true);
		}

		internal unsafe CNormalFaceList(mootools.CNormalFaceList* p_list, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_list;
		}
		internal unsafe mootools.CNormalFaceList* getNative()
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
