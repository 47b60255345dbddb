internal partial class Module1
{
    /// <summary>
    /// Returns true unless the DLL entry-point reason is set, no vcclrit reason is set, and that
    /// reason is 0 or 1. Only in that case is false returned.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool cuw()
    {
        byte flag;
        byte flag2;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            flag = 0;
        }
        else
        {
            flag = 1;
        }
        if (flag == 0)
        {
            return true;
        }
        if (__native_vcclrit_reason == uint.MaxValue)
        {
            flag2 = 0;
        }
        else
        {
            flag2 = 1;
        }
        if (flag2 != 0)
        {
            return true;
        }
        if (__native_dllmain_reason == 1 || __native_dllmain_reason == 0)
        {
            return false;
        }
        return true;
    }

    internal unsafe static int cux(void* pVoid)
    {
        global::System.GC.KeepAlive(2147483647);
        return 0;
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool cva()
    {
        // True if the first condition holds and lz is not yet set, or if the second holds, mb is
        // not set and native start-up is still at state 0.
        if (cuy() && !(lz) || cuz() && !(mb) && __native_startup_state == 0)
        {
            return true;
        }
        return false;
    }

    internal static void cvc()
    {
        lr = 0;
    }

    internal static void cvd()
    {
        lh = 0;
    }

    internal static void cve()
    {
        lm = false;
    }

    internal static void cvf()
    {
        @lu = 0;
    }

    internal static void cvg()
    {
        lp = 0;
    }

    internal static void cvh()
    {
        @lx = 0;
    }

    internal static void cvi()
    {
        lk = 0;
    }

    internal unsafe static void cvk(global::b.LanguageSupport* pLangSupport)
    {
        cwa((f*)pLangSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        cvb();
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static void cvo(global::b.LanguageSupport* pLangSupport)
    {
        cwa((f*)pLangSupport, "The C++ module failed to load during registration for the unload events.\n");
        eod(cvt);
    }

    internal static void cvq()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callbacks and clears lz. Native CRT teardown (_cexit) only happens when mf is
    /// set, and mf is then cleared, so a second call does not tear down again. The start-up state
    /// is reset so a later load can initialize again.
    /// </summary>
    internal unsafe static int cvr(void* pVoid)
    {
        _exit_callback();
        lz = false;
        if (mf)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            mf = false;
        }
        mb = false;
        return 0;
    }

    [global::System.Runtime.ConstrainedExecution.PrePrepareMethodAttribute]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void cvt(object source, global::System.EventArgs arguments)
    {
        // Interlocked.Exchange on lh lets only the first caller proceed, even if the unload event
        // fires more than once. The counter mc is decremented, and cvs runs only for the last
        // user, when mc reaches 0.
        if (lr != 0 && global::System.Threading.Interlocked.Exchange(ref lh, 1) == 0)
        {
            global::System.Threading.Interlocked.Read(ref mc);
            global::System.Threading.Interlocked.Decrement(ref mc);
            bool flag = global::System.Threading.Interlocked.Read(ref mc) == 0L;
            _app_exit_callback();
            if (flag)
            {
                cvs();
            }
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    internal unsafe static void cvu(global::b.LanguageSupport* pLangSupport, global::System.Exception innerException)
    {
        try
        {
            // Failure path: the count taken in cvv is dropped here. If that was the last one, cvs
            // runs. Any exception during cleanup is passed to eoc together with the original
            // exception.
            global::System.Threading.Interlocked.Read(ref mc);
            global::System.Threading.Interlocked.Decrement(ref mc);
            bool flag = global::System.Threading.Interlocked.Read(ref mc) == 0L;
            cvq();
            if (flag)
            {
                cvs();
            }
        }
        catch (global::System.Exception ex)
        {
            eoc(innerException, ex);
        }
        catch
        {
            eoc(innerException, null);
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    internal unsafe static void cvv(global::b.LanguageSupport* pLangSupport)
    {
        // flag records whether mc was incremented, so that on failure cvu undoes only an increment
        // that really happened.
        bool flag = false;
        global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Stores the message text first, so that any failure from here on reports it.
            cwa((f*)pLangSupport, "The C++ module failed to load.\n");
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                global::System.Threading.Interlocked.Increment(ref mc);
                global::System.Threading.Interlocked.Read(ref mc);
                flag = true;
            }
            cvp(pLangSupport);
        }
        catch (global::System.Exception innerException)
        {
            if (flag)
            {
                cvu(pLangSupport, innerException);
            }
            // After cleanup, the failure is reported with the message last stored through cwa,
            // which is the text of the step that failed.
            eoa(cwb((f*)pLangSupport), innerException);
        }
        catch
        {
            if (flag)
            {
                cvu(pLangSupport, null);
            }
            eoa(cwb((f*)pLangSupport), null);
        }
    }

    internal unsafe static global::b.LanguageSupport* cvw(global::b.LanguageSupport* pLangSupport)
    {
        cvy((f*)pLangSupport);
        return pLangSupport;
    }

    internal unsafe static void cvx(global::b.LanguageSupport* pLangSupport)
    {
        cvz((f*)pLangSupport);
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static f* cvy(f* handle)
    {
        *(int*)handle = (int)(global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc(null);
        return handle;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static void cvz(f* handle)
    {
        global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle);
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static f* cwa(f* handle, string text)
    {
        // Replaces the target of the existing handle; no new handle is allocated.
        global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle);
        gCHandle.Target = text;
        return handle;
    }

    internal unsafe static string cwb(f* handle)
    {
        return (string)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle)).Target;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static global::System.ValueType cwd()
    {
        if (mm != null)
        {
            return global::System.Runtime.InteropServices.GCHandle.FromIntPtr(new global::System.IntPtr(mm)) as global::System.ValueType;
        }
        return null;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool cwh()
    {
        if (cwf() != null)
        {
            return true;
        }
        return false;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static void cwi()
    {
        // On the first use there is no lock object yet, so one is created and the use count is
        // reset. Every call then increments mn, and cwm frees the lock via cwg when the count
        // returns to 0.
        if (!(cwh() as bool? ?? false))
        {
            object syncRoot = new object();
            mm = 0;
            cwe(syncRoot);
            mn = 0;
        }
        mn += 1;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool cwj()
    {
        bool result = false;
        if (cwh() as bool? ?? false)
        {
            // Enters the lock only when it exists. The return value tells the caller whether a
            // matching cwk is needed.
            global::System.Threading.Monitor.Enter(cwf());
            result = true;
        }
        return result;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool cwk()
    {
        bool result = false;
        if (cwh() as bool? ?? false)
        {
            global::System.Threading.Monitor.Exit(cwf());
            result = true;
        }
        return result;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool cwl()
    {
        cwi();
        return cwh() as bool? ?? false;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal static void cwm()
    {
        mn -= 1;
        if (mn == 0)
        {
            cwg();
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        // Returns 0 without allocating if the lock could not be set up.
        if (cwl() == flag)
        {
            // 128 bytes hold 32 four-byte entries, which is the capacity set in mj. The begin and
            // end pointers start equal, meaning the exit list is empty; the stored pointers are
            // encoded.
            global::System.IntPtr intPtr = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            mk = (delegate*<void>*)_encode_pointer((void*)intPtr);
            ml = mk;
            mj = 32u;
            result = 1;
        }
        return result;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static int _initatexit_app_domain()
    {
        bool flag = true;
        if (cwl() == flag)
        {
            global::System.IntPtr intPtr = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer((void*)intPtr);
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        // Returns 1 even when no allocation took place.
        return 1;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal static global::System.ModuleHandle cwn()
    {
        return typeof(global::b.ThisModule).Module.ModuleHandle;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static delegate*<void*> cwo(delegate*<void*> methodToken)
    {
        // The argument is a method metadata token, not a callable address; it is resolved in this
        // module to the real function pointer.
        global::System.IntPtr functionPointer = cwn().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    /// <summary>
    /// Counts characters up to the terminating zero; a null pointer gives 0.
    /// </summary>
    internal unsafe static global::System.UInt32 wxStrlen(char* psz)
    {
        global::System.UInt32 result;
        if (psz != null)
        {
            char* ptr = psz;
            if (*psz != 0)
            {
                do
                {
                    ptr++;
                }
                while (*ptr != 0);
            }
            result = (uint)(int)(ptr - psz);
        }
        else
        {
            result = 0u;
        }
        return result;
    }

    internal unsafe static void cwp(wxCharBuffer* pC)
    {
        free(*(void**)pC);
    }

    internal unsafe static sbyte* cwq(wxCharBuffer* pC)
    {
        return *(sbyte**)pC;
    }

    internal unsafe static wxString* cwt(wxString* pS)
    {
        *(char**)pS = wxEmptyString;
        return pS;
    }

    internal unsafe static wxString* cwt(wxString* pS, wxString* pStringSrc)
    {
        wxStringBase_ctor((wxStringBase*)pS, (wxStringBase*)pStringSrc);
        return pS;
    }

    internal unsafe static wxString* cwt(wxString* pS, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U2)] char ch, global::System.UInt32 nRepeat)
    {
        cws((wxStringBase*)pS, nRepeat, ch);
        return pS;
    }

    internal unsafe static void cwv(wxString* pS)
    {
        StringTruncate(pS, 0u);
    }

    internal unsafe static char* cwx(wxString* pS)
    {
        return *(char**)pS;
    }

    internal unsafe static wxString* cwy(wxString* pStr, char* p)
    {
        return (wxString*)eui((wxStringBase*)pStr, p);
    }

    internal unsafe static wxString* cxa(wxString* pStr, char* sz)
    {
        char* ptr = sz;
        global::System.UInt32 num;
        // Computes the length the same way as wxStrlen (null gives 0), then assigns that many
        // characters.
        if (ptr != null)
        {
            char* ptr2 = ptr;
            if (*sz != 0)
            {
                do
                {
                    ptr2++;
                }
                while (*ptr2 != 0);
            }
            num = (uint)(int)(ptr2 - ptr);
        }
        else
        {
            num = 0u;
        }
        eug((wxStringBase*)pStr, num, sz, num);
        return pStr;
    }

    internal unsafe static void cxb(wxString* pS)
    {
        // A wxString points at its character data; the header with the reference count sits 12
        // bytes before it. A count of -1 marks a shared static string that is never counted or
        // freed; otherwise the count is decremented and the block freed when it reaches 0.
        wxStringData* ptr = (wxStringData*)(*(byte**)pS - 12);
        int num = *(int*)ptr;
        if (num != -1)
        {
            num = num - 1;
            *(int*)ptr = num;
            if (num == 0)
            {
                free(ptr);
            }
        }
    }

    internal unsafe static wxString* cwy(wxString* pStrDest, wxString* pStrSrc)
    {
        StringAssign((wxStringBase*)pStrDest, (wxStringBase*)pStrSrc);
        return pStrDest;
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool cxc(wxString* s1, char* s2)
    {
        // True when the strings compare equal.
        return wxString_Cmp(s1, s2) == 0;
    }

    internal unsafe static wxArrayString* cxe(wxArrayString* pArraySrc)
    {
        eoo(pArraySrc, false);
        return pArraySrc;
    }

    internal unsafe static void cxl(wxObjectListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void cxn(wxStringListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void cxp(wxStringList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static wxArrayPtrVoid* cxq(wxArrayPtrVoid* pArrayPtr)
    {
        eqe((wxBaseArrayPtrVoid*)pArrayPtr);
        return pArrayPtr;
    }

    internal unsafe static void cxr(wxArrayPtrVoid* pArrayPtr)
    {
        BaseArrayPtrVoidDestruct((wxBaseArrayPtrVoid*)pArrayPtr);
    }

    internal unsafe static void cxw(wxwxGDIImageHandlerListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void cxy(wxGDIImageHandlerList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static void cyf(wxNotifyEvent* evt)
    {
        cyd((wxCommandEvent*)evt);
    }

    internal unsafe static void cyh(wxScrollEvent* evt)
    {
        cyd((wxCommandEvent*)evt);
    }

    internal unsafe static void czg(wxChildFocusEvent* evt)
    {
        cyd((wxCommandEvent*)evt);
    }

    internal unsafe static void daq(wxWindowCreateEvent* evt)
    {
        cyd((wxCommandEvent*)evt);
    }

    internal unsafe static void das(wxWindowDestroyEvent* evt)
    {
        cyd((wxCommandEvent*)evt);
    }

    internal unsafe static void daw(wxClipboardTextEvent* evt)
    {
        cyd((wxCommandEvent*)evt);
    }

    internal unsafe static void day(wxContextMenuEvent* evt)
    {
        cyd((wxCommandEvent*)evt);
    }

    internal unsafe static void dbi(wxWindowListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void dbk(wxWindowList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static void dbm(wxFile* file)
    {
        euu(file);
    }

    internal unsafe static void dbn(wxLogNull* logNull)
    {
        // Puts the logging state saved in the object back.
        cug = *(bool*)logNull;
    }

    internal unsafe static void dbv(wxwxZipEntryList_Node* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void dbx(wxZipEntryList_* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static int dby(C_ItemList* itemList)
    {
        // Item count stored at offset 4.
        return *(int*)((byte*)itemList + 4);
    }

    internal unsafe static void dbz()
    {
        // Registers dca to run at module exit.
        _atexit_m(&dca);
    }

    internal unsafe static void dci(CSysFolder* sysFolder)
    {
        epa((wxStandardPathsBase*)sysFolder);
    }

    internal unsafe static void dck(wxStandardPaths* paths)
    {
        epa((wxStandardPathsBase*)paths);
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool dcx(CAmdConnection* connection, wxString* filename)
    {
        // Succeeds for any result of 0 or more from dcn; negative results mean failure.
        return dcn(connection, filename) >= 0;
    }

    internal unsafe static int dcy(CAmdConnection* connection, wxString* filename)
    {
        return dcn(connection, filename);
    }

    internal unsafe static void ddk(_X_FIND_DATAA* findData)
    {
        // The string is held at offset 40 of the find-data block. Its reference-counted header
        // sits 12 bytes before the character pointer; -1 means a static string that is never
        // released.
        wxStringData* ptr = (wxStringData*)(*(byte**)((byte*)findData + 40) - 12);
        int num = *(int*)ptr;
        if (num != -1)
        {
            num = num - 1;
            *(int*)ptr = num;
            if (num == 0)
            {
                free(ptr);
            }
        }
    }

    internal unsafe static char* ddp(wxString* str)
    {
        return *(char**)str;
    }

    internal unsafe static void ddr(wxArrayPtrVoid* array, void* lItem, global::System.UInt32 nInsert)
    {
        euz((wxBaseArrayPtrVoid*)array, lItem, nInsert);
    }

    internal unsafe static int SendMessage(HWND__* hWnd, uint Msg, global::System.UInt32 wParam, int lParam)
    {
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }

    /// <summary>
    /// Song fields: the track pointer is at offset 48 and the file name string at offset 44.
    /// </summary>
    internal unsafe static _Itdb_Track* dds(Song* p_data)
    {
        return *(_Itdb_Track**)((byte*)p_data + 48);
    }

    internal unsafe static void ddt(Song* p_data, char* filename)
    {
        eui((wxStringBase*)((byte*)p_data + 44), filename);
    }

    internal unsafe static char* ddu(Song* p_data)
    {
        return *(char**)((byte*)p_data + 44);
    }

    internal unsafe static void ddy(fa* pA)
    {
        void* ptr = *(void**)pA;
        if (ptr != null)
        {
            free(ptr);
        }
    }

    internal unsafe static void dec(fb* pB)
    {
        void* ptr = *(void**)pB;
        if (ptr != null)
        {
            free(ptr);
        }
    }

    /// <summary>
    /// Hashes a null-terminated UTF-16 key. Returns 0 for an empty key or when the buffer
    /// allocation fails. The key must not be null, because it is read before any check.
    /// </summary>
    internal unsafe static global::System.UInt32 dee(char* arKey)
    {
        global::System.UInt32 num = 0u;
        char* ptr = arKey;
        if (*arKey != 0)
        {
            do
            {
                ptr++;
            }
            while (*ptr != 0);
        }
        // Allocates three bytes per UTF-16 unit (the most UTF-8 takes for one), the converted
        // terminator and one more byte, and calloc zero-fills the buffer. With an output limit of
        // num2 - 1, the converted text always keeps a trailing zero.
        // Example: 3 characters give 11 bytes, with at most 10 written.
        int num2 = (int)((ptr - arKey) * 3 + 2);
        global::System.UInt32 uiSize = (uint)num2;
        sbyte* ptr2 = (sbyte*)calloc(uiSize, 1u);
        if (ptr2 != null)
        {
            sbyte* ptr3 = ptr2;
            // 65001 is the UTF-8 code page, so the hash is computed over UTF-8 bytes, not UTF-16
            // units.
            WideCharToMultiByte(65001u, 0u, arKey, -1, ptr2, num2 - 1, 0, 0);
            sbyte* ptr4 = ptr2;
            if (*ptr2 != 0)
            {
                do
                {
                    ptr4++;
                }
                while (*ptr4 != 0);
            }
            // Pointer to the terminating zero of the UTF-8 text. An empty key leaves the loop
            // unrun and returns 0.
            sbyte* ptr5 = ptr4 - ptr2 + ptr2;
            if (ptr2 < ptr5)
            {
                do
                {
                    // Shift-and-add hash: the running value is multiplied by 16 and the next byte
                    // added. When the top nibble becomes set, it is folded back into the low bits
                    // and cleared, so the value stays below 2^28. Example: "A" (65) gives 65, and
                    // "AB" gives 65*16+66 = 1106.
                    num = num * 16 + (uint)*(ptr3++);
                    global::System.UInt32 num3 = num & 0xF0000000u;
                    if (num3 != 0)
                    {
                        num ^= num3 >> 24 ^ num3;
                    }
                }
                while (ptr3 < ptr5);
            }
            free(ptr2);
        }
        return num;
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool dej(CiTunes* iTunes, char* specStr)
    {
        global::System.UInt32 num = 0u;
        // Linear search through the string array: the count is at offset 36 and the array pointer
        // at 40, with 4-byte entries. Returns true on the first exact match; an empty array gives
        // false.
        if (num < *(uint*)((byte*)iTunes + 36))
        {
            byte* ptr = (byte*)iTunes + 40;
            do
            {
                if (wxString_Cmp((wxString*)(num * 4 + *(byte**)ptr), specStr) == 0)
                {
                    return true;
                }
                num++;
            }
            while (num < *(uint*)((byte*)iTunes + 36));
        }
        return false;
    }

    /// <summary>
    /// Keeps a managed library object reachable from native memory through a GCHandle stored as an
    /// int in the block. dew must free it.
    /// </summary>
    internal unsafe static fc* deu(fc* handle, iTlibX.iTunesLibrary library)
    {
        *(int*)handle = (int)(global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc(library);
        return handle;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static void dew(fc* handle)
    {
        global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle);
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static fc* dex(fc* handle, iTlibX.iTunesLibrary library)
    {
        global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle);
        gCHandle.Target = library;
        return handle;
    }

    internal unsafe static fc* dex(fc* handle, fc* source)
    {
        // Copies only the target object from source into this block's own handle; both handles
        // stay separate and each must be freed.
        global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)source);
        iTlibX.iTunesLibrary obj = gCHandle.Target as iTlibX.iTunesLibrary;
        global::System.Runtime.InteropServices.GCHandle gCHandle2 = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle);
        gCHandle2.Target = obj;
        return handle;
    }

    internal unsafe static iTlibX.iTunesLibrary dey(fc* handle)
    {
        return (iTlibX.iTunesLibrary)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle)).Target;
    }

    internal unsafe static iTlibX.iTunesLibrary dez(fc* handle)
    {
        return (iTlibX.iTunesLibrary)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle)).Target;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static void dfa(fd* handle)
    {
        global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle);
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    internal unsafe static fd* dfb(fd* handle, iTlibX.Playlist playlist)
    {
        global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle);
        gCHandle.Target = playlist;
        return handle;
    }

    internal unsafe static iTlibX.Playlist dfc(fd* handle)
    {
        return (iTlibX.Playlist)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle)).Target;
    }

    internal unsafe static iTlibX.Playlist dfd(fd* handle)
    {
        return (iTlibX.Playlist)((global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)handle)).Target;
    }

    internal unsafe static sbyte* dfe(wxCharBuffer* buffer)
    {
        return *(sbyte**)buffer;
    }

    internal unsafe static wxString* dfh(wxString* pStrSub, global::System.UInt32 nStart, global::System.UInt32 nLen)
    {
        return (wxString*)ewp((wxStringBase*)pStrSub, nStart, nLen);
    }

    internal unsafe static wxString* cxa(wxString* pStr, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U2)] char ch)
    {
        return (wxString*)StringBaseAppend((wxStringBase*)pStr, 1u, ch);
    }

    internal unsafe static void dfj(wxwxModuleListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void dfl(wxModuleList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static void dft(wxwxMenuListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void dfv(wxMenuList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static void dfx(wxwxMenuItemListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void dfz(wxMenuItemList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static void dgb(wxwxMenuInfoListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void dgd(wxMenuInfoList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static void dgh(wxwxToolBarToolsListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void dgj(wxToolBarToolsList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static void dgl(wxwxSizerItemListNode* node)
    {
        esw((wxNodeBase*)node);
    }

    internal unsafe static void dgn(wxSizerItemList* list)
    {
        esz((wxListBase*)list);
    }

    internal unsafe static void dgq(CiTunesLib* library, CLibSongInfo* pItem)
    {
        // The library is used as a pointer array; one entry is inserted per call.
        euz((wxBaseArrayPtrVoid*)library, pItem, 1u);
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U2)]
    internal static char HexToNum([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U2)] char chHex)
    {
        // The unsigned subtraction wraps characters below '0' to large values, so a single
        // comparison checks the range. Returns 0-15 for 0-9, A-F or a-f; any other character also
        // returns 0, so invalid input cannot be told apart from '0'.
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

    /// <summary>
    /// Decodes one 4-character Base64 group from szBase64 into 3 bytes at szSource. The input is
    /// overwritten in place with its 6-bit values. Nothing is done if either pointer is null.
    /// </summary>
    internal unsafe static void UnBase64(byte* szBase64, byte* szSource)
    {
        if (szSource != null && szBase64 != null)
        {
            int num = 0;
            do
            {
                byte b = szBase64[num];
                if (b >= 65 && b <= 90)
                {
                    // 'A'-'Z' become 0-25, 'a'-'z' become 26-51 (b - 71), '0'-'9' become 52-61 (b
                    // + 4), '+' becomes 62 and '/' becomes 63. Padding '=' becomes 0, so padded
                    // groups yield zero bits. Any other byte is left as it is.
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
            // Joins the four 6-bit values into 24 bits. Example: "TWFu" gives 19,22,5,46, which
            // produce bytes 77, 97, 110. Each byte is first written with its high part and then
            // overwritten with the combined value.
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

    internal unsafe static void dgy(CiTunesXml* xml)
    {
        dgz(xml);
        // dgz runs before dha.
        dha(xml);
    }

    internal unsafe static void dhc(wxCriticalSectionLocker* locker)
    {
        // The locker's first field points at the critical section, which is left here.
        ewz((wxCriticalSection*)(*(int*)locker));
    }

    internal unsafe static void dhi(CiPodDetectThread* thread)
    {
        ewv((wxThread*)thread);
    }

    internal unsafe static void dhj(CiPodDetectThread* thread)
    {
    }

    internal unsafe static void dhm(CiPhoneDetectThread* thread)
    {
        ewv((wxThread*)thread);
    }

    internal unsafe static void dhn(CiPhoneDetectThread* thread)
    {
    }

    internal unsafe static void* dho(CiPhoneDetectThread* thread)
    {
        dda();
        return null;
    }

    internal unsafe static wxSize* dhp(wxSize* size, int xx, int yy)
    {
        *(int*)size = xx;
        *(int*)((byte*)size + 4) = yy;
        return size;
    }

    internal unsafe static void dhq(wxEvent* evt, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool skip)
    {
        *(bool*)((byte*)evt + 32) = skip;
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool dhs(wxWindowBase* window, int flag)
    {
        // True if any bit of flag is set in the window's style word at offset 204.
        if ((*(int*)((byte*)window + 204) & flag) != 0)
        {
            return true;
        }
        return false;
    }

    internal unsafe static void dij(wxEvtHandler* handler, int winid, int eventType, ObjectEventFunction func, wxObject* userData, wxEvtHandler* eventSink)
    {
        // Passes -1 as the last id, so the handler is bound to the single id winid, not a range.
        EvtHandlerConnect(handler, winid, -1, eventType, func, userData, eventSink);
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool cxd(char* s1, wxString* s2)
    {
        // True when the strings differ.
        return wxString_Cmp(s2, s1) != 0;
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool dix(ItemBase* item)
    {
        if (*((byte*)item + 5) == 0)
        {
            return false;
        }
        return true;
    }

    internal unsafe static void diy(Song* song, int trackId)
    {
        *(int*)((byte*)song + 56) = trackId;
    }

    internal unsafe static int diz(ListBase* list)
    {
        return *(int*)((byte*)list + 28);
    }

    internal unsafe static int dja(ListBase* list)
    {
        // Converts the byte at offset 36 into 0 or 1.
        if (*((byte*)list + 36) == 0)
        {
            return 0;
        }
        return 1;
    }

    internal unsafe static _Itdb_Playlist* djb(iPlaylist* playlist)
    {
        return *(_Itdb_Playlist**)((byte*)playlist + 48);
    }

    internal unsafe static void dje(Photo* photo, _Itdb_Artwork* pPhoto)
    {
        *(_Itdb_Artwork**)((byte*)photo + 48) = pPhoto;
    }

    [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool djh(CiTunes* iTunes)
    {
        return *(bool*)((byte*)iTunes + 20);
    }

    internal unsafe static iCopyBotFrame* dji(iCopyBotApp* app)
    {
        return *(iCopyBotFrame**)((byte*)app + 104);
    }

    internal static void djl()
    {
        // Each event type id is allocated at run time, so it is only valid after this has run.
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

    internal unsafe static CCopyed* djq(CCopyed* copyed)
    {
        eqe((wxBaseArrayPtrVoid*)copyed);
        return copyed;
    }

    internal unsafe static global::System.UInt32 djr(CCopyed* copyed)
    {
        // Element count of the array, at offset 4.
        return *(uint*)((byte*)copyed + 4);
    }

    internal unsafe static global::System.UInt32 djs(CCopyed* copyed)
    {
        return *(uint*)((byte*)copyed + 4);
    }

    internal unsafe static void dju(CCopyed* copyed, SCopyed* lItem)
    {
        // Adds a single copy record.
        dkb(copyed, lItem, 1u);
    }

    internal unsafe static void dka(SCopyed* copyed)
    {
        // The first field is a wxString character pointer. Its header, 12 bytes earlier, carries
        // the reference count: -1 is never touched, and a count dropping to 0 frees the header
        // block.
        wxStringData* ptr = (wxStringData*)(*(byte**)copyed - 12);
        int num = *(int*)ptr;
        if (num != -1)
        {
            num = num - 1;
            *(int*)ptr = num;
            if (num == 0)
            {
                free(ptr);
            }
        }
    }

    internal unsafe static void dkf(TransferThread* thread)
    {
    }
}
