/*
 * Low-level helpers that work on raw object layouts through fixed byte offsets, so any layout
 * change has to be mirrored in the offsets used here. Counted handles keep their target pointer at
 * offset 0, and each target keeps its reference count at offset 4. InitReference raises the count.
 * Assign raises the new target's count before it releases the old one. Release passes the stored
 * pointer to ReleaseReference. The Win32 thread, event, wait and thread-local-storage calls are
 * wrapped so that wait results become booleans or indexes, and unexpected results are routed to
 * ThrowLastWindowsError. The remaining helpers cover a pointer array with a 16-slot inline buffer,
 * C runtime time conversions, hex and escaping utilities, and stream and exception teardown.
 */
using NEd;

internal partial class Module1
{
  #region references

  /// <summary>
  /// Writes null into the pointer slot without touching any count, so use it only on storage that
  /// does not yet hold a counted target.
  /// </summary>
  internal static unsafe NEd.ol* InitNull(NEd.ol* reference)
  {
    *(void**)reference = null;
    return reference;
  }

  internal static unsafe NEd.rcFileType* GetPointer(NEd.om* reference)
  {
    return *(NEd.rcFileType**)reference;
  }

  /// <summary>
  /// If the target is not null, its count at offset 4 is raised first, and then the pointer is
  /// stored at offset 0. The handle's previous contents are overwritten without a release, so this
  /// is for uninitialised storage; use Assign on a handle that is already live.
  /// </summary>
  internal static unsafe NEd.ok* InitReference(NEd.ok* reference, NEd.oo* objectPointer)
  {
    if (objectPointer != null)
    {
      IncrementReferenceCount((int*)((byte*)objectPointer + 4));
    }
    *(NEd.oo**)reference = objectPointer;
    return reference;
  }

  internal static unsafe NEd.ok* InitNull(NEd.ok* reference)
  {
    *(void**)reference = null;
    return reference;
  }

  internal static unsafe NEd.cw* InitNull(NEd.cw* reference)
  {
    *(void**)reference = null;
    return reference;
  }

  internal static unsafe NEd.cy* InitNull(NEd.cy* reference)
  {
    *(void**)reference = null;
    return reference;
  }

  internal static unsafe NEd.ez* InitNull(NEd.ez* reference)
  {
    *(void**)reference = null;
    return reference;
  }

  /// <summary>
  /// Same pattern as InitReference(ok). The rcABCThread gains one count for this handle, and
  /// Release(lg) later gives that count back.
  /// </summary>
  internal static unsafe NEd.lg* InitReference(NEd.lg* reference, rcABCThread* objectPointer)
  {
    if (objectPointer != null)
    {
      IncrementReferenceCount((int*)((byte*)objectPointer + 4));
    }
    *(rcABCThread**)reference = objectPointer;
    return reference;
  }

  /// <summary>
  /// The new target goes through IncrementReferenceCount before the previous one goes through ReleaseReference. With this order,
  /// assigning the object a handle already holds never hands ReleaseReference that object first.
  /// </summary>
  internal static unsafe NEd.lg* Assign(NEd.lg* reference, rcABCThread* objectPointer)
  {
    if (objectPointer != null)
    {
      IncrementReferenceCount((int*)((byte*)objectPointer + 4));
    }
    NEd.rc* previous = *(NEd.rc**)reference;
    *(rcABCThread**)reference = objectPointer;
    ReleaseReference(previous);
    return reference;
  }

  /// <summary>
  /// Dereference and GetPointer read the same slot and raise no count, so the pointer they return
  /// is borrowed from the handle.
  /// </summary>
  internal static unsafe rcABCThread* Dereference(NEd.lg* reference)
  {
    return *(rcABCThread**)reference;
  }

  internal static unsafe rcABCThread* GetPointer(NEd.lg* reference)
  {
    return *(rcABCThread**)reference;
  }

  /// <summary>
  /// The pointer is handed to ReleaseReference but stays in the slot, so the handle must not be
  /// released or read again afterwards.
  /// </summary>
  internal static unsafe void Release(NEd.lg* reference)
  {
    ReleaseReference(*(NEd.rc**)reference);
  }

  internal static unsafe NEd.oy* InitReference(NEd.oy* reference, rcThreadRunnerThread* objectPointer)
  {
    if (objectPointer != null)
    {
      IncrementReferenceCount((int*)((byte*)objectPointer + 4));
    }
    *(rcThreadRunnerThread**)reference = objectPointer;
    return reference;
  }

  internal static unsafe void Release(NEd.oy* reference)
  {
    ReleaseReference(*(NEd.rc**)reference);
  }

  /// <summary>
  /// Unlike the handles above, ik keeps the pointer it yields at offset 4 rather than at offset 0.
  /// </summary>
  internal static unsafe NEd.hy* GetTarget(NEd.ik* reference)
  {
    return *(NEd.hy**)((byte*)reference + 4);
  }

  internal static unsafe void Release(NEd.of* reference)
  {
    ReleaseReference(*(NEd.rc**)reference);
  }

  internal static unsafe NEd.qk* InitReference(NEd.qk* reference, rcBinaryContainer* objectPointer)
  {
    if (objectPointer != null)
    {
      IncrementReferenceCount((int*)((byte*)objectPointer + 4));
    }
    *(rcBinaryContainer**)reference = objectPointer;
    return reference;
  }

  internal static unsafe rcBinaryContainer* GetPointer(NEd.qk* reference)
  {
    return *(rcBinaryContainer**)reference;
  }

  internal static unsafe void Release(NEd.qk* reference)
  {
    ReleaseReference(*(NEd.rc**)reference);
  }

