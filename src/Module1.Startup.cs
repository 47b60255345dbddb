/*
 * Runs the module's start-up when it loads and provides the at-exit and failure machinery that
 * start-up uses. ModuleStart builds a LanguageSupport on its stack, initializes it and always
 * destroys it. LanguageSupportInitializeCore runs default-domain setup when needed, sets up the
 * two at-exit lists and calls the module's static initializers in a fixed order. It then marks the
 * domain initialized and registers the uninitializer. Functions registered through _atexit_m are
 * kept as encoded pointers in a growable list and run in reverse by _exit_callback, while
 * _app_exit_callback does the same for the per-domain list. Main turns its arguments into a
 * command line for WinMain.
 */
using System;
using System.Runtime.InteropServices;
using CrtImplementationDetails;

/// <summary>
/// The progress of InitializeNative's one-time start-up.
/// </summary>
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
    internal static bool domainInitialized;
    internal static bool nativeInitialized;
    internal static bool nativeRuntimeStarted;
    internal static int uninitializerRegistered;
    internal static int unloadHandled;
    internal static bool lm;
    internal static int lu;
    internal static int lp;
    internal static int lx;
    internal static int lk;
    internal static long moduleUsers;
    internal static int exitLockHandle;
    internal static int exitLockUsers;
    internal static void* __onexitbegin_m;
    internal static void* __onexitend_m;
    internal static uint __exit_list_size;
    internal static void* __onexitbegin_app_domain;
    internal static void* __onexitend_app_domain;
    internal static uint __exit_list_size_app_domain;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void ModuleStart()
    {
        LanguageSupport languageSupport;
        LanguageSupportConstruct(&languageSupport);
        try
        {
            LanguageSupportInitialize(&languageSupport);
        }
        finally
        {
            // Runs whether or not initialization throws, so the LanguageSupport is always torn
            // down.
            LanguageSupportDestruct(&languageSupport);
        }
    }

    internal static void LanguageSupportInitializeCore(LanguageSupport* pLangSupport)
    {
        if (NeedsInitialization())
        {
            LanguageSupportInitializeDefaultDomain(pLangSupport);
        }
        // The handle at the start of LanguageSupport records which stage is under way: the process
        // message until the at-exit lists exist, and the appdomain message for the rest.
        StringHandleAssign((StringHandle*)pLangSupport, "The C++ module failed to load during process initialization.\n");
        _initatexit_m();
        _initatexit_app_domain();
        StringHandleAssign((StringHandle*)pLangSupport, "The C++ module failed to load during appdomain initialization.\n");
        InitUninitializerRegistered(); InitUnloadHandled(); cve(); cvf(); cvg(); cvh(); cvi();
        djl(); djm(); djn(); djo(); djp();
        InitPlaylistEventType1(); InitPlaylistEventType2(); InitPlaylistEventType3(); InitPlaylistEventType4(); InitPlaylistEventType5();
        InitGuiEventType1(); InitGuiEventType2(); InitGuiEventType3(); InitGuiEventType4(); InitGuiEventType5();
        InitItemEventType1(); InitItemEventType2(); InitItemEventType3(); InitItemEventType4(); InitItemEventType5();
        InitFrameEventType1(); InitFrameEventType2(); InitFrameEventType3(); InitFrameEventType4(); InitFrameEventType5();
        Init_EVT_TREE_LIST_ITEM_MIDDLE_CLICK(); Init_EVT_TREE_LIST_DELETE_ITEM(); Init_EVT_TREE_LIST_ITEM_GETTOOLTIP();
        Init_EVT_TREE_LIST_SELECTION_CHANGED(); Init_EVT_TREE_LIST_ITEM_CHECKED();
        dbz();
        RegisterAtExitCleanup();
        // domainInitialized is set only after every initializer has returned, and
        // uninitializerRegistered only after registration, so an exception part way leaves them
        // false and 0.
        domainInitialized = true;
        LanguageSupportInitializeUninitializer(pLangSupport);
        uninitializerRegistered = 1;
    }

    // The module's managed state lives in each domain it is loaded in, so each needs its start-up;
    // the C runtime it links is native, so native start-up is needed too.
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasPerDomainStartup()
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasNativeStartup()
    {
        return true;
    }

    // Native start-up, run for the default domain.
    internal static void InitializeNative()
    {
        // Only the first call moves the state from uninitialized through initializing to
        // initialized; later calls skip that and still set nativeInitialized.
        if (__native_startup_state == __enative_startup_state.__uninitialized)
        {
            __native_startup_state = __enative_startup_state.__initializing;
            nativeRuntimeStarted = true;
            __native_startup_state = __enative_startup_state.__initialized;
        }
        nativeInitialized = true;
    }

    internal static void RegisterUnloadHandler(EventHandler handler)
    {
        // The same handler goes on both events, so it may be called by whichever is raised.
        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }

    internal static void UninitializeDefaultDomain()
    {
        TearDownDefaultDomain(null);
    }

    internal static void ThrowModuleLoadException(string message, Exception innerException)
    {
        throw new ModuleLoadException(message, innerException);
    }

    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        // innerException is the primary failure and becomes InnerException; the later failure is
        // kept in NestedException.
        throw new ModuleLoadException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException) { NestedException = nestedException };
    }

    internal static void ExitLockSet(object value)
    {
        // A normal GCHandle keeps the object reachable until ExitLockFree; its value, cast to int,
        // is what ExitLockGet and ExitLockFree read, and 0 means none is held.
        exitLockHandle = (int)GCHandle.ToIntPtr(GCHandle.Alloc(value));
    }

    internal static object ExitLockGet()
    {
        // Gives null when no handle is held.
        return exitLockHandle != 0 ? GCHandle.FromIntPtr(new IntPtr(exitLockHandle)).Target : null;
    }

    internal static void ExitLockFree()
    {
        // A second call does nothing: the field is zeroed after Free, and 0 is skipped.
        if (exitLockHandle != 0)
        {
            GCHandle.FromIntPtr(new IntPtr(exitLockHandle)).Free();
            exitLockHandle = 0;
        }
    }

    internal static int _atexit_m(delegate*<void> func)
    {
        // The lock is left in finally only if it was taken, so every return, including -1,
        // releases it.
        bool locked = ExitLockEnter();
        try
        {
            // -1 means the list was never set up or was already run and cleared by RunExitList.
            if (__onexitbegin_m == null)
            {
                return -1;
            }
            void** begin = (void**)_decode_pointer(__onexitbegin_m);
            void** end = (void**)_decode_pointer(__onexitend_m);
            uint count = (uint)(end - begin);
            // A full list doubles. Example: a list of size 32 holding 32 entries is reallocated to
            // 64 slots, end is rebuilt from the new base at index 32, and the new function goes
            // there.
            if (count == __exit_list_size)
            {
                begin = (void**)Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(__exit_list_size * 2 * sizeof(void*)));
                end = begin + count;
                __exit_list_size *= 2;
                __onexitbegin_m = _encode_pointer(begin);
            }
            *end = _encode_pointer(func);
            // The pointers are stored encoded with the cookie; only the decoded values are used
            // for arithmetic.
            __onexitend_m = _encode_pointer(end + 1);
            return 0;
        }
        finally
        {
            if (locked)
            {
                ExitLockLeave();
            }
        }
    }

    internal static void _exit_callback()
    {
        RunExitList(ref __onexitbegin_m, ref __onexitend_m);
        ExitLockRelease();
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
        // The statics are cleared before any function runs. A second call then returns at once,
        // and a registration through _atexit_m during the run gets -1 instead of writing into a
        // list about to be freed.
        encodedBegin = null;
        encodedEnd = null;
        // Example: functions registered as A, B, C are called C, B, A; the slot at begin is the
        // last one called.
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
        // Arguments are joined with single spaces and no quoting, so {"a", "b c"} becomes "a b c";
        // the trailing NUL ends the C string.
        byte[] commandLine = System.Text.Encoding.UTF8.GetBytes(string.Join(" ", args) + "\0");
        // The bytes are pinned only while WinMain runs, so WinMain must not keep the pointer.
        fixed (byte* lpCmdLine = commandLine)
        {
            return WinMain(null, null, (sbyte*)lpCmdLine, 1);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declared here so the attribute on ModuleStart resolves; the compiler recognizes it by its
    /// full name and has the module run ModuleStart when it loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
