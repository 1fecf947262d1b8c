/*
 * Wraps a native 3D object pointer and forwards kind, id, instancing, geometry, copy and
 * custom-data calls to the native C3DBaseObject functions. Instances come only from the internal
 * constructor, which takes an existing pointer and an ownership flag. Dispose(true) hands cleanup
 * to Finalizer.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public partial class C3DBaseObject : IDisposable
	{
		/// <summary>
		/// Kinds other than OBJECT_ALL (-1, every bit set) and OBJECT_UNKNOWN are single bits: 1,
		/// 2, 4 and 8.
		/// </summary>
		public enum OBJECT_KINDOF
		{
			OBJECT_ALL = -1,
			OBJECT_UNKNOWN = 0,
			OBJECT_MESH = 1,
			OBJECT_CURVE = 2,
			OBJECT_PATCH = 4,
			OBJECT_GROUP = 8
		};

		#region CC3DBaseObject

		protected bool m_ownsNativeObject;
		protected unsafe mootools.C3DBaseObject* m_native;

		public unsafe C3DBaseObject.OBJECT_KINDOF GetKindOf()
		{
			return (C3DBaseObject.OBJECT_KINDOF)mootools.C3DBaseObject.GetKindOf(m_native);
		}
		public unsafe uint GetObjectID()
		{
			return mootools.C3DBaseObject.GetObjectID(m_native);
		}
		public unsafe bool IsInstanciated()
		{
			return mootools.C3DBaseObject.IsInstanciated(m_native);
		}
		public unsafe bool IsGeomObject()
		{
			return mootools.C3DBaseObject.IsGeomObject(m_native);
		}
		/// <summary>
		/// A null native result gives null; otherwise the copy is wrapped with the ownership flag
		/// false. p_objectCreator must not be null, since its getNative is called.
		/// </summary>
		public unsafe C3DBaseObject Copy(int p_copyflags, C3DPolygonCruncherObjectCreator p_objectCreator)
		{
			mootools.C3DBaseObject* objPtr;
			objPtr = mootools.C3DBaseObject.Copy(m_native, p_copyflags, (mootools.C3DObjectCreator*)p_objectCreator.getNative());
			if (objPtr != null)
			{
				return new C3DBaseObject(objPtr, false);
			}
			return null;
		}
		public unsafe bool NativePtrEquals(C3DBaseObject p_object)
		{
			// Compares the pointers, so two wrappers of one native object are equal even though
			// the C# references differ.
			return (m_native == p_object.m_native);
		}
		public unsafe void SetIntCustomData(uint p_channelId, int p_data)
		{
			mootools.CCustomData.SetIntCustomData(mootools.C3DBaseObject.GetCustomData(m_native), p_channelId, p_data);
		}

		internal unsafe C3DBaseObject(mootools.C3DBaseObject* p_object, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_object;
		}
		internal unsafe mootools.C3DBaseObject* getNative()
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

				Finalizer();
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