  /// <summary>
  /// Creates a second handle to the object a qk handle holds. The slot is cleared, the target is
  /// read from objectReference, counted once more and stored, so each of the two handles later
  /// gives back its own count.
  /// </summary>
  internal static unsafe NEd.of* InitReference(NEd.of* reference, NEd.qk* objectReference)
  {
    *(void**)reference = null;
    rcBinary* target = *(rcBinary**)objectReference;
    if (target != null)
    {
      IncrementReferenceCount((int*)((byte*)target + 4));
    }
    *(rcBinary**)reference = target;
    return reference;
  }

  internal static unsafe rcBinaryContainer* Dereference(NEd.qk* reference)
  {
    return *(rcBinaryContainer**)reference;
  }

  /// <summary>
  /// Copy construction. The new qq handle shares objectReference's target, which gains one count
  /// for it.
  /// </summary>
  internal static unsafe NEd.qq* InitReference(NEd.qq* reference, NEd.qq* objectReference)
  {
    NEd.rcABCMedia* target = *(NEd.rcABCMedia**)objectReference;
    if (target != null)
    {
      IncrementReferenceCount((int*)((byte*)target + 4));
    }
    *(NEd.rcABCMedia**)reference = target;
    return reference;
  }

  internal static unsafe NEd.rcABCMedia* GetPointer(NEd.qq* reference)
  {
    return *(NEd.rcABCMedia**)reference;
  }

  internal static unsafe NEd.rcABCStream* GetPointer(NEd.qp* reference)
  {
    return *(NEd.rcABCStream**)reference;
  }

  internal static unsafe void ReleaseObject(NEd.rc* objectPointer)
  {
    ReleaseReference(objectPointer);
  }

  internal static unsafe void Release(NEd.da* reference)
  {
    ReleaseReference(*(NEd.rc**)reference);
  }

  internal static unsafe void Release(NEd.db* reference)
  {
    ReleaseReference(*(NEd.rc**)reference);
  }

  /// <summary>
  /// Treats both da handles as fd handles and forwards to the counting Assign(fd).
  /// </summary>
  internal static unsafe NEd.da* Assign(NEd.da* reference, NEd.da* other)
  {
    Assign((NEd.fd*)reference, (NEd.fd*)other);
    return reference;
  }

  internal static unsafe void Release(NEd.fl* reference)
  {
    ReleaseReference(*(NEd.rc**)reference);
  }

  internal static unsafe NEd.db* Assign(NEd.db* reference, NEd.db* other)
  {
    CountedHolder_Assign((NEd.fh*)reference, (NEd.fh*)other);
    return reference;
  }

  /// <summary>
  /// Clears an fl handle. Its target goes to ReleaseReference, then both the pointer and the int at
  /// offset 4 are zeroed. The nullPointer argument is never read.
  /// </summary>
  internal static unsafe NEd.fl* Assign(NEd.fl* reference, int nullPointer)
  {
    ReleaseReference(*(NEd.rc**)reference);
    *(void**)reference = null;
    *(int*)((byte*)reference + 4) = 0;
    return reference;
  }

  /// <summary>
  /// An fl handle carries an int at offset 4 next to its pointer. The pointer goes through the
  /// counting Assign(fm), and the int is then copied, so both fields end up matching
  /// interfaceReference.
  /// </summary>
  internal static unsafe NEd.fl* Assign(NEd.fl* reference, NEd.fl* interfaceReference)
  {
    Assign((NEd.fm*)reference, (NEd.fm*)interfaceReference);
    *(int*)((byte*)reference + 4) = *(int*)((byte*)interfaceReference + 4);
    return reference;
  }

  /// <summary>
  /// Same ordering as Assign(lg): take the new target, store it, then pass the old one to ReleaseReference.
  /// </summary>
  internal static unsafe NEd.fm* Assign(NEd.fm* reference, NEd.fm* objectReference)
  {
    NEd.rc* target = *(NEd.rc**)objectReference;
    if (target != null)
    {
      IncrementReferenceCount((int*)((byte*)target + 4));
    }
    NEd.rc* previous = *(NEd.rc**)reference;
    *(NEd.rc**)reference = target;
    ReleaseReference(previous);
    return reference;
  }

  internal static unsafe NEd.fd* Assign(NEd.fd* reference, NEd.fd* objectReference)
  {
    // Same order as Assign(fm): the new target is counted before the old one is read and released.
    NEd.ed* target = *(NEd.ed**)objectReference;
    if (target != null)
    {
      IncrementReferenceCount((int*)((byte*)target + 4));
    }
    NEd.rc* previous = *(NEd.rc**)reference;
    *(NEd.ed**)reference = target;
    ReleaseReference(previous);
    return reference;
  }

  internal static unsafe NEd.ed* GetPointer(NEd.fd* reference)
  {
    return *(NEd.ed**)reference;
  }

  internal static unsafe NEd.ed* Dereference(NEd.fd* reference)
  {
    return *(NEd.ed**)reference;
  }

  internal static unsafe void Release(NEd.fd* reference)
  {
    ReleaseReference(*(NEd.rc**)reference);
  }

  /// <summary>
  /// The element count is read from offset 4 of the fe object.
  /// </summary>
  internal static unsafe int GetCount(NEd.fe* list)
  {
    return *(int*)((byte*)list + 4);
  }

  internal static unsafe NEd.fl* GetAt(NEd.ff* list, int index)
  {
    // The entry array's address is at offset 8, and entries are 8 bytes apart, so index 3 yields
    // that address plus 24. The caller keeps the index in range, because it is not checked here.
    return (NEd.fl*)(*(byte**)((byte*)list + 8) + index * 8);
  }

