// Stand-in for the crash reporter: no report is ever sent here, it only records what is asked of it.
internal partial class Module1
{
    internal static readonly System.Collections.Generic.List<uint> crScreenshotRequests = new System.Collections.Generic.List<uint>();

    internal static int crAddScreenshot(uint flags)
    {
        crScreenshotRequests.Add(flags);
        return 0;
    }
}
