using System;
using System.Collections.Generic;
using System.Threading;
using CrtImplementationDetails;
using Xunit;
using static Module1;

public unsafe class ModuleTests
{
    private static readonly List<int> ran = new List<int>();
    private static void First() => ran.Add(1);
    private static void Second() => ran.Add(2);
    private static void Throws() => throw new InvalidOperationException("cleanup");

    // Starts the module again as its load does, with the one user the program is.
    private static void Restart()
    {
        ModuleStart();
        moduleUsers = 1;
    }

    private static IntPtr[] ExitList() => ExitList(__onexitbegin_m, __onexitend_m);

    private static IntPtr[] ExitList(void* begin, void* end)
    {
        void** first = (void**)_decode_pointer(begin), last = (void**)_decode_pointer(end);
        var entries = new IntPtr[last - first];
        for (int i = 0; i < entries.Length; i++) entries[i] = (IntPtr)_decode_pointer(first[i]);
        return entries;
    }

    [Fact]
    public void ModuleStartsOnLoad()
    {
        Assert.False(NeedsInitialization());
        Assert.True(__native_startup_state == __enative_startup_state.__initialized && domainInitialized && nativeInitialized && nativeRuntimeStarted && uninitializerRegistered == 1 && moduleUsers == 1);
        Assert.Equal(new[] { (IntPtr)(delegate*<void>)&dca, (IntPtr)(delegate*<void>)&AtExitCleanup }, ExitList());
        Assert.Empty(ExitList(__onexitbegin_app_domain, __onexitend_app_domain));
        Assert.True(axy != 0 && FrameEventType5 != 0 && wxEVT_TREE_LIST_ITEM_CHECKED != 0);
    }

    [Fact]
    public void FailingStepIsReportedWithItsText()
    {
        var support = (IntPtr)Native.Block(4);
        LanguageSupportConstruct((LanguageSupport*)support);
        int lastId = lastEventType;
        lastEventType = int.MaxValue;
        var failure = Assert.Throws<ModuleLoadException>(() => LanguageSupportInitialize((LanguageSupport*)support));
        lastEventType = lastId;
        Assert.Equal("The C++ module failed to load during appdomain initialization.\n", failure.Message);
        Assert.IsType<OverflowException>(failure.InnerException);
        Assert.Equal(1, moduleUsers);
        Restart();

        _atexit_m(&Throws);
        var primary = new Exception("primary");
        failure = Assert.Throws<ModuleLoadException>(() => LanguageSupportCleanup((LanguageSupport*)support, primary));
        Assert.Same(primary, failure.InnerException);
        Assert.Equal("cleanup", failure.NestedException.Message);
        LanguageSupportDestruct((LanguageSupport*)support);
        Restart();
    }

    [Fact]
    public void TeardownRunsOnceInReverseOrder()
    {
        ran.Clear();
        _atexit_m(&First);
        _atexit_m(&Second);
        DomainUnload(null, EventArgs.Empty);
        DomainUnload(null, EventArgs.Empty);
        Assert.Equal(new[] { 2, 1 }, ran);
        Assert.True(moduleUsers == 0 && !domainInitialized && !nativeRuntimeStarted && !nativeInitialized && __onexitbegin_m == null && __onexitbegin_app_domain == null);
        Assert.Equal(__enative_startup_state.__uninitialized, __native_startup_state);
        TearDownDefaultDomain(null);
        Assert.True(NeedsInitialization());
        Restart();
        Assert.False(NeedsInitialization());
        Assert.Equal(__enative_startup_state.__initialized, __native_startup_state);
    }

    [Fact]
    public void ExitListLockComesAndGoesWithItsUsers()
    {
        int lockHandle = exitLockHandle, users = exitLockUsers;
        exitLockHandle = 0;
        Assert.True(!ExitLockEnter() && !ExitLockLeave() && ExitLockGet() == null);
        Assert.True(ExitLockAlloc());
        object syncRoot = ExitLockGet();
        Assert.True(syncRoot != null && exitLockUsers == 1);
        Assert.True(ExitLockEnter() && Monitor.IsEntered(syncRoot));
        Assert.True(ExitLockLeave() && !Monitor.IsEntered(syncRoot));
        ExitLockAddRef();
        Assert.Same(syncRoot, ExitLockGet());
        ExitLockRelease();
        Assert.Same(syncRoot, ExitLockGet());
        ExitLockRelease();
        Assert.Equal(0, exitLockHandle);

        void* begin = __onexitbegin_m, end = __onexitend_m;
        uint capacity = __exit_list_size;
        Assert.Equal(1, _initatexit_m());
        for (int i = 0; i < 33; i++) Assert.Equal(0, _atexit_m(&First));
        Assert.True(__exit_list_size == 64 && ExitList().Length == 33);
        __onexitbegin_m = null;
        Assert.Equal(-1, _atexit_m(&First));
        exitLockHandle = lockHandle;
        exitLockUsers = users;
        __onexitbegin_m = begin;
        __onexitend_m = end;
        __exit_list_size = capacity;
    }

    [Fact]
    public void ConditionsAndHandlesHold()
    {
        uint dllmain = __native_dllmain_reason, vcclrit = __native_vcclrit_reason;
        var cases = new (uint, uint, bool)[] { (uint.MaxValue, uint.MaxValue, true), (1, uint.MaxValue, false), (0, uint.MaxValue, false), (2, uint.MaxValue, true), (1, 0, true) };
        foreach (var (d, v, expected) in cases)
        {
            __native_dllmain_reason = d;
            __native_vcclrit_reason = v;
            Assert.Equal(expected, IsSafeForManagedCode());
        }
        __native_dllmain_reason = dllmain;
        __native_vcclrit_reason = vcclrit;

        bool started = domainInitialized, native = nativeInitialized;
        domainInitialized = false;
        Assert.True(NeedsInitialization());
        domainInitialized = true;
        nativeInitialized = false;
        Assert.False(NeedsInitialization());
        __native_startup_state = __enative_startup_state.__uninitialized;
        Assert.True(NeedsInitialization());
        __native_startup_state = __enative_startup_state.__initialized;
        domainInitialized = started;
        nativeInitialized = native;

        var support = (LanguageSupport*)Native.Block(4);
        LanguageSupportConstruct(support);
        int handle = *(int*)support;
        StringHandleAssign((StringHandle*)support, "one");
        StringHandleAssign((StringHandle*)support, "two");
        Assert.True(StringHandleGet((StringHandle*)support) == "two" && *(int*)support == handle);
        LanguageSupportDestruct(support);
        Assert.Equal(0, *(int*)support);

        Assert.Equal(typeof(Module1).Module.ModuleHandle, ThisModuleHandle());
        int app = AppInstance;
        AppInstance = 1234;
        var getApp = ResolveMethod((delegate*<void*>)typeof(Module1).GetMethod("wxGetApp", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).MetadataToken);
        Assert.Equal(1234, (int)getApp());
        AppInstance = app;
    }
}
