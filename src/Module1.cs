/*
 * Supports start-up and tear-down of a module that mixes managed and native code, and wraps many
 * native structures with small helpers. Start-up counts users in moduleUsers:
 * LanguageSupportInitialize increments it, and DomainUnload or the failure path
 * LanguageSupportCleanup decrements it, running UninitializeDefaultDomain only for the last user.
 * Managed objects such as message strings and library or playlist objects stay reachable from
 * native blocks through GCHandles whose values sit as 32-bit ints in the block's first four bytes,
 * so a handle must be constructed before it is assigned or read, and destructed to free it. The
 * exit lock is shared and counted in exitLockUsers: it is created on the first ExitLockAddRef and
 * freed when ExitLockRelease brings the count back to 0. The remaining helpers read or write
 * fields at fixed byte offsets, forward destruction to base-type routines, or release
 * reference-counted string data.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using CrtImplementationDetails;

internal partial class Module1
{
    /// <summary>
    /// Returns false only when __native_dllmain_reason is 0 or 1 and __native_vcclrit_reason still
    /// equals uint.MaxValue. For example, a dllmain reason of 1 with the vcclrit reason at
    /// uint.MaxValue gives false, and a dllmain reason of 2 gives true. A dllmain reason of
    /// uint.MaxValue gives true whatever the other value is.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        if (__native_dllmain_reason == 1 || __native_dllmain_reason == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Ignores its argument and always returns 0. Its shape, a void pointer in and an int out,
    /// matches TearDownDefaultDomain, and the GC.KeepAlive call does not affect the result.
    /// </summary>
    internal unsafe static int DoNothing(void* pVoid)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// Only reads state and sets nothing. Once TearDownDefaultDomain has cleared domainInitialized
    /// and nativeInitialized, the method returns true again whenever the matching start-up
    /// condition holds.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        // True if the first condition holds and domainInitialized is not yet set, or if the second
        // holds, nativeInitialized is not set and the native start-up state is still uninitialized.
        if (HasPerDomainStartup() && !domainInitialized || HasNativeStartup() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// uninitializerRegistered must be nonzero for DomainUnload to do any work, so while it is 0
    /// every unload event is ignored.
    /// </summary>
    internal static void InitUninitializerRegistered()
    {
        uninitializerRegistered = 0;
    }

    /// <summary>
    /// Resetting unloadHandled to 0 re-arms DomainUnload, whose Interlocked.Exchange lets exactly
    /// one later unload event through.
    /// </summary>
    internal static void InitUnloadHandled()
    {
        unloadHandled = 0;
    }

    internal static void cve()
    {
        lm = false;
    }

    internal static void cvf()
    {
        lu = 0;
    }

    internal static void cvg()
    {
        lp = 0;
    }

    internal static void cvh()
    {
        lx = 0;
    }

    internal static void cvi()
    {
        lk = 0;
    }

    internal unsafe static void LanguageSupportInitializeDefaultDomain(LanguageSupport* pLangSupport)
    {
        // The message is stored before InitializeNative runs, so an exception from that call is
        // reported with the text of this step.
        StringHandleAssign((StringHandle*)pLangSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeNative();
    }

    [DebuggerStepThrough]
    internal unsafe static void LanguageSupportInitializeUninitializer(LanguageSupport* pLangSupport)
    {
        // The message is stored before DomainUnload is registered, so a failure during
        // registration is reported with the unload-registration text.
        StringHandleAssign((StringHandle*)pLangSupport, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(DomainUnload);
    }

    internal static void UninitializeAppDomain()
    {
        // Runs the per-domain exit callbacks. LanguageSupportCleanup calls this on every failure,
        // before it decides whether the whole default domain must also be torn down.
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callbacks and clears domainInitialized. Native CRT teardown (_cexit) only
    /// happens when nativeRuntimeStarted is set, and nativeRuntimeStarted is then cleared, so a
    /// second call does not tear down again. The start-up state is reset so a later load can
    /// initialize again.
    /// </summary>
    internal unsafe static int TearDownDefaultDomain(void* pVoid)
    {
        _exit_callback();
        domainInitialized = false;
        if (nativeRuntimeStarted)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            nativeRuntimeStarted = false;
        }
        // nativeInitialized is cleared even when nativeRuntimeStarted was false and _cexit did not
        // run.
        nativeInitialized = false;
        return 0;
    }

    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        // Interlocked.Exchange on unloadHandled lets only the first caller proceed, even if the
        // unload event fires more than once. The counter moduleUsers is decremented, and
        // UninitializeDefaultDomain runs only for the last user, when moduleUsers reaches 0.
        if (uninitializerRegistered != 0 && Interlocked.Exchange(ref unloadHandled, 1) == 0)
        {
            Interlocked.Read(ref moduleUsers);
            Interlocked.Decrement(ref moduleUsers);
            bool lastUser = Interlocked.Read(ref moduleUsers) == 0L;
            // The callback runs on every handled unload, whether or not this was the last user.
            // For example, moduleUsers 2 drops to 1, the callback runs and the domain stays; on
            // the next handled unload it drops from 1 to 0 and UninitializeDefaultDomain also
            // runs.
            _app_exit_callback();
            if (lastUser)
            {
                UninitializeDefaultDomain();
            }
        }
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void LanguageSupportCleanup(LanguageSupport* pLangSupport, Exception innerException)
    {
        try
        {
            // Failure path: the count taken in LanguageSupportInitialize is dropped here. If that
            // was the last one, UninitializeDefaultDomain runs. Any exception during cleanup is
            // passed to ThrowNestedModuleLoadException together with the original exception.
            Interlocked.Read(ref moduleUsers);
            Interlocked.Decrement(ref moduleUsers);
            bool lastUser = Interlocked.Read(ref moduleUsers) == 0L;
            UninitializeAppDomain();
            if (lastUser)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedModuleLoadException(innerException, ex);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void LanguageSupportInitialize(LanguageSupport* pLangSupport)
    {
        // counted records whether moduleUsers was incremented, so that on failure
        // LanguageSupportCleanup undoes only an increment that really happened.
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            StringHandleAssign((StringHandle*)pLangSupport, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try with the increment in its finally block uses constrained-region rules,
            // so a thread abort cannot fall between incrementing moduleUsers and setting counted
            // to true.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref moduleUsers);
                Interlocked.Read(ref moduleUsers);
                counted = true;
            }
            // Runs only after the count has been taken, so any exception it throws reaches the
            // catch blocks with counted already true.
            LanguageSupportInitializeCore(pLangSupport);
        }
        catch (Exception innerException)
        {
            if (counted)
            {
                LanguageSupportCleanup(pLangSupport, innerException);
            }
            // After cleanup, the failure is reported with the message last stored through
            // StringHandleAssign, which is the text of the step that failed.
            ThrowModuleLoadException(StringHandleGet((StringHandle*)pLangSupport), innerException);
        }
        catch
        {
            if (counted)
            {
                LanguageSupportCleanup(pLangSupport, null);
            }
            ThrowModuleLoadException(StringHandleGet((StringHandle*)pLangSupport), null);
        }
    }

    /// <summary>
    /// Creates the GCHandle that StringHandleAssign and StringHandleGet dereference, so this call
    /// must come before LanguageSupportInitialize. LanguageSupportDestruct frees that handle
    /// afterwards.
    /// </summary>
    internal unsafe static LanguageSupport* LanguageSupportConstruct(LanguageSupport* pLangSupport)
    {
        StringHandleConstruct((StringHandle*)pLangSupport);
        return pLangSupport;
    }

    internal unsafe static void LanguageSupportDestruct(LanguageSupport* pLangSupport)
    {
        StringHandleDestruct((StringHandle*)pLangSupport);
    }

    /// <summary>
    /// GCHandle.Alloc(null) makes a handle with no target, so StringHandleGet returns null until
    /// StringHandleAssign sets a string. The handle's value is stored in the first four bytes of
    /// the block.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static StringHandle* StringHandleConstruct(StringHandle* handle)
    {
        *(int*)handle = (int)(IntPtr)GCHandle.Alloc(null);
        return handle;
    }

    [DebuggerStepThrough]
    internal unsafe static void StringHandleDestruct(StringHandle* handle)
    {
        // Rebuilds the GCHandle from the stored int and frees it. Writing 0 afterwards marks the
        // slot as holding no handle.
        GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)handle);
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [DebuggerStepThrough]
    internal unsafe static StringHandle* StringHandleAssign(StringHandle* handle, string text)
    {
        // Replaces only the handle's target and keeps the same handle value, so it can be called
        // any number of times between construct and destruct. It returns the same pointer.
        GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)handle);
        gCHandle.Target = text;
        return handle;
    }

    internal unsafe static string StringHandleGet(StringHandle* handle)
    {
        // Returns null while the handle has no target. A target that is not a string makes the
        // cast throw InvalidCastException.
        return (string)((GCHandle)new IntPtr(*(int*)handle)).Target;
    }

    [DebuggerStepThrough]
    internal unsafe static ValueType ExitLockHandle()
    {
        // Returns the GCHandle rebuilt from exitLockHandle, boxed, or null when no handle is
        // stored.
        if (exitLockHandle != null)
        {
            return GCHandle.FromIntPtr(new IntPtr(exitLockHandle)) as ValueType;
        }
        return null;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ExitLockExists()
    {
        // Depends on ExitLockGet returning null when no lock object exists. Enter, Leave and
        // AddRef all use this check.
        if (ExitLockGet() != null)
        {
            return true;
        }
        return false;
    }

    [DebuggerStepThrough]
    internal unsafe static void ExitLockAddRef()
    {
        // On the first use there is no lock object yet, so one is created and the use count is
        // reset. Every call then increments exitLockUsers, and ExitLockRelease frees the lock via
        // ExitLockFree when the count returns to 0.
        if (!ExitLockExists())
        {
            // The stored handle is cleared before ExitLockSet stores the new object, and the user
            // count restarts at 0. The increment below then brings it to 1.
            object syncRoot = new object();
            exitLockHandle = 0;
            ExitLockSet(syncRoot);
            exitLockUsers = 0;
        }
        exitLockUsers += 1;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ExitLockEnter()
    {
        bool result = false;
        if (ExitLockExists())
        {
            // Enters the lock only when it exists. The return value tells the caller whether a
            // matching ExitLockLeave is needed.
            Monitor.Enter(ExitLockGet());
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ExitLockLeave()
    {
        bool result = false;
        if (ExitLockExists())
        {
            // Monitor.Exit requires the calling thread to hold the lock, so this call must pair
            // with an ExitLockEnter that returned true on the same thread.
            Monitor.Exit(ExitLockGet());
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ExitLockAlloc()
    {
        // Takes a user count first and then reports whether the lock object exists. Each call that
        // adds a user needs a matching ExitLockRelease.
        ExitLockAddRef();
        return ExitLockExists();
    }

    [DebuggerStepThrough]
    internal static void ExitLockRelease()
    {
        // For example, two calls to ExitLockAlloc raise the count to 2. The first release leaves
        // it at 1, and the second brings it to 0 and calls ExitLockFree.
        exitLockUsers -= 1;
        if (exitLockUsers == 0)
        {
            ExitLockFree();
        }
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        // Returns 1 after preparing the list, or 0 when no exit lock exists; in that case no list
        // memory is allocated.
        int result = 0;
        if (ExitLockAlloc())
        {
            // 128 bytes hold 32 four-byte entries, which is the capacity set in __exit_list_size.
            // The begin and end pointers start equal, meaning the exit list is empty; the stored
            // pointers are encoded.
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_m = _encode_pointer((void*)intPtr);
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        // Uses the same 128-byte, 32-entry layout as _initatexit_m, but returns 1 even when the
        // lock is missing and the list was not allocated.
        if (ExitLockAlloc())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = _encode_pointer((void*)intPtr);
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle ThisModuleHandle()
    {
        // Yields the handle of the module that holds the ThisModule type, so method tokens are
        // resolved in that module.
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        // The bits of the function-pointer argument are used as a metadata token, resolved to a
        // method within this module, and returned as that method's native entry address.
        IntPtr functionPointer = ThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    /// <summary>
    /// Counts the UTF-16 units before the terminating zero. A null pointer and an empty string both
    /// give 0, and "ab" gives 2.
    /// </summary>
    internal unsafe static uint wxStrlen(char* psz)
    {
        uint result;
        if (psz != null)
        {
            char* end = psz;
            if (*psz != 0)
            {
                do
                {
                    end++;
                }
                while (*end != 0);
            }
            result = (uint)(end - psz);
        }
        else
        {
            result = 0u;
        }
        return result;
    }

    internal unsafe static void CharBufferDestruct(wxCharBuffer* pC)
    {
        // Frees the buffer whose address is held in the first field of the wxCharBuffer.
        free(*(void**)pC);
    }

    internal unsafe static sbyte* CharBufferData(wxCharBuffer* pC)
    {
        return *(sbyte**)pC;
    }

    internal unsafe static wxString* StringConstruct(wxString* pS)
    {
        *(char**)pS = wxEmptyString;
        return pS;
    }

    internal unsafe static wxString* StringConstruct(wxString* pS, wxString* pStringSrc)
    {
        wxStringBase_ctor((wxStringBase*)pS, (wxStringBase*)pStringSrc);
        return pS;
    }

    internal unsafe static wxString* StringConstruct(wxString* pS, [MarshalAs(UnmanagedType.U2)] char ch, uint nRepeat)
    {
        // nRepeat is passed before ch because StringBaseConstruct takes its arguments in that
        // order.
        StringBaseConstruct((wxStringBase*)pS, nRepeat, ch);
        return pS;
    }

    internal unsafe static void StringEmpty(wxString* pS)
    {
        // Empties the string by truncating it to length 0.
        StringTruncate(pS, 0u);
    }

    internal unsafe static char* StringCStr(wxString* pS)
    {
        return *(char**)pS;
    }

    internal unsafe static wxString* StringAssign(wxString* pStr, char* p)
    {
        return (wxString*)StringBaseAssign((wxStringBase*)pStr, p);
    }

    internal unsafe static wxString* StringAssignText(wxString* pStr, char* sz)
    {
        // The length is found the same way as in wxStrlen, so a null or empty source gives 0. That
        // length is then passed both as the count to copy and as the source length.
        uint length;
        if (sz != null)
        {
            char* end = sz;
            if (*sz != 0)
            {
                do
                {
                    end++;
                }
                while (*end != 0);
            }
            length = (uint)(end - sz);
        }
        else
        {
            length = 0u;
        }
        StringBaseAssignCopy((wxStringBase*)pStr, length, sz, length);
        return pStr;
    }

    internal unsafe static void StringDestruct(wxString* pS)
    {
        // The string-data header sits 12 bytes before the character pointer and starts with a
        // reference count. A count of -1 is left untouched. Otherwise the count is decremented and
        // the block is freed when it reaches 0, so a count of 2 becomes 1 and the block is kept,
        // while 1 becomes 0 and the block is freed.
        wxStringData* data = (wxStringData*)(*(byte**)pS - 12);
        int references = *(int*)data;
        if (references != -1)
        {
            references = references - 1;
            *(int*)data = references;
            if (references == 0)
            {
                free(data);
            }
        }
    }

    internal unsafe static wxString* StringAssign(wxString* pStrDest, wxString* pStrSrc)
    {
        StringAssign((wxStringBase*)pStrDest, (wxStringBase*)pStrSrc);
        return pStrDest;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool StringEquals(wxString* s1, char* s2)
    {
        // Equality holds only when wxString_Cmp returns 0.
        return wxString_Cmp(s1, s2) == 0;
    }

    internal unsafe static wxArrayString* ArrayStringConstruct(wxArrayString* pArraySrc)
    {
        // Initializes the array by passing false to ArrayStringInit.
        ArrayStringInit(pArraySrc, false);
        return pArraySrc;
    }

    internal unsafe static void ObjectListNodeDestruct(wxObjectListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void StringListNodeDestruct(wxStringListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void StringListDestruct(wxStringList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static wxArrayPtrVoid* ArrayPtrVoidConstruct(wxArrayPtrVoid* pArrayPtr)
    {
        BaseArrayPtrVoidConstruct((wxBaseArrayPtrVoid*)pArrayPtr);
        return pArrayPtr;
    }

    internal unsafe static void ArrayPtrVoidDestruct(wxArrayPtrVoid* pArrayPtr)
    {
        BaseArrayPtrVoidDestruct((wxBaseArrayPtrVoid*)pArrayPtr);
    }

    internal unsafe static void GDIImageHandlerListNodeDestruct(wxwxGDIImageHandlerListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void GDIImageHandlerListDestruct(wxGDIImageHandlerList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static void NotifyEventDestruct(wxNotifyEvent* evt)
    {
        CommandEventDestruct((wxCommandEvent*)evt);
    }

    internal unsafe static void ScrollEventDestruct(wxScrollEvent* evt)
    {
        CommandEventDestruct((wxCommandEvent*)evt);
    }

    internal unsafe static void ChildFocusEventDestruct(wxChildFocusEvent* evt)
    {
        CommandEventDestruct((wxCommandEvent*)evt);
    }

    internal unsafe static void WindowCreateEventDestruct(wxWindowCreateEvent* evt)
    {
        CommandEventDestruct((wxCommandEvent*)evt);
    }

    internal unsafe static void WindowDestroyEventDestruct(wxWindowDestroyEvent* evt)
    {
        CommandEventDestruct((wxCommandEvent*)evt);
    }

    internal unsafe static void ClipboardTextEventDestruct(wxClipboardTextEvent* evt)
    {
        CommandEventDestruct((wxCommandEvent*)evt);
    }

    internal unsafe static void ContextMenuEventDestruct(wxContextMenuEvent* evt)
    {
        CommandEventDestruct((wxCommandEvent*)evt);
    }

    internal unsafe static void WindowListNodeDestruct(wxWindowListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void WindowListDestruct(wxWindowList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    /// <summary>
    /// Destroying a wxFile here closes the file it holds.
    /// </summary>
    internal unsafe static void FileDestruct(wxFile* file)
    {
        FileClose(file);
    }

    internal unsafe static void LogNullDestruct(wxLogNull* logNull)
    {
        // Writes the flag stored in the first byte of the wxLogNull back into logEnabled.
        logEnabled = *(bool*)logNull;
    }

    internal unsafe static void ZipEntryListNodeDestruct(wxwxZipEntryList_Node* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void ZipEntryListDestruct(wxZipEntryList_* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static int ItemListGetCount(C_ItemList* itemList)
    {
        // The item count is the int stored at byte offset 4.
        return *(int*)((byte*)itemList + 4);
    }

    internal unsafe static void dbz()
    {
        _atexit_m(&dca);
    }

    internal unsafe static void SysFolderDestruct(CSysFolder* sysFolder)
    {
        StandardPathsBaseDestruct((wxStandardPathsBase*)sysFolder);
    }

    internal unsafe static void StandardPathsDestruct(wxStandardPaths* paths)
    {
        StandardPathsBaseDestruct((wxStandardPathsBase*)paths);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AmdConnectionFileExists(CAmdConnection* connection, wxString* filename)
    {
        // Succeeds for any result of 0 or more from AmdConnectionFileInfoOpen; negative results
        // mean failure.
        return AmdConnectionFileInfoOpen(connection, filename) >= 0;
    }

    /// <summary>
    /// Unlike AmdConnectionFileExists, this returns the raw result, negative failure values
    /// included.
    /// </summary>
    internal unsafe static int AmdConnectionGetFileInfo(CAmdConnection* connection, wxString* filename)
    {
        return AmdConnectionFileInfoOpen(connection, filename);
    }

    internal unsafe static void FindDataDestruct(_X_FIND_DATAA* findData)
    {
        // Releases the reference-counted string whose character pointer is at byte offset 40,
        // using the same header rules as StringDestruct: -1 is never touched, and the block is
        // freed at 0.
        wxStringData* data = (wxStringData*)(*(byte**)((byte*)findData + 40) - 12);
        int references = *(int*)data;
        if (references != -1)
        {
            references = references - 1;
            *(int*)data = references;
            if (references == 0)
            {
                free(data);
            }
        }
    }

    internal unsafe static char* StringGetData(wxString* str)
    {
        return *(char**)str;
    }

    /// <summary>
    /// Adds the item nInsert times.
    /// </summary>
    internal unsafe static void ArrayPtrVoidAdd(wxArrayPtrVoid* array, void* lItem, uint nInsert)
    {
        BaseArrayPtrVoidAdd((wxBaseArrayPtrVoid*)array, lItem, nInsert);
    }

    internal unsafe static int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        // Passes all arguments unchanged to the Win32 SendMessageW, which returns only after the
        // window procedure has handled the message.
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }

    internal unsafe static _Itdb_Track* SongGetTrack(Song* p_data)
    {
        // The track pointer is stored at byte offset 48 of the song.
        return *(_Itdb_Track**)((byte*)p_data + 48);
    }

    internal unsafe static void SongSetFileName(Song* p_data, char* filename)
    {
        // The file name is a string at byte offset 44. Setting it goes through StringBaseAssign,
        // while SongGetFileName reads the raw character pointer at the same offset.
        StringBaseAssign((wxStringBase*)((byte*)p_data + 44), filename);
    }

    internal unsafe static char* SongGetFileName(Song* p_data)
    {
        return *(char**)((byte*)p_data + 44);
    }

    internal unsafe static void ddy(fa* pA)
    {
        // Frees the buffer in the first field only when that field is non-null.
        void* ptr = *(void**)pA;
        if (ptr != null)
        {
            free(ptr);
        }
    }

    internal unsafe static void dec(fb* pB)
    {
        // Same rule as ddy: the first field is freed only when it is non-null.
        void* ptr = *(void**)pB;
        if (ptr != null)
        {
            free(ptr);
        }
    }

    internal unsafe static uint HashKey(char* arKey)
    {
        uint hash = 0u;
        char* keyEnd = arKey;
        if (*arKey != 0)
        {
            do
            {
                keyEnd++;
            }
            while (*keyEnd != 0);
        }
        // Allocates three bytes per UTF-16 unit (the most UTF-8 takes for one), the converted
        // terminator and one more byte, and calloc zero-fills the buffer. With an output limit of
        // bufferSize - 1, the converted text always keeps a trailing zero.
        // Example: 3 characters give 11 bytes, with at most 10 written.
        int bufferSize = (int)((keyEnd - arKey) * 3 + 2);
        sbyte* buffer = (sbyte*)calloc((uint)bufferSize, 1u);
        if (buffer != null)
        {
            sbyte* next = buffer;
            WideCharToMultiByte(65001u, 0u, arKey, -1, buffer, bufferSize - 1, 0, 0);
            sbyte* textEnd = buffer;
            if (*buffer != 0)
            {
                do
                {
                    textEnd++;
                }
                while (*textEnd != 0);
            }
            // textEnd is now at the terminating zero of the UTF-8 text. An empty key leaves the
            // loop unrun and returns 0.
            if (buffer < textEnd)
            {
                do
                {
                    // Bytes are read as sbyte, so a UTF-8 byte of 0x80 or above is sign-extended,
                    // for example to 0xFFFFFFC3, before it is added. For the key "A" the hash is
                    // 65; for "AB" it is 65*16+66 = 1106.
                    hash = hash * 16 + (uint)*(next++);
                    uint topNibble = hash & 0xF0000000u;
                    if (topNibble != 0)
                    {
                        // When the top four bits are set, they are XORed down into bits 4 to 7,
                        // and the same XOR clears them. This keeps the hash below 0x10000000 after
                        // every step. For example, a top nibble of 0x20000000 XORs 0x20 into the
                        // low byte.
                        hash ^= topNibble >> 24 ^ topNibble;
                    }
                }
                while (next < textEnd);
            }
            free(buffer);
        }
        return hash;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool iTunesHasSpec(CiTunes* iTunes, char* specStr)
    {
        // The count is an unsigned int at byte offset 36, and the entries are four-byte strings in
        // an array whose address is at offset 40. The scan returns on the first match, so a count
        // of 0 returns false without comparing anything.
        uint index = 0u;
        if (index < *(uint*)((byte*)iTunes + 36))
        {
            byte* specs = (byte*)iTunes + 40;
            do
            {
                if (wxString_Cmp((wxString*)(index * 4 + *(byte**)specs), specStr) == 0)
                {
                    return true;
                }
                index++;
            }
            while (index < *(uint*)((byte*)iTunes + 36));
        }
        return false;
    }

    /// <summary>
    /// Keeps a managed library object reachable from native memory through a GCHandle stored as an
    /// int in the block. LibraryHandleDestruct must free it.
    /// </summary>
    internal unsafe static LibraryHandle* LibraryHandleConstruct(LibraryHandle* handle, iTlibX.iTunesLibrary library)
    {
        *(int*)handle = (int)(IntPtr)GCHandle.Alloc(library);
        return handle;
    }

    [DebuggerStepThrough]
    internal unsafe static void LibraryHandleDestruct(LibraryHandle* handle)
    {
        // Frees the handle made by LibraryHandleConstruct and zeroes the slot. This must run once
        // for each construct.
        GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)handle);
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [DebuggerStepThrough]
    internal unsafe static LibraryHandle* LibraryHandleAssign(LibraryHandle* handle, iTlibX.iTunesLibrary library)
    {
        GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)handle);
        // Swaps the target object and keeps the same handle.
        gCHandle.Target = library;
        return handle;
    }

    internal unsafe static LibraryHandle* LibraryHandleAssign(LibraryHandle* handle, LibraryHandle* source)
    {
        // Copies the target object, not the handle itself, so both handles then reference the same
        // library object and each is still freed on its own. If the source's target is not an
        // iTlibX.iTunesLibrary, the as cast stores null.
        GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)source);
        iTlibX.iTunesLibrary obj = gCHandle.Target as iTlibX.iTunesLibrary;
        GCHandle gCHandle2 = (GCHandle)new IntPtr(*(int*)handle);
        gCHandle2.Target = obj;
        return handle;
    }

    internal unsafe static iTlibX.iTunesLibrary LibraryHandleGet(LibraryHandle* handle)
    {
        // Returns the handle's target. A target of another type makes the cast throw
        // InvalidCastException.
        return (iTlibX.iTunesLibrary)((GCHandle)new IntPtr(*(int*)handle)).Target;
    }

    internal unsafe static iTlibX.iTunesLibrary LibraryHandleDeref(LibraryHandle* handle)
    {
        // Reads the target in the same way as LibraryHandleGet.
        return (iTlibX.iTunesLibrary)((GCHandle)new IntPtr(*(int*)handle)).Target;
    }

    [DebuggerStepThrough]
    internal unsafe static void PlaylistHandleDestruct(PlaylistHandle* handle)
    {
        // Frees the playlist handle and zeroes the slot, following the same pattern as the library
        // handle.
        GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)handle);
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [DebuggerStepThrough]
    internal unsafe static PlaylistHandle* PlaylistHandleAssign(PlaylistHandle* handle, iTlibX.Playlist playlist)
    {
        GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)handle);
        gCHandle.Target = playlist;
        return handle;
    }

    internal unsafe static iTlibX.Playlist PlaylistHandleGet(PlaylistHandle* handle)
    {
        // Returns the handle's target. A target of another type makes the cast throw
        // InvalidCastException.
        return (iTlibX.Playlist)((GCHandle)new IntPtr(*(int*)handle)).Target;
    }

    internal unsafe static iTlibX.Playlist PlaylistHandleDeref(PlaylistHandle* handle)
    {
        return (iTlibX.Playlist)((GCHandle)new IntPtr(*(int*)handle)).Target;
    }

    internal unsafe static sbyte* CharBufferPointer(wxCharBuffer* buffer)
    {
        return *(sbyte**)buffer;
    }

    internal unsafe static wxString* StringRemove(wxString* pStrSub, uint nStart, uint nLen)
    {
        // Removes nLen characters starting at index nStart.
        return (wxString*)StringBaseErase((wxStringBase*)pStrSub, nStart, nLen);
    }

    internal unsafe static wxString* StringAppend(wxString* pStr, [MarshalAs(UnmanagedType.U2)] char ch)
    {
        // Appends exactly one copy of ch.
        return (wxString*)StringBaseAppend((wxStringBase*)pStr, 1u, ch);
    }

    internal unsafe static void ModuleListNodeDestruct(wxwxModuleListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void ModuleListDestruct(wxModuleList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static void MenuListNodeDestruct(wxwxMenuListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void MenuListDestruct(wxMenuList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static void MenuItemListNodeDestruct(wxwxMenuItemListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void MenuItemListDestruct(wxMenuItemList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static void MenuInfoListNodeDestruct(wxwxMenuInfoListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void MenuInfoListDestruct(wxMenuInfoList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static void ToolBarToolsListNodeDestruct(wxwxToolBarToolsListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void ToolBarToolsListDestruct(wxToolBarToolsList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static void SizerItemListNodeDestruct(wxwxSizerItemListNode* node)
    {
        NodeBaseDestruct((wxNodeBase*)node);
    }

    internal unsafe static void SizerItemListDestruct(wxSizerItemList* list)
    {
        ListBaseDestruct((wxListBase*)list);
    }

    internal unsafe static void iTunesLibAdd(CiTunesLib* library, CLibSongInfo* pItem)
    {
        // Appends the item pointer once to the pointer array at the start of the library object.
        BaseArrayPtrVoidAdd((wxBaseArrayPtrVoid*)library, pItem, 1u);
    }

    [return: MarshalAs(UnmanagedType.U2)]
    internal static char HexToNum([MarshalAs(UnmanagedType.U2)] char chHex)
    {
        // The unsigned subtraction makes characters below '0' wrap to large values, so one
        // comparison checks each range. For 'b' (98): 98-48 = 50 and 98-65 = 33 both fail, while
        // 98-97 = 1 passes and gives 98-87 = 11. Any non-hex character returns '\0', the same
        // result as for '0'.
        if (chHex - 48u <= 9u)
        {
            return (char)(chHex - 48);
        }
        if (chHex - 65u <= 5u)
        {
            return (char)(chHex - 55);
        }
        if (chHex - 97u <= 5u)
        {
            return (char)(chHex - 87);
        }
        return '\0';
    }

    internal unsafe static void UnBase64(byte* szBase64, byte* szSource)
    {
        // Does nothing if either pointer is null. Otherwise the four input bytes are overwritten
        // with their 6-bit values: A-Z become 0-25, a-z 26-51, 0-9 52-61, '+' 62, '/' 63 and '='
        // 0. Any other byte is left as it is.
        if (szSource != null && szBase64 != null)
        {
            int num = 0;
            do
            {
                byte b = szBase64[num];
                if (b >= 65 && b <= 90)
                {
                    szBase64[num] = (byte)(b - 65);
                }
                else if (b >= 97 && b <= 122)
                {
                    szBase64[num] = (byte)(b - 71);
                }
                else if (b >= 48 && b <= 57)
                {
                    szBase64[num] = (byte)(b + 4);
                }
                else if (b == 43)
                {
                    szBase64[num] = 62;
                }
                else if (b == 47)
                {
                    szBase64[num] = 63;
                }
                else if (b == 61)
                {
                    szBase64[num] = 0;
                }
                num++;
            }
            while (num < 4);
            // Packs 4 six-bit values into 3 bytes. For "TWFu" the values are 19, 22, 5 and 46,
            // which give (76|1)=77, (96|1)=97 and (64|46)=110.
            byte b2 = (byte)(*szBase64 << 2);
            *szSource = b2;
            *(sbyte*)szSource = (sbyte)(szBase64[1] >> 4 | b2);
            b2 = (byte)(szBase64[1] << 4);
            szSource[1] = b2;
            *(sbyte*)(szSource + 1) = (sbyte)(szBase64[2] >> 2 | b2);
            b2 = (byte)(szBase64[2] << 6);
            szSource[2] = b2;
            *(sbyte*)(szSource + 2) = (sbyte)(szBase64[3] | b2);
            return;
        }
    }

    internal unsafe static void iTunesXmlDestruct(CiTunesXml* xml)
    {
        iTunesXmlDestructBody(xml);
        // iTunesXmlDestructBody runs before iTunesDestruct.
        iTunesDestruct(xml);
    }

    internal unsafe static void CriticalSectionLockerDestruct(wxCriticalSectionLocker* locker)
    {
        // The first field of the locker holds the address of the critical section, which is left
        // here.
        CriticalSectionLeave((wxCriticalSection*)(*(int*)locker));
    }

    internal unsafe static void iPodDetectThreadDestruct(CiPodDetectThread* thread)
    {
        // Destroying the detect thread is forwarded to the base thread destructor.
        ThreadDestruct((wxThread*)thread);
    }

    internal unsafe static void dhj(CiPodDetectThread* thread)
    {
    }

    internal unsafe static void iPhoneDetectThreadDestruct(CiPhoneDetectThread* thread)
    {
        ThreadDestruct((wxThread*)thread);
    }

    internal unsafe static void dhn(CiPhoneDetectThread* thread)
    {
    }

    internal unsafe static void* iPhoneDetectThreadEntry(CiPhoneDetectThread* thread)
    {
        // The result of IsDeviceConnected is discarded, and the thread's exit value is always
        // null.
        IsDeviceConnected();
        return null;
    }

    internal unsafe static wxSize* SizeConstruct(wxSize* size, int xx, int yy)
    {
        *(int*)size = xx;
        *(int*)((byte*)size + 4) = yy;
        return size;
    }

    internal unsafe static void EventSkip(wxEvent* evt, [MarshalAs(UnmanagedType.U1)] bool skip)
    {
        *(bool*)((byte*)evt + 32) = skip;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool WindowHasFlag(wxWindowBase* window, int flag)
    {
        // Returns true when any bit of flag is set in the style word at byte offset 204. For
        // example, flag 0x6 with style 0x2 gives true.
        if ((*(int*)((byte*)window + 204) & flag) != 0)
        {
            return true;
        }
        return false;
    }

    internal unsafe static void EvtHandlerConnect(wxEvtHandler* handler, int winid, int eventType, ObjectEventFunction func, wxObject* userData, wxEvtHandler* eventSink)
    {
        // Fills in -1 as the third argument, between winid and eventType, and forwards everything
        // else unchanged to the longer overload.
        EvtHandlerConnect(handler, winid, -1, eventType, func, userData, eventSink);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool StringNotEquals(char* s1, wxString* s2)
    {
        // The operands are swapped for wxString_Cmp, but only the comparison with 0 is used, so
        // the order does not change the result.
        return wxString_Cmp(s2, s1) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ItemBaseIsChecked(ItemBase* item)
    {
        // Any nonzero byte at offset 5 counts as checked.
        if (*((byte*)item + 5) == 0)
        {
            return false;
        }
        return true;
    }

    internal unsafe static void SongSetTrackId(Song* song, int trackId)
    {
        *(int*)((byte*)song + 56) = trackId;
    }

    internal unsafe static int ListBaseGetCount(ListBase* list)
    {
        // The element count is the int stored at byte offset 28.
        return *(int*)((byte*)list + 28);
    }

    internal unsafe static int dja(ListBase* list)
    {
        // Returns 1 for any nonzero byte at offset 36, and 0 otherwise.
        if (*((byte*)list + 36) == 0)
        {
            return 0;
        }
        return 1;
    }

    internal unsafe static _Itdb_Playlist* PlaylistGetItdbPlaylist(iPlaylist* playlist)
    {
        return *(_Itdb_Playlist**)((byte*)playlist + 48);
    }

    internal unsafe static void PhotoSetArtwork(Photo* photo, _Itdb_Artwork* pPhoto)
    {
        *(_Itdb_Artwork**)((byte*)photo + 48) = pPhoto;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool djh(CiTunes* iTunes)
    {
        // Returns the bool stored at byte offset 20.
        return *(bool*)((byte*)iTunes + 20);
    }

    internal unsafe static iCopyBotFrame* AppGetMainFrame(iCopyBotApp* app)
    {
        // The main frame pointer is stored at byte offset 104 of the app object.
        return *(iCopyBotFrame**)((byte*)app + 104);
    }

    internal static void djl()
    {
        axy = wxNewEventType();
    }

    internal static void djm()
    {
        ayj = wxNewEventType();
    }

    internal static void djn()
    {
        axv = wxNewEventType();
    }

    internal static void djo()
    {
        ayg = wxNewEventType();
    }

    internal static void djp()
    {
        ayc = wxNewEventType();
    }

    internal unsafe static CCopyed* CopyedConstruct(CCopyed* copyed)
    {
        BaseArrayPtrVoidConstruct((wxBaseArrayPtrVoid*)copyed);
        return copyed;
    }

    internal unsafe static uint CopyedGetCount(CCopyed* copyed)
    {
        // Reads the same unsigned int at offset 4 as CopyedSize, so the two methods always agree.
        return *(uint*)((byte*)copyed + 4);
    }

    internal unsafe static uint CopyedSize(CCopyed* copyed)
    {
        return *(uint*)((byte*)copyed + 4);
    }

    internal unsafe static void CopyedAdd(CCopyed* copyed, SCopyed* lItem)
    {
        // Forwards to the three-argument overload with an insert count of 1.
        CopyedAdd(copyed, lItem, 1u);
    }

    internal unsafe static void SCopyedDestruct(SCopyed* copyed)
    {
        // The first field is a string character pointer, released with the same reference-count
        // rules as StringDestruct: -1 is left alone, and the block is freed when the count reaches
        // 0.
        wxStringData* data = (wxStringData*)(*(byte**)copyed - 12);
        int references = *(int*)data;
        if (references != -1)
        {
            references = references - 1;
            *(int*)data = references;
            if (references == 0)
            {
                free(data);
            }
        }
    }

    internal unsafe static void dkf(TransferThread* thread)
    {
    }
}