  internal static unsafe void List_Append(NEd.ed* list, NEd.fl* append)
  {
    // Inserting at the count stored at offset 12 places the new entry after the last one.
    List_Insert(list, *(int*)((byte*)list + 12), append);
  }

  internal static unsafe void List_RemoveAt(NEd.ed* list, int index)
  {
    List_RemoveRange(list, index, 1);
  }

  internal static unsafe int List_GetMaxCount(NEd.ed* list)
  {
    // The limit is fixed and does not depend on the list.
    return int.MaxValue;
  }

  #endregion

  #region threads

  internal static unsafe void ThreadLocalVariable_Set(cThreadLocalVariable* variable, void* pointer)
  {
    // The first field holds the TLS index from ThreadLocalVariable_Construct, so each thread
    // stores and reads its own value under the same index.
    TlsSetValue(*(uint*)variable, pointer);
  }

  internal static unsafe void* ThreadLocalVariable_Get(cThreadLocalVariable* variable)
  {
    return TlsGetValue(*(uint*)variable);
  }

  internal static int CurrentThreadId()
  {
    return (int)GetCurrentThreadId();
  }

  internal static unsafe bool Thread_IsRunning(rcABCThread* thread)
  {
    // A zero-timeout join that times out means the thread has not ended. An alert during the wait
    // also makes Thread_Join return false, so that case is reported here as running too.
    return !Thread_Join(thread, 0);
  }

  internal static unsafe void Thread_WaitForEnd(rcABCThread* thread)
  {
    // Cast to uint, -1 becomes 0xFFFFFFFF (INFINITE), so this waits with no time limit.
    Thread_Join(thread, -1);
  }

  internal static unsafe void Thread_SetPriorityTimeCritical(rcABCThread* thread)
  {
    // The OS thread handle sits at offset 8. The values 15, 0, -2 and 2 used by these four methods
    // are the Win32 THREAD_PRIORITY_TIME_CRITICAL, NORMAL, LOWEST and HIGHEST levels.
    SetThreadPriority(*(void**)((byte*)thread + 8), 15);
  }

  internal static unsafe void Thread_SetPriorityNormal(rcABCThread* thread)
  {
    SetThreadPriority(*(void**)((byte*)thread + 8), 0);
  }

  internal static unsafe void Thread_SetPriorityLowest(rcABCThread* thread)
  {
    SetThreadPriority(*(void**)((byte*)thread + 8), -2);
  }

  internal static unsafe void Thread_SetPriorityHighest(rcABCThread* thread)
  {
    SetThreadPriority(*(void**)((byte*)thread + 8), 2);
  }

  internal static unsafe void Thread_Suspend(rcABCThread* thread)
  {
    // Win32 keeps a suspend count, so every Thread_Suspend needs its own Thread_Resume before the
    // thread runs again.
    SuspendThread(*(void**)((byte*)thread + 8));
  }

  internal static unsafe void Thread_Resume(rcABCThread* thread)
  {
    ResumeThread(*(void**)((byte*)thread + 8));
  }

  /// <summary>
  /// Waits for the end of the thread.
  /// </summary>
  /// <param name="timeOut">The maximum time to wait, in milliseconds.</param>
  /// <returns>True if the thread finished within the given time.</returns>
  internal static unsafe bool Thread_Join(rcABCThread* thread, int timeOut)
  {
    // The last argument 1 makes the wait alertable, so a queued APC can end it early with result
    // 192.
    switch (WaitForSingleObjectEx(*(void**)((byte*)thread + 8), (uint)timeOut, 1))
    {
      // 0 is WAIT_OBJECT_0 and 128 is WAIT_ABANDONED. Both mean the handle is signalled, which for
      // a thread means it has ended.
      case 0:
      case 128:
        return true;
      // 192 is WAIT_IO_COMPLETION: an APC ran, and the wait stopped before the thread ended.
      case 192:
        return false;
      // 258 is WAIT_TIMEOUT. It leaves the switch and returns false below.
      case 258:
        break;
      // Any other result, such as WAIT_FAILED, goes to ThrowLastWindowsError.
      default:
        ThrowLastWindowsError();
        break;
    }
    return false;
  }

  /// <summary>
  /// The -1 written first has the same bits as TLS_OUT_OF_INDEXES, the failure value from TlsAlloc
  /// that the check below compares against.
  /// </summary>
  internal static unsafe cThreadLocalVariable* ThreadLocalVariable_Construct(cThreadLocalVariable* variable)
  {
    *(int*)variable = -1;
    uint index = TlsAlloc();
    *(uint*)variable = index;
    if (index == uint.MaxValue)
    {
      ThrowLastWindowsError();
    }
    // The new slot starts out null for the calling thread, so ThreadLocalVariable_Get returns null
    // until Set is called.
    TlsSetValue(index, null);
    return variable;
  }

  internal static unsafe void ThreadLocalVariable_Destroy(cThreadLocalVariable* variable)
  {
    TlsFree(*(uint*)variable);
  }

  internal static unsafe void Thread_Destruct(rcABCThread* thread)
  {
  }

  internal static unsafe void Thread_Close(rcABCThread* thread)
  {
    // The field is cleared before the runner goes to ReleaseReference, so the thread object never holds a
    // pointer that has been handed to ReleaseReference.
    NEd.rc* runner = *(NEd.rc**)((byte*)thread + 12);
    *(NEd.rc**)((byte*)thread + 12) = null;
    ReleaseReference(runner);
  }

  internal static unsafe iThreadRunner* GetRunner(NEd.lf* runnerThread)
  {
    // The iThreadRunner pointer sits at offset 4 of the lf object.
    return *(iThreadRunner**)((byte*)runnerThread + 4);
  }

  #endregion

  #region synchronization

