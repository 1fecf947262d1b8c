// Stand-in for the native 3D SDK: not the SDK itself. Module1 holds the flat native functions the
// wrapper calls outside any native type: the free call AFR_Memory_free, the creator's destroy and
// the copy and destroy of the wrapper's value type cj. The other natives are static methods of
// their type (Types.cs). Destroy functions drop the data of an object; AFR_Memory_free then
// releases its pointer.
using System;
using mootools;

public static unsafe class Module1
{
	#region Memory

	/// <summary>Frees a pointer (releases its handle). Unknown pointers are ignored.</summary>
	public static void AFR_Memory_free(void* p_pointer)
	{
		Handles.Free(p_pointer);
	}

	/// <summary>Size of the wrapper's 56-byte value type that ate/atd copy and destroy.</summary>
	private const int kCjSize = 56;

	/// <summary>Copy-constructs the 56-byte value at p_target from p_source.</summary>
	public static void ate(void* p_target, void* p_source)
	{
		Buffer.MemoryCopy(p_source, p_target, kCjSize, kCjSize);
	}

	/// <summary>Destroys the 56-byte value (clears it).</summary>
	public static void atd(void* p_object)
	{
		byte* bytes = (byte*)p_object;
		for (int i = 0; i < kCjSize; i++)
		{
			bytes[i] = 0;
		}
	}

	public static void M_3DPolygonCruncherObjectCreator_del(C3DPolygonCruncherObjectCreator* p_creator)
	{
	}

	#endregion
}
