// Stand-in for the native 3D SDK: not the SDK itself. A pointer to a native struct of this
// assembly is a handle to a managed object of the stand-in; this file keeps those handles.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mootools
{
	/// <summary>
	/// One GCHandle per managed object, so the same object always gives the same pointer (the
	/// wrapper compares pointers). A pointer stays valid until the free call
	/// (Module1.AFR_Memory_free) or the destruction of the scene that holds the object.
	/// </summary>
	internal static unsafe class Handles
	{
		private sealed class ByReference : IEqualityComparer<object>
		{
			public new bool Equals(object p_a, object p_b)
			{
				return ReferenceEquals(p_a, p_b);
			}

			public int GetHashCode(object p_object)
			{
				return RuntimeHelpers.GetHashCode(p_object);
			}
		}

		private static readonly object s_lock = new object();
		private static readonly Dictionary<object, IntPtr> s_byObject = new Dictionary<object, IntPtr>(new ByReference());
		private static readonly Dictionary<IntPtr, object> s_byPointer = new Dictionary<IntPtr, object>();

		/// <summary>
		/// Pointer of p_object, made on first use; null gives a null pointer.
		/// </summary>
		public static void* ToPointer(object p_object)
		{
			if (p_object == null)
			{
				return null;
			}
			lock (s_lock)
			{
				IntPtr pointer;
				if (!s_byObject.TryGetValue(p_object, out pointer))
				{
					pointer = GCHandle.ToIntPtr(GCHandle.Alloc(p_object));
					s_byObject.Add(p_object, pointer);
					s_byPointer.Add(pointer, p_object);
				}
				return (void*)pointer;
			}
		}

		/// <summary>
		/// Object behind a pointer. A null, freed or foreign pointer, or one of another native type,
		/// throws (where the real SDK would read bad memory).
		/// </summary>
		public static T From<T>(void* p_pointer) where T : class
		{
			if (p_pointer == null)
			{
				throw new NullReferenceException("Null native pointer passed to the native SDK stand-in.");
			}
			object target;
			lock (s_lock)
			{
				if (!s_byPointer.TryGetValue((IntPtr)p_pointer, out target))
				{
					throw new InvalidOperationException("Native pointer already freed or unknown to the native SDK stand-in.");
				}
			}
			T result = target as T;
			if (result == null)
			{
				throw new InvalidCastException("Native pointer of type " + target.GetType().Name + " used as " + typeof(T).Name + ".");
			}
			return result;
		}

		/// <summary>
		/// Same as From, but a null pointer gives null.
		/// </summary>
		public static T FromOrNull<T>(void* p_pointer) where T : class
		{
			return p_pointer == null ? null : From<T>(p_pointer);
		}

		/// <summary>
		/// Releases the handle of a pointer. Unknown or already freed pointers are ignored.
		/// </summary>
		public static void Free(void* p_pointer)
		{
			if (p_pointer == null)
			{
				return;
			}
			lock (s_lock)
			{
				object target;
				if (s_byPointer.TryGetValue((IntPtr)p_pointer, out target))
				{
					s_byPointer.Remove((IntPtr)p_pointer);
					s_byObject.Remove(target);
					GCHandle.FromIntPtr((IntPtr)p_pointer).Free();
				}
			}
		}

		/// <summary>
		/// Releases the handles of p_data's parts, recursively (not the handle of p_data itself).
		/// </summary>
		public static void FreeParts(NativeData p_data)
		{
			HashSet<object> visited = new HashSet<object>(new ByReference());
			Stack<NativeData> pending = new Stack<NativeData>();
			pending.Push(p_data);
			visited.Add(p_data);
			while (pending.Count > 0)
			{
				foreach (NativeData part in pending.Pop().Parts())
				{
					if (part != null && visited.Add(part))
					{
						pending.Push(part);
						lock (s_lock)
						{
							IntPtr pointer;
							if (s_byObject.TryGetValue(part, out pointer))
							{
								Free((void*)pointer);
							}
						}
					}
				}
			}
		}
	}
}