  internal static unsafe void* Event_GetHandle(NEd.cSynchronizedEvent* synchronizedEvent)
  {
    // The Win32 event handle is stored in the event's first field.
    return *(void**)synchronizedEvent;
  }

  /// <summary>
  /// Waits for one or all of the given handles.
  /// </summary>
  /// <returns>The index of the signalled or abandoned handle, or -1 on timeout or interruption.</returns>
  internal static unsafe int WaitForObjects(int count, void** handles, bool waitForAll, int timeOut, bool alertable)
  {
    uint result = WaitForMultipleObjectsEx((uint)count, handles, waitForAll ? 1 : 0, (uint)timeOut, alertable ? 1 : 0);
    // Results from 128 to 127 + count are WAIT_ABANDONED_0 + i, and results below count are
    // WAIT_OBJECT_0 + i. Example with count 3: a result of 129 returns index 1 through the first
    // branch, and a result of 2 returns 2 through the second.
    if (result >= 128u && result < (uint)(count + 128))
    {
      return (int)result - 128;
    }
    if (result < (uint)count)
    {
      return (int)result;
    }
    // A timeout (258) or APC interruption (192) returns -1 quietly. Anything else, such as
    // WAIT_FAILED, goes to ThrowLastWindowsError first.
    if (result != 192u && result != 258u)
    {
      ThrowLastWindowsError();
    }
    return -1;
  }

  internal static unsafe NEd.cSynchronizedEvent* Event_Construct(NEd.cSynchronizedEvent* synchronizedEvent)
  {
    *(void**)synchronizedEvent = CreateEventW(null, 1, 0, null);
    return synchronizedEvent;
  }

  internal static unsafe void Event_Set(NEd.cSynchronizedEvent* synchronizedEvent)
  {
    SetEvent(*(void**)synchronizedEvent);
  }

  internal static unsafe void Event_Reset(NEd.cSynchronizedEvent* synchronizedEvent)
  {
    ResetEvent(*(void**)synchronizedEvent);
  }

  internal static unsafe bool Event_Wait(NEd.cSynchronizedEvent* synchronizedEvent, int timeOut)
  {
    uint result = WaitForSingleObjectEx(*(void**)synchronizedEvent, (uint)timeOut, 1);
    // Only WAIT_OBJECT_0 counts as signalled. A timeout, an abandonment or an APC interruption
    // returns false, and WAIT_FAILED (uint.MaxValue) goes to ThrowLastWindowsError.
    if (result == 0u)
    {
      return true;
    }
    if (result == uint.MaxValue)
    {
      ThrowLastWindowsError();
    }
    return false;
  }

  internal static unsafe void Event_Close(NEd.cSynchronizedEvent* synchronizedEvent)
  {
    void* handle = *(void**)synchronizedEvent;
    // The handle is nulled after CloseHandle, so a second Event_Close does nothing.
    if (handle != null)
    {
      CloseHandle(handle);
      *(void**)synchronizedEvent = null;
    }
  }

  /// <summary>
  /// The section is stored before CriticalSection_Enter, so CriticalSectionAccess_Destruct hands CriticalSection_Leave the same
  /// section. Each Construct needs a matching Destruct.
  /// </summary>
  internal static unsafe NEd.cCriticalSectionAccess* CriticalSectionAccess_Construct(NEd.cCriticalSectionAccess* access, NEd.cCriticalSection* criticalSection)
  {
    *(NEd.cCriticalSection**)access = criticalSection;
    CriticalSection_Enter(criticalSection);
    return access;
  }

  internal static unsafe void CriticalSectionAccess_Destruct(NEd.cCriticalSectionAccess* access)
  {
    // Leaves the section that was stored at construction, so the Enter and the Leave always pair
    // on one object.
    CriticalSection_Leave(*(NEd.cCriticalSection**)access);
  }

  #endregion

  #region arrays

  /// <summary>
  /// Pointer and byte elements need no construction, so these overloads do no work.
  /// </summary>
  internal static unsafe void ConstructElements(uint count, void** elements)
  {
  }

  internal static unsafe void ConstructElements(uint count, byte* elements)
  {
  }

  /// <summary>
  /// Layout: the data pointer is at offset 0, the inline buffer spans offsets 4 to 68 (16 four-byte
  /// slots, the element size AllocateElements also uses), the count is at 68 and the capacity at
  /// 72. The array starts on the inline buffer with capacity 16.
  /// </summary>
  internal static unsafe pg* Array_Construct(pg* array, uint initialCount)
  {
    *(void***)array = (void**)((byte*)array + 4);
    *(uint*)((byte*)array + 68) = 0;
    *(uint*)((byte*)array + 72) = 16;
    Array_SetSizeExactly(array, initialCount);
    return array;
  }

  internal static unsafe void Array_Destruct(pg* array)
  {
    void** data = *(void***)array;
    // Only a heap buffer is deleted. While data still points at the inline slots inside the array,
    // there is nothing to free.
    if (data != (void**)((byte*)array + 4))
    {
      delete(data);
    }
  }

  internal static unsafe void** Array_GetAt(pg* array, uint i)
  {
    // Plain pointer arithmetic with no range check, so i must be below the count.
    return *(void***)array + i;
  }

  internal static unsafe void** Array_GetData(pg* array)
  {
    return *(void***)array;
  }

