using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;
using static Module1;
using static Native;

public unsafe class DeviceTests
{
    [Fact]
    public void DeviceFilesAreFoundInTheStandInFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(folder, "Music"));
        File.WriteAllText(Path.Combine(folder, "Music", "a.mp3"), "");
        var connection = (CAmdConnection*)Block(8);
        // AFCFileInfoOpen turns backslashes into slashes and drops the leading one, because
        // Path.Combine ignores the folder for a rooted path; here that gives folder/Music/a.mp3.
        wxString* there = Str("\\Music\\a.mp3"), missing = Str("\\Music\\b.mp3");
        try
        {
            // If an assert fails before the variable is cleared, finally still deletes the folder,
            // and DeviceMediaFolder then reports no device because the folder no longer exists.
            Environment.SetEnvironmentVariable("DEVICE_MEDIA_FOLDER", folder);
            Assert.True(AmdConnectionFileExists(connection, there) && AmdConnectionGetFileInfo(connection, there) >= 0);
            Assert.True(!AmdConnectionFileExists(connection, missing) && AmdConnectionGetFileInfo(connection, missing) < 0);
            Assert.True(IsDeviceConnected());
            Assert.True(iPhoneDetectThreadEntry((CiPhoneDetectThread*)Block(8)) == null);
            Environment.SetEnvironmentVariable("DEVICE_MEDIA_FOLDER", null);
            Assert.True(!AmdConnectionFileExists(connection, there) && !IsDeviceConnected());
        }
        finally
        {
            Directory.Delete(folder, true);
        }
        // The second int is the block that ThreadDestruct frees and sets to 0, which the last
        // assert checks.
        int* thread = Ints(0, (int)Block(4));
        dhj((CiPodDetectThread*)thread);
        dhn((CiPhoneDetectThread*)thread);
        dkf((TransferThread*)thread);
        iPhoneDetectThreadDestruct((CiPhoneDetectThread*)thread);
        Assert.Equal(0, thread[1]);
    }

    [Fact]
    public void MessagesAndCrashReportReachTheirStandIns()
    {
        Assert.Equal(0, SendMessage(null, 0x10u, 0u, 0));
        // The list is static and outlives each test, so it is emptied before the exact-content
        // check.
        crScreenshotRequests.Clear();
        Assert.Equal(1, CrashCallback(null));
        Assert.Equal(new[] { 0u }, crScreenshotRequests);
    }

    [DllImport("libsqlite3.so.0")] private static extern void* sqlite3_malloc(int size);

    [Fact]
    public void VirtualTablesScanFromTheFirstRow()
    {
        var modules = new (Func<IntPtr, int> filter, Func<IntPtr, int> next, Func<IntPtr, long> rowid, Func<IntPtr, int> bestIndex, Func<IntPtr, int> close, Func<IntPtr, int> disconnect)[]
        {
            (c => FirstModule_Filter((sqlite3_vtab_cursor*)c, 0, null, 0, null), c => FirstModule_Next((sqlite3_vtab_cursor*)c),
             c => { long r; FirstModule_Rowid((sqlite3_vtab_cursor*)c, &r); return r; }, v => FirstModule_BestIndex((sqlite3_vtab*)v, null),
             c => FirstModule_Close((sqlite3_vtab_cursor*)c), v => FirstModule_Disconnect((sqlite3_vtab*)v)),
            (c => SecondModule_Filter((sqlite3_vtab_cursor*)c, 0, null, 0, null), c => SecondModule_Next((sqlite3_vtab_cursor*)c),
             c => { long r; SecondModule_Rowid((sqlite3_vtab_cursor*)c, &r); return r; }, v => SecondModule_BestIndex((sqlite3_vtab*)v, null),
             c => SecondModule_Close((sqlite3_vtab_cursor*)c), v => SecondModule_Disconnect((sqlite3_vtab*)v)),
        };
        foreach (var m in modules)
        {
            var cursor = (IntPtr)sqlite3_malloc(8);
            var table = (IntPtr)sqlite3_malloc(12);
            *(int*)(cursor + 4) = 9;
            Assert.Equal(0, m.filter(cursor));
            Assert.Equal(0L, m.rowid(cursor));
            // Each Next moves one row, 0 to 1 to 2, and the second call's return and rowid are
            // checked.
            m.next(cursor);
            Assert.Equal(0, m.next(cursor));
            Assert.Equal(2L, m.rowid(cursor));
            Assert.Equal(0, m.filter(cursor) + m.bestIndex(table));
            Assert.Equal(0L, m.rowid(cursor));
            Assert.Equal(0, m.close(cursor) + m.disconnect(table));
        }
        wxSQLite3Database_CopyDbInProgress(null, Str("main"));
    }
}
