using System.Runtime.InteropServices;
using System.Threading;

// Native memory, reference counts and the teardown that the rest of Module1 rests on.
internal unsafe partial class Module1
{
    internal static void* @new(uint size)
    {
        return (void*)Marshal.AllocHGlobal((int)(size == 0u ? 1u : size));
    }

    internal static void delete(void* pointer)
    {
        if (pointer != null)
        {
            Marshal.FreeHGlobal((nint)pointer);
        }
    }

    internal static void IncrementReferenceCount(int* count)
    {
        Interlocked.Increment(ref *count);
    }

    /// <summary>
    /// Drops one reference of a counted object (vtable at +0, count at +4). At zero the deleting
    /// destructor in slot 0 of the vtable runs with flag 1.
    /// </summary>
    internal static void ReleaseReference(int objectPointer)
    {
        if (objectPointer != 0 && Interlocked.Decrement(ref *(int*)(objectPointer + 4)) == 0)
        {
            ((delegate*<void*, uint, void*>)(**(int**)objectPointer))((void*)objectPointer, 1u);
        }
    }

    internal static void ReleaseReference(NEd.rc* objectPointer)
    {
        ReleaseReference((int)objectPointer);
    }

    internal static void ReleaseReference(NEd.rcString* objectPointer)
    {
        ReleaseReference((int)objectPointer);
    }

    /// <summary>Takes a reference on a locale implementation (its count at +4).</summary>
    internal static void LocaleImpl_AddReference(int implementation)
    {
        Interlocked.Increment(ref *(int*)(implementation + 4));
    }

    /// <summary>Orphans a container's iterators: a container without iterator tracking has none.</summary>
    internal static void ContainerBase_OrphanAll(std._Container_base0* container)
    {
    }

    /// <summary>Tears down a std exception: its message at +4 is freed when the flag at +8 says it is owned.</summary>
    internal static void StdException_Destruct(std.exception* exception)
    {
        if (*((byte*)exception + 8) != 0)
        {
            delete(*(void**)((byte*)exception + 4));
        }
        *(int*)((byte*)exception + 4) = 0;
        *((byte*)exception + 8) = 0;
    }

    /// <summary>Iterator assignment: the iterator adopts the container proxy of the other one.</summary>
    internal static void cdr(std._Iterator_base12* a, std._Iterator_base12* right)
    {
        *(int*)a = *(int*)right;
    }

    /// <summary>Copies an exception pointer (object at +0, counted holder at +4) and takes a reference.</summary>
    internal static void __ExceptionPtrCopy(void* destination, void* source)
    {
        *(int*)destination = *(int*)source;
        *(int*)((byte*)destination + 4) = *(int*)((byte*)source + 4);
        if (*(int*)((byte*)source + 4) != 0)
        {
            IncrementReferenceCount((int*)(*(int*)((byte*)source + 4) + 4));
        }
    }

    /// <summary>Raises the Windows error of the last failed call as an exception.</summary>
    internal static void ThrowLastWindowsError()
    {
        throw new System.ComponentModel.Win32Exception((int)kernel32LastError);
    }

    /// <summary>Tears down an exception that carries a counted message: the rcString held at +4.</summary>
    internal static void ExceptionWithRCString_Destruct(NEd.xExceptionWithRCString* exception)
    {
        int message = *(int*)((byte*)exception + 4);
        *(int*)((byte*)exception + 4) = 0;
        ReleaseReference(message);
    }
}