  internal static unsafe void Array_SetSizeExactly(pg* array, uint exactNewSize)
  {
    // Storage moves only when the requested size differs from the capacity. Trace: with capacity
    // 40 and count 40, setting 10 clamps the count to 10, copies 10 slots into the inline buffer,
    // frees the heap block and sets the capacity to 16. Setting 40 again calls
    // Array_MoveToHeapBuffer(40).
    if (exactNewSize != *(uint*)((byte*)array + 72))
    {
      // Clamping the count first keeps Array_ShrinkToLocalBuffer from copying more slots than the
      // new size. That size is at most 16 on that path, so the copy fits the inline buffer.
      if (exactNewSize < *(uint*)((byte*)array + 68))
      {
        *(uint*)((byte*)array + 68) = exactNewSize;
      }
      if (exactNewSize <= 16u)
      {
        Array_ShrinkToLocalBuffer(array);
      }
      else
      {
        Array_MoveToHeapBuffer(array, exactNewSize);
      }
    }
    *(uint*)((byte*)array + 68) = exactNewSize;
  }

  internal static unsafe void DeallocateElements(void** array)
  {
    delete(array);
  }

  internal static unsafe void Array_ShrinkToLocalBuffer(pg* array)
  {
    void** localBuffer = (void**)((byte*)array + 4);
    void** data = *(void***)array;
    // This does nothing when the data already lives in the inline buffer. Otherwise the current
    // count of slots is copied back before the heap block is deleted.
    if (data != localBuffer)
    {
      CopyElements(localBuffer, data, *(uint*)((byte*)array + 68));
      delete(data);
      *(void***)array = localBuffer;
      *(uint*)((byte*)array + 72) = 16;
    }
  }

  internal static unsafe void CopyElements(void** dest, void** source, uint elements)
  {
    // When dest lies below source and the ranges overlap, a forward copy reads each source slot
    // before it is overwritten. In every other case the copy runs backward from the end, which
    // covers dest lying above an overlapping source. When dest equals source, nothing is copied.
    if (dest < source && dest + elements >= source)
    {
      for (uint i = 0; i < elements; i++)
      {
        dest[i] = source[i];
      }
    }
    else if (dest != source)
    {
      for (uint i = elements; i > 0u; i--)
      {
        dest[i - 1u] = source[i - 1u];
      }
    }
  }

  internal static unsafe void** AllocateElements(uint elementCount)
  {
    uint byteCount;
    // Four bytes per element. Counts above 0x3FFFFFFF would overflow the shift (0x40000000 << 2
    // wraps to 0), so the byte count is pinned to uint.MaxValue instead.
    if (elementCount <= 1073741823u)
    {
      byteCount = elementCount << 2;
    }
    else
    {
      byteCount = uint.MaxValue;
    }
    return (void**)@new(byteCount);
  }

  #endregion

  #region date and time

  internal static unsafe tm* ToLocalTime(long* time)
  {
    // Returns a struct tm owned by the C runtime. A later conversion call overwrites it, so
    // callers read its fields before converting again.
    return _localtime64(time);
  }

  internal static unsafe long MakeTime(tm* time)
  {
    // _mktime64 reads the fields as local time and normalises out-of-range values, for example
    // month 12 becomes January of the next year.
    return _mktime64(time);
  }

  internal static unsafe cGregorianDateTime* GregorianDateTime_Construct(cGregorianDateTime* dateTime, int year, int month, int dayOfMonth, int hour, int minute, int second)
  {
    *(int*)dateTime = year;
    *(int*)((byte*)dateTime + 4) = month;
    *(int*)((byte*)dateTime + 8) = dayOfMonth;
    *(int*)((byte*)dateTime + 12) = hour;
    *(int*)((byte*)dateTime + 16) = minute;
    *(int*)((byte*)dateTime + 20) = second;
    return dateTime;
  }

  internal static unsafe cDateTime* DateTime_Construct(cDateTime* dateTime, long cTime)
  {
    *(long*)dateTime = cTime;
    return dateTime;
  }

  internal static unsafe cDateTime* DateTime_Construct(cDateTime* dateTime, tm* tmTime)
  {
    *(long*)dateTime = _mktime64(tmTime);
    return dateTime;
  }

  internal static unsafe cTimeOfDay* TimeOfDay_Construct(cTimeOfDay* timeOfDay)
  {
    *(int*)timeOfDay = 0;
    *(int*)((byte*)timeOfDay + 4) = 0;
    *(int*)((byte*)timeOfDay + 8) = 0;
    return timeOfDay;
  }

  internal static unsafe cTimeOfDay* TimeOfDay_Construct(cTimeOfDay* timeOfDay, int seconds)
  {
    *(int*)timeOfDay = seconds / 3600;
    *(int*)((byte*)timeOfDay + 4) = seconds % 3600 / 60;
    *(int*)((byte*)timeOfDay + 8) = seconds % 60;
    return timeOfDay;
  }

  internal static unsafe cTimeOfDay* TimeOfDay_Construct(cTimeOfDay* timeOfDay, int hour, int minute, int second)
  {
    *(int*)timeOfDay = hour;
    *(int*)((byte*)timeOfDay + 4) = minute;
    *(int*)((byte*)timeOfDay + 8) = second;
    return timeOfDay;
  }

  internal static unsafe int TimeOfDay_GetTotalSeconds(cTimeOfDay* timeOfDay)
  {
    // This is the inverse of the seconds constructor: (1 * 60 + 2) * 60 + 5 = 3725.
    return (*(int*)timeOfDay * 60 + *(int*)((byte*)timeOfDay + 4)) * 60 + *(int*)((byte*)timeOfDay + 8);
  }

  internal static unsafe cGregorianDate* GregorianDate_Construct(cGregorianDate* date)
  {
    *(int*)date = 0;
    *(int*)((byte*)date + 4) = 0;
    *(int*)((byte*)date + 8) = 0;
    return date;
  }

  internal static unsafe cGregorianDate* GregorianDate_Construct(cGregorianDate* date, int year, int month, int dayOfMonth)
  {
    *(int*)date = year;
    *(int*)((byte*)date + 4) = month;
    *(int*)((byte*)date + 8) = dayOfMonth;
    return date;
  }

