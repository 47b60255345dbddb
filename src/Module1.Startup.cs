using System;
using System.Runtime.InteropServices;

internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}

/// <summary>
/// The failure of the module's start-up; NestedException is the one thrown while cleaning up after it.
/// </summary>
internal class ModuleLoadException : Exception
{
    internal Exception NestedException;

    internal ModuleLoadException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

internal unsafe partial class Module1
{
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;
    internal static bool lz;
    internal static bool mb;
    internal static bool mf;
    internal static int lr;
    internal static int lh;
    internal static bool lm;
    internal static int lu;
    internal static int lp;
    internal static int lx;
    internal static int lk;
    internal static long mc;
    internal static int mm;
    internal static int mn;
    internal static void* mk;
    internal static void* ml;
    internal static uint mj;
    internal static void* __onexitbegin_app_domain;
    internal static void* __onexitend_app_domain;
    internal static uint __exit_list_size_app_domain;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void ModuleStart()
    {
        b.LanguageSupport languageSupport;
        cvw(&languageSupport);
        try
        {
            cvv(&languageSupport);
        }
        finally
        {
            cvx(&languageSupport);
        }
    }

    internal static void cvp(b.LanguageSupport* pLangSupport)
    {
        if (cva())
        {
            cvk(pLangSupport);
        }
        cwa((f*)pLangSupport, "The C++ module failed to load during process initialization.\n");
        _initatexit_m();
        _initatexit_app_domain();
        cwa((f*)pLangSupport, "The C++ module failed to load during appdomain initialization.\n");
        cvc(); cvd(); cve(); cvf(); cvg(); cvh(); cvi();
        djl(); djm(); djn(); djo(); djp();
        InitPlaylistEventType1(); InitPlaylistEventType2(); InitPlaylistEventType3(); InitPlaylistEventType4(); InitPlaylistEventType5();
        InitGuiEventType1(); InitGuiEventType2(); InitGuiEventType3(); InitGuiEventType4(); InitGuiEventType5();
        InitItemEventType1(); InitItemEventType2(); InitItemEventType3(); InitItemEventType4(); InitItemEventType5();
        InitFrameEventType1(); InitFrameEventType2(); InitFrameEventType3(); InitFrameEventType4(); InitFrameEventType5();
        Init_EVT_TREE_LIST_ITEM_MIDDLE_CLICK(); Init_EVT_TREE_LIST_DELETE_ITEM(); Init_EVT_TREE_LIST_ITEM_GETTOOLTIP();
        Init_EVT_TREE_LIST_SELECTION_CHANGED(); Init_EVT_TREE_LIST_ITEM_CHECKED();
        dbz();
        RegisterAtExitCleanup();
        lz = true;
        cvo(pLangSupport);
        lr = 1;
    }

    // The module's managed state lives in each domain it is loaded in, so each needs its start-up;
    // the C runtime it links is native, so native start-up is needed too.
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cuy()
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cuz()
    {
        return true;
    }

    // Native start-up, run for the default domain.
    internal static void cvb()
    {
        if (__native_startup_state == __enative_startup_state.__uninitialized)
        {
            __native_startup_state = __enative_startup_state.__initializing;
            mf = true;
            __native_startup_state = __enative_startup_state.__initialized;
        }
        mb = true;
    }

    internal static void eod(EventHandler handler)
    {
        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }

    internal static void cvs()
    {
        cvr(null);
    }

    internal static void eoa(string message, Exception innerException)
    {
        throw new ModuleLoadException(message, innerException);
    }

    internal static void eoc(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException) { NestedException = nestedException };
    }

    internal static void cwe(object value)
    {
        mm = (int)GCHandle.ToIntPtr(GCHandle.Alloc(value));
    }

    internal static object cwf()
    {
        return mm != 0 ? GCHandle.FromIntPtr(new IntPtr(mm)).Target : null;
    }

    internal static void cwg()
    {
        if (mm != 0)
        {
            GCHandle.FromIntPtr(new IntPtr(mm)).Free();
            mm = 0;
        }
    }

    internal static int _atexit_m(delegate*<void> func)
    {
        bool locked = cwj();
        try
        {
            if (mk == null)
            {
                return -1;
            }
            void** begin = (void**)_decode_pointer(mk);
            void** end = (void**)_decode_pointer(ml);
            uint count = (uint)(end - begin);
            if (count == mj)
            {
                begin = (void**)Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(mj * 2 * sizeof(void*)));
                end = begin + count;
                mj *= 2;
                mk = _encode_pointer(begin);
            }
            *end = _encode_pointer(func);
            ml = _encode_pointer(end + 1);
            return 0;
        }
        finally
        {
            if (locked)
            {
                cwk();
            }
        }
    }

    internal static void _exit_callback()
    {
        RunExitList(ref mk, ref ml);
        cwm();
    }

    internal static void _app_exit_callback()
    {
        RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }

    // Runs a list's functions last registered first, then frees the list, so it runs once.
    private static void RunExitList(ref void* encodedBegin, ref void* encodedEnd)
    {
        if (encodedBegin == null)
        {
            return;
        }
        void** begin = (void**)_decode_pointer(encodedBegin);
        void** end = (void**)_decode_pointer(encodedEnd);
        encodedBegin = null;
        encodedEnd = null;
        while (--end >= begin)
        {
            ((delegate*<void>)_decode_pointer(*end))();
        }
        Marshal.FreeHGlobal((IntPtr)begin);
    }

    internal static void dca()
    {
        // The fragment holds nothing for this at-exit function to release.
    }

    internal static void AtExitCleanup()
    {
        // The fragment holds nothing for this at-exit function to release.
    }

    internal static int Main(string[] args)
    {
        byte[] commandLine = System.Text.Encoding.UTF8.GetBytes(string.Join(" ", args) + "\0");
        fixed (byte* lpCmdLine = commandLine)
        {
            return WinMain(null, null, (sbyte*)lpCmdLine, 1);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
