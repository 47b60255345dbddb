// Stand-in for the wxWidgets application start: there is no GUI event loop here, so the
// application is created, started, told that its loop ended at once, and torn down.
internal unsafe partial class Module1
{
    // wxTheApp.
    internal static int AppInstance;

    internal static int wxEntry(HINSTANCE__* hInstance, HINSTANCE__* hPrevInstance, sbyte* cmdLine, int nCmdShow)
    {
        iCopyBotApp* app = wxCreateApp();
        AppInstance = (int)app;
        int exitCode = -1;
        if (AppOnInit(app))
        {
            System.Console.Error.WriteLine("No GUI event loop here: the main loop ends at once.");
            exitCode = AppOnExit(app);
        }
        AppInstance = 0;
        delete(app);
        return exitCode;
    }
}