  internal static unsafe cDateTime* DateTime_AddYears(cDateTime* dateTime, cDateTime* result, int yearCount)
  {
    tm* time = ToLocalTime((long*)dateTime);
    *(int*)((byte*)time + 20) += yearCount;
    *(long*)result = _mktime64(time);
    return result;
  }

  internal static unsafe cDateTime* DateTime_AddMonths(cDateTime* dateTime, cDateTime* result, int monthCount)
  {
    tm* time = ToLocalTime((long*)dateTime);
    // Example: 14 months adds 1 to the year and 2 to the month. For November (tm_mon 10) that
    // gives tm_mon 12, which mktime turns into January of the following year. Truncating division
    // gives -1 year and -2 months for -14.
    int yearCount = monthCount / 12;
    *(int*)((byte*)time + 20) += yearCount;
    *(int*)((byte*)time + 16) += monthCount - yearCount * 12;
    *(long*)result = _mktime64(time);
    return result;
  }

  internal static unsafe cGregorianDateTime* DateTime_GetGregorianDateTime(cDateTime* dateTime, cGregorianDateTime* result)
  {
    tm* time = ToLocalTime((long*)dateTime);
    // struct tm holds seconds at offset 0, minutes at 4, hours at 8, the day of the month at 12, a
    // zero-based month at 16 and years since 1900 at 20. That is why 1900 and 1 are added here.
    GregorianDateTime_Construct(result, *(int*)((byte*)time + 20) + 1900, *(int*)((byte*)time + 16) + 1, *(int*)((byte*)time + 12), *(int*)((byte*)time + 8), *(int*)((byte*)time + 4), *(int*)time);
    return result;
  }

  internal static unsafe cGregorianDate* DateTime_GetGregorianDate(cDateTime* dateTime, cGregorianDate* result)
  {
    tm* time = ToLocalTime((long*)dateTime);
    *(int*)result = *(int*)((byte*)time + 20) + 1900;
    *(int*)((byte*)result + 4) = *(int*)((byte*)time + 16) + 1;
    *(int*)((byte*)result + 8) = *(int*)((byte*)time + 12);
    return result;
  }

  internal static unsafe cTimeOfDay* DateTime_GetTimeOfDay(cDateTime* dateTime, cTimeOfDay* result)
  {
    tm* time = ToLocalTime((long*)dateTime);
    *(int*)result = *(int*)((byte*)time + 8);
    *(int*)((byte*)result + 4) = *(int*)((byte*)time + 4);
    *(int*)((byte*)result + 8) = *(int*)time;
    return result;
  }

  /// <summary>
  /// Returns the offset of the local time zone, daylight saving included, rounded to minutes.
  /// </summary>
  internal static unsafe int GetTimeZoneOffsetMinutes()
  {
    // _timezone is seconds west of UTC, and the hour is added whenever _daylight is nonzero,
    // whatever the date. Example: with _timezone 18000 and _daylight 1, the offset is -14400, and
    // (-14400 - 30) / 60 truncates to -240. The ±30 rounds half-minutes away from zero.
    int daylightSeconds = *__daylight() * 3600;
    int offset = daylightSeconds - *__timezone();
    if (offset < 0)
    {
      return (offset - 30) / 60;
    }
    return (offset + 30) / 60;
  }

  internal static unsafe cDateTime* DateTime_AddZoneOffset(cDateTime* dateTime, cDateTime* result)
  {
    // _tzset refreshes _timezone and _daylight from the environment before they are read.
    _tzset();
    long daylightSeconds = *__daylight() * 3600;
    *(long*)result = *(long*)dateTime - *__timezone() + daylightSeconds;
    return result;
  }

  internal static unsafe cDateTime* DateTime_SubtractZoneOffset(cDateTime* dateTime, cDateTime* result)
  {
    _tzset();
    long withoutDaylight = *(long*)dateTime - *__daylight() * 3600;
    *(long*)result = *__timezone() + withoutDaylight;
    return result;
  }

  /// <summary>
  /// Reads the current millisecond timer value. The counter wraps around after about 49.7 days.
  /// </summary>
  internal static int ReadMillisecondTimer()
  {
    // After roughly 24.8 days the cast makes the value negative. The difference between two
    // readings still wraps correctly in unchecked int arithmetic.
    return (int)GetTickCount();
  }

  internal static void SleepForMilliseconds(int amount)
  {
    Sleep((uint)amount);
  }

  internal static void InterruptableSleep(int amount)
  {
    // The 1 makes the sleep alertable, so a queued APC can end it before the time has passed.
    SleepEx((uint)amount, 1);
  }

  internal static void DeadLoopYield()
  {
    // Sleeps for 10 ms, alertably, for polling loops such as FIFOStream_WaitForData.
    SleepEx(10u, 1);
  }

  #endregion

  #region utils

  internal static unsafe sbyte* GetFunctionName(NEd.cu* exception)
  {
    // The function-name pointer is stored at offset 16 of the exception object.
    return *(sbyte**)((byte*)exception + 16);
  }

  /// <summary>
  /// Returns the smallest prime number not less than n (1 for 0 and 1).
  /// </summary>
  internal static uint GetSmallestPrimeNotLessThan(uint n)
  {
    // Trial division restarts at 2 each time n is bumped. Example: for 9, divisor 3 divides it, so
    // n becomes 10; divisor 2 divides 10, so n becomes 11; then no divisor from 2 to 9 divides 11,
    // and 11 is returned.
    uint divisor = 2u;
    while (divisor < n - 1u)
    {
      if (n % divisor == 0u)
      {
        n = n + 1u;
        divisor = 2u;
      }
      else
      {
        divisor = divisor + 1u;
      }
    }
    return n;
  }

