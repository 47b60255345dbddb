using System;
using System.Collections.Generic;
using System.Threading;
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
        mc = 1;
    }

    private static IntPtr[] ExitList() => ExitList(mk, ml);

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
        Assert.False(cva());
        Assert.True(__native_startup_state == __enative_startup_state.__initialized && lz && mb && mf && lr == 1 && mc == 1);
        Assert.Equal(new[] { (IntPtr)(delegate*<void>)&dca, (IntPtr)(delegate*<void>)&AtExitCleanup }, ExitList());
        Assert.Empty(ExitList(__onexitbegin_app_domain, __onexitend_app_domain));
        Assert.True(axy != 0 && FrameEventType5 != 0 && wxEVT_TREE_LIST_ITEM_CHECKED != 0);
    }

    [Fact]
    public void FailingStepIsReportedWithItsText()
    {
        var support = (IntPtr)Native.Block(4);
        cvw((b.LanguageSupport*)support);
        int lastId = lastEventType;
        lastEventType = int.MaxValue;
        var failure = Assert.Throws<ModuleLoadException>(() => cvv((b.LanguageSupport*)support));
        lastEventType = lastId;
        Assert.Equal("The C++ module failed to load during appdomain initialization.\n", failure.Message);
        Assert.IsType<OverflowException>(failure.InnerException);
        Assert.Equal(1, mc);
        Restart();

        _atexit_m(&Throws);
        var primary = new Exception("primary");
        failure = Assert.Throws<ModuleLoadException>(() => cvu((b.LanguageSupport*)support, primary));
        Assert.Same(primary, failure.InnerException);
        Assert.Equal("cleanup", failure.NestedException.Message);
        cvx((b.LanguageSupport*)support);
        Restart();
    }

    [Fact]
    public void TeardownRunsOnceInReverseOrder()
    {
        ran.Clear();
        _atexit_m(&First);
        _atexit_m(&Second);
        cvt(null, EventArgs.Empty);
        cvt(null, EventArgs.Empty);
        Assert.Equal(new[] { 2, 1 }, ran);
        Assert.True(mc == 0 && !lz && !mf && !mb && mk == null && __onexitbegin_app_domain == null);
        Assert.Equal(__enative_startup_state.__uninitialized, __native_startup_state);
        cvr(null);
        Assert.True(cva());
        Restart();
        Assert.False(cva());
        Assert.Equal(__enative_startup_state.__initialized, __native_startup_state);
    }

    [Fact]
    public void ExitListLockComesAndGoesWithItsUsers()
    {
        int lockHandle = mm, users = mn;
        mm = 0;
        Assert.True(!cwj() && !cwk() && cwf() == null);
        Assert.True(cwl());
        object syncRoot = cwf();
        Assert.True(syncRoot != null && mn == 1);
        Assert.True(cwj() && Monitor.IsEntered(syncRoot));
        Assert.True(cwk() && !Monitor.IsEntered(syncRoot));
        cwi();
        Assert.Same(syncRoot, cwf());
        cwm();
        Assert.Same(syncRoot, cwf());
        cwm();
        Assert.Equal(0, mm);

        void* begin = mk, end = ml;
        uint capacity = mj;
        Assert.Equal(1, _initatexit_m());
        for (int i = 0; i < 33; i++) Assert.Equal(0, _atexit_m(&First));
        Assert.True(mj == 64 && ExitList().Length == 33);
        mk = null;
        Assert.Equal(-1, _atexit_m(&First));
        mm = lockHandle;
        mn = users;
        mk = begin;
        ml = end;
        mj = capacity;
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
            Assert.Equal(expected, cuw());
        }
        __native_dllmain_reason = dllmain;
        __native_vcclrit_reason = vcclrit;

        bool started = lz, native = mb;
        lz = false;
        Assert.True(cva());
        lz = true;
        mb = false;
        Assert.False(cva());
        __native_startup_state = __enative_startup_state.__uninitialized;
        Assert.True(cva());
        __native_startup_state = __enative_startup_state.__initialized;
        lz = started;
        mb = native;

        var support = (b.LanguageSupport*)Native.Block(4);
        cvw(support);
        int handle = *(int*)support;
        cwa((f*)support, "one");
        cwa((f*)support, "two");
        Assert.True(cwb((f*)support) == "two" && *(int*)support == handle);
        cvx(support);
        Assert.Equal(0, *(int*)support);

        Assert.Equal(typeof(Module1).Module.ModuleHandle, cwn());
        int app = AppInstance;
        AppInstance = 1234;
        var getApp = cwo((delegate*<void*>)typeof(Module1).GetMethod("wxGetApp", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).MetadataToken);
        Assert.Equal(1234, (int)getApp());
        AppInstance = app;
    }
}
