// Stand-in for the mobile device library: no device can be had here. The folder that the
// DEVICE_MEDIA_FOLDER environment variable names stands for a connected device's media; with no
// such folder, no device is connected.
internal unsafe partial class Module1
{
    private static string DeviceMediaFolder()
    {
        string folder = System.Environment.GetEnvironmentVariable("DEVICE_MEDIA_FOLDER");
        return !string.IsNullOrEmpty(folder) && System.IO.Directory.Exists(folder) ? folder : null;
    }

    internal static int AMDeviceIsConnected()
    {
        return DeviceMediaFolder() != null ? 1 : 0;
    }

    // 0 when the file is on the device, negative when it is not or no device is connected.
    internal static int AFCFileInfoOpen(string path)
    {
        string folder = DeviceMediaFolder();
        return folder != null && System.IO.File.Exists(System.IO.Path.Combine(folder, path.Replace('\\', '/').TrimStart('/'))) ? 0 : -1;
    }
}