  internal static uint LimitTo(uint value, uint maxLimit)
  {
    if (value > maxLimit)
    {
      return maxLimit;
    }
    return value;
  }

  internal static unsafe void HexToBytes(uint sourceByteCount, sbyte* source, byte* dest)
  {
    // Pairs of characters are read, and a trailing odd character is ignored. 'a' - 87 and 'A' - 55
    // both give 10, and '0' - 48 gives 0, so "1F" becomes 0x1F. Nothing is validated here;
    // IsHexString does that.
    for (uint count = sourceByteCount >> 1; count > 0u; count--)
    {
      int c = *source++;
      int high = c >= 'a' ? c - 87 : (c >= 'A' ? c - 55 : c - 48);
      c = *source++;
      int low = c >= 'a' ? c - 87 : (c >= 'A' ? c - 55 : c - 48);
      *dest++ = (byte)(low | (high << 4));
    }
  }

  internal static unsafe bool IsHexString(uint sourceByteCount, sbyte* source)
  {
    if ((sourceByteCount & 1u) != 0u)
    {
      return false;
    }
    for (uint i = 0; i < sourceByteCount; i++)
    {
      sbyte c = source[i];
      // Cast to byte, c - '0' wraps to a large value for characters below '0', so a single
      // comparison rejects both sides of the digit range. An empty string is accepted.
      if ((c < 'a' || c > 'f') && (c < 'A' || c > 'F') && (byte)(c - '0') > 9)
      {
        return false;
      }
    }
    return true;
  }

  internal static unsafe void BytesToHex(uint sourceByteCount, byte* source, sbyte* dest, bool uppercase)
  {
    // Output is written from the end towards the start. Each byte is read before the two
    // characters at its doubled position are written, so dest may be the same buffer as source. No
    // terminating zero is written.
    byte* input = source + sourceByteCount;
    sbyte* output = dest + sourceByteCount * 2u;
    // 55 + 10 is 'A' and 87 + 10 is 'a', so the letters come out in the case that was asked for.
    int letterBase = uppercase ? 55 : 87;
    for (uint remaining = sourceByteCount; remaining > 0u; remaining--)
    {
      input--;
      int low = *input & 15;
      *--output = (sbyte)(low < 10 ? low + '0' : letterBase + low);
      int high = *input >> 4;
      *--output = (sbyte)(high < 10 ? high + '0' : letterBase + high);
    }
  }

  internal static unsafe void EncryptWithCrc(uint crcSeed, uint byteCount, sbyte* source, sbyte* dest)
  {
    uint crc = crcSeed;
    for (int i = 0; i < (int)byteCount; i++)
    {
      // Each output byte is the input byte XOR the low byte of the state. Mixing that output byte
      // back into the state leaves the original plain byte in the state's low byte, which is what
      // DecryptWithCrc relies on.
      byte encoded = (byte)(((byte*)source)[i] ^ crc);
      ((byte*)dest)[i] = encoded;
      crc ^= encoded;
      crc = (crc & 1u) != 0u ? crc >> 1 : (crc >> 1) ^ 0xDEBB20E3u;
    }
  }

  internal static unsafe void DecryptWithCrc(uint crcSeed, uint byteCount, sbyte* source, sbyte* dest)
  {
    uint crc = crcSeed;
    for (int i = 0; i < (int)byteCount; i++)
    {
      // XOR with the cipher byte leaves the plain byte in the low byte of the state, so that byte
      // is the output. Both functions then apply the same shift step, so they stay in step when
      // given the same seed. Example with seed 0: plain 0x41 encrypts to 0x41, and decrypting it
      // gives back 0x41.
      crc ^= ((byte*)source)[i];
      dest[i] = (sbyte)crc;
      crc = (crc & 1u) != 0u ? crc >> 1 : (crc >> 1) ^ 0xDEBB20E3u;
    }
  }

  /// <summary>
  /// Copies a zero-terminated string, replacing control characters, quotes and backslashes with C escape sequences.
  /// </summary>
  internal static unsafe void EscapeString(sbyte* source, sbyte* dest)
  {
    // Each escaped character takes two bytes, so dest needs room for twice the source length plus
    // the terminator.
    sbyte* output = dest;
    for (sbyte* input = source; *input != 0; input++)
    {
      sbyte escaped;
      switch (*input)
      {
        case (sbyte)'\a': escaped = (sbyte)'a'; break;
        case (sbyte)'\b': escaped = (sbyte)'b'; break;
        case (sbyte)'\t': escaped = (sbyte)'t'; break;
        case (sbyte)'\n': escaped = (sbyte)'n'; break;
        case (sbyte)'\v': escaped = (sbyte)'v'; break;
        case (sbyte)'\f': escaped = (sbyte)'f'; break;
        case (sbyte)'\r': escaped = (sbyte)'r'; break;
        case (sbyte)'"': escaped = (sbyte)'"'; break;
        case (sbyte)'\'': escaped = (sbyte)'\''; break;
        case (sbyte)'\\': escaped = (sbyte)'\\'; break;
        // Characters outside the listed ten, including other control characters such as 0x1B, are
        // copied unchanged.
        default: escaped = 0; break;
      }
      if (escaped != 0)
      {
        *output++ = (sbyte)'\\';
        *output++ = escaped;
      }
      else
      {
        *output++ = *input;
      }
    }
    *output = 0;
  }

  #endregion

  #region exceptions

  internal static unsafe void CircularFIFOOverrun_Destroy(NEd.xCircularFIFOOverrun* exception)
  {
    ExceptionWithRCString_Destruct((NEd.xExceptionWithRCString*)exception);
  }

