using System.Diagnostics;
using Xunit;

public unsafe class StartTests
{
    [Fact]
    public void RunsOn32BitRuntimeWithModuleStarted()
    {
        Assert.Equal(4, System.IntPtr.Size);
        Assert.False(Module1.cva());
        Assert.Equal(__enative_startup_state.__initialized, Module1.__native_startup_state);
    }
}