  internal static unsafe void StreamError_Destroy(NEd.xStream* exception)
  {
    ExceptionWithRCString_Destruct((NEd.xExceptionWithRCString*)exception);
  }

  internal static unsafe void StreamReadError_Destroy(NEd.xStreamReadError* exception)
  {
    ExceptionWithRCString_Destruct((NEd.xExceptionWithRCString*)exception);
  }

  internal static unsafe void StreamNotReadable_Destroy(NEd.xStreamNotReadable* exception)
  {
    // The not-readable and beyond-EOF errors tear down through StreamReadError_Destroy, and the
    // write errors through StreamWriteError_Destroy. Each chain ends in
    // ExceptionWithRCString_Destruct.
    StreamReadError_Destroy((NEd.xStreamReadError*)exception);
  }

  internal static unsafe void StreamReadBeyondEOF_Destroy(NEd.xStreamReadBeyondEOF* exception)
  {
    StreamReadError_Destroy((NEd.xStreamReadError*)exception);
  }

  internal static unsafe void StreamWriteError_Destroy(NEd.xStreamWriteError* exception)
  {
    ExceptionWithRCString_Destruct((NEd.xExceptionWithRCString*)exception);
  }

  internal static unsafe void StreamNotWritable_Destroy(NEd.xStreamNotWritable* exception)
  {
    StreamWriteError_Destroy((NEd.xStreamWriteError*)exception);
  }

  internal static unsafe void StreamWriteBeyondEOF_Destroy(NEd.xStreamWriteBeyondEOF* exception)
  {
    StreamWriteError_Destroy((NEd.xStreamWriteError*)exception);
  }

  #endregion

  #region streaming

  internal static unsafe void Media_Destruct(NEd.rcABCMedia* media)
  {
  }

  internal static unsafe uint WritableMediaWrapper_GetSize(NEd.rcWritableMediaWrapper* media)
  {
    return 0u;
  }

  internal static unsafe void WritableMediaWrapper_WriteAt(NEd.rcWritableMediaWrapper* media, uint position, uint byteCount, byte* bytes)
  {
  }

  internal static unsafe uint WritableMediaWrapper_ReadAt(NEd.rcWritableMediaWrapper* media, uint position, uint byteCount, byte* bytes)
  {
    return 0u;
  }

  internal static unsafe void Stream_Destroy(NEd.rcABCStream* stream)
  {
  }

  internal static unsafe void Stream_Flush(NEd.rcABCStream* stream)
  {
  }

  internal static unsafe uint NullStream_Read(NEd.rcNullStream* stream, uint maxByteCount, byte* bytes)
  {
    return 0u;
  }

  internal static unsafe void NullStream_Write(NEd.rcNullStream* stream, uint byteCount, byte* bytes)
  {
    *(uint*)((byte*)stream + 16) += byteCount;
  }

  internal static unsafe uint NullStream_GetReadableSize(NEd.rcNullStream* stream)
  {
    return 0u;
  }

  internal static unsafe uint NullStream_GetWritableSize(NEd.rcNullStream* stream)
  {
    // The null stream and the FIFO stream both report int.MaxValue bytes as writable.
    return 2147483647u;
  }

  internal static unsafe uint FIFOStream_Read(NEd.rcFIFOStream* stream, uint maxByteCount, byte* bytes)
  {
    NEd.qo* buffer = (NEd.qo*)((byte*)stream + 16);
    uint count = FIFOBuffer_GetLength(buffer);
    // The read is capped at the buffered length. Example: with 100 bytes buffered and maxByteCount
    // 30, 30 bytes are read and 30 is returned.
    if (count > maxByteCount)
    {
      count = maxByteCount;
    }
    FIFOBuffer_Read(buffer, count, bytes);
    return count;
  }

  internal static unsafe void FIFOStream_Write(NEd.rcFIFOStream* stream, uint byteCount, byte* bytes)
  {
    FIFOBuffer_Write((NEd.qo*)((byte*)stream + 16), byteCount, bytes);
  }

  internal static unsafe uint FIFOStream_GetReadableSize(NEd.rcFIFOStream* stream)
  {
    return FIFOBuffer_GetLength((NEd.qo*)((byte*)stream + 16));
  }

  internal static unsafe uint FIFOStream_GetWritableSize(NEd.rcFIFOStream* stream)
  {
    return 2147483647u;
  }

  internal static unsafe void FIFOStream_Flush(NEd.rcFIFOStream* stream)
  {
  }

  internal static unsafe bool FIFOStream_IsEmpty(NEd.rcFIFOStream* stream)
  {
    return FIFOBuffer_IsEmpty((NEd.qo*)((byte*)stream + 16));
  }

  internal static unsafe void FIFOStream_WaitForData(NEd.rcFIFOStream* stream)
  {
    NEd.qo* buffer = (NEd.qo*)((byte*)stream + 16);
    // Polls every 10 ms with no timeout, and returns only once the buffer holds at least one byte.
    while (FIFOBuffer_GetLength(buffer) == 0u)
    {
      DeadLoopYield();
    }
  }

  internal static unsafe uint FIFOBuffer_GetLength(NEd.qo* buffer)
  {
    // The length is the int at offset 16 minus the int at offset 12.
    return (uint)(*(int*)((byte*)buffer + 16) - *(int*)((byte*)buffer + 12));
  }

  #endregion

  #region tracing

  internal static unsafe void Tracer_Trace(iTracer* tracer, NEd.refString* text)
  {
  }

  internal static unsafe void WinDebuggerTracer_Trace(rcWinDebuggerTracer* tracer, NEd.cw* text)
  {
    OutputDebugText(text);
  }

  #endregion
}
