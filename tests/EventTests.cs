using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;
using static Module1;
using static Native;

public unsafe class EventTests
{
    private static MethodInfo[] Methods(Func<string, bool> which) =>
        typeof(Module1).GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Where(m => which(m.Name)).ToArray();

    [Fact]
    public void EveryEventTypeGetsAnIdOfItsOwn()
    {
        string[] names = "axy ayj axv ayg ayc".Split(' ').Concat(
            from kind in new[] { "Playlist", "Gui", "Item", "Frame" } from i in Enumerable.Range(1, 5) select kind + "EventType" + i).Concat(
            "ITEM_MIDDLE_CLICK DELETE_ITEM ITEM_GETTOOLTIP SELECTION_CHANGED ITEM_CHECKED".Split(' ').Select(n => "wxEVT_TREE_LIST_" + n)).ToArray();
        int[] ids = names.Select(n => (int)typeof(Module1).GetField(n, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).ToArray();
        Assert.Equal(30, ids.Concat(new[] { wxEVT_LEFT_DOWN, wxEVT_MOTION }).Distinct().Count(id => id > 0) - 2);
        djl();
        InitFrameEventType3();
        Assert.DoesNotContain(axy, ids);
        Assert.NotEqual(axy, FrameEventType3);
    }

    [Fact]
    public void HandlersAreBoundAndUnbound()
    {
        var handler = (wxEvtHandler*)Block(8);
        ObjectEventFunction func = (h, e) => { }, other = (h, e) => { };
        EvtHandlerConnect(handler, 5, 77, func, null, null);
        Assert.False(EvtHandlerDisconnect(handler, 5, -1, 77, other, null, null));
        Assert.False(EvtHandlerDisconnect(handler, 77, func, null, null));
        Assert.True(EvtHandlerDisconnect(handler, 5, -1, 77, func, null, null));
        Assert.False(EvtHandlerDisconnect(handler, 5, -1, 77, func, null, null));
        EvtHandlerConnect(handler, 78, func, null, handler);
        Assert.False(EvtHandlerDisconnect(handler, 78, func, null, null));
        Assert.True(EvtHandlerDisconnect(handler, 78, func, null, handler));
    }

    [Fact]
    public void DefaultHandlersLetTheEventGoOn()
    {
        foreach (MethodInfo m in Methods(n => n.StartsWith("GuiFrameOn") || n.StartsWith("ReplaceDialogOn") || n.StartsWith("OptionDialogOn")
            || n == "RegisterDlgOnCommand" || n == "FrameOnTimer" || n == "OptionFormOnApply"))
        {
            byte* evt = Block(64);
            m.Invoke(null, new object[] { IntPtr.Zero, (IntPtr)evt });
            Assert.True(evt[32] == 1, m.Name);
        }
        byte* e = Block(64);
        EventSkip((wxEvent*)e, true);
        Assert.Equal(1, e[32]);
        EventSkip((wxEvent*)e, false);
        Assert.Equal(0, e[32]);
    }

    [Fact]
    public void MouseAndKeyEventsAreRead()
    {
        byte* e = Block(64);
        var mouse = (wxMouseEvent*)e;
        var tests = new (int type, Func<bool> test)[] { (wxEVT_LEFT_DOWN, () => MouseEventLeftDown(mouse)), (wxEVT_LEFT_UP, () => MouseEventLeftUp(mouse)),
            (wxEVT_LEFT_DCLICK, () => MouseEventLeftDClick(mouse)), (wxEVT_MIDDLE_DOWN, () => MouseEventMiddleDown(mouse)),
            (wxEVT_RIGHT_DOWN, () => MouseEventRightDown(mouse)), (wxEVT_RIGHT_UP, () => MouseEventRightUp(mouse)), (wxEVT_MOTION, () => MouseEventMoving(mouse)) };
        foreach (var (type, _) in tests)
        {
            *(int*)(e + 12) = type;
            Assert.Equal(new[] { type }, tests.Where(t => t.test()).Select(t => t.type));
        }
        e[45] = 1;
        Assert.True(MouseEventDragging(mouse) && !MouseEventMoving(mouse) && !MouseEventLeftIsDown(mouse));
        e[44] = e[47] = 1;
        Assert.True(MouseEventLeftIsDown(mouse) && MouseEventControlDown(mouse) && !MouseEventShiftDown(mouse));
        *(int*)(e + 12) = wxEVT_LEFT_DOWN;
        Assert.False(MouseEventDragging(mouse));

        byte* k = Block(64), copy = Block(64);
        *(int*)(k + 44) = 13;
        k[49] = 1;
        *(int*)(k + 60) = 7;
        KeyEventAssign((wxKeyEvent*)copy, (wxKeyEvent*)k);
        Assert.True(KeyEventGetKeyCode((wxKeyEvent*)copy) == 13 && KeyEventShiftDown((wxKeyEvent*)copy) && !KeyEventControlDown((wxKeyEvent*)copy));
        Assert.Equal(7, *(int*)(copy + 60));
        CommandEventSetInt((wxCommandEvent*)k, 9);
        Assert.Equal(9, *(int*)(k + 40));

        wxString* text = Str("cmd");
        foreach (MethodInfo m in Methods(n => n.EndsWith("EventDestruct")))
        {
            wxString.CopyConstruct((wxString*)(k + 36), text);
            m.Invoke(null, new object[] { (IntPtr)k });
        }
        Assert.Equal(1, Refs(text));
    }

    private static int* Colour(int refData, byte value) => Ints(0, refData, 0x100, value | value << 8 | value << 16 | value << 24, value);

    [Fact]
    public void ColoursAndGeometryHoldTheirValues()
    {
        int* sharedData = Ints(0, 1), oldData = Ints(0, 2);
        int* a = Colour((int)sharedData, 5), b = Colour((int)oldData, 9);
        Assert.False(ColourEquals((wxColour*)a, (wxColour*)b));
        ColourAssign((wxColour*)b, (wxColour*)a);
        Assert.True(ColourEquals((wxColour*)a, (wxColour*)b));
        Assert.True(b[1] == (int)sharedData && sharedData[1] == 2 && oldData[1] == 1);
        ColourAssign((wxColour*)b, (wxColour*)b);
        Assert.True(sharedData[1] == 2 && b[2] == 0x100);

        int* p = Ints(1, 1, 1, 1);
        PointConstruct((wxPoint*)p);
        Assert.Equal(0, p[0] | p[1]);
        PointConstruct((wxPoint*)p, 3, 4);
        RectConstruct((wxRect*)(p + 1), 5, 6, 7, 8);
        Assert.Equal(new[] { 3, 5, 6, 7 }, new[] { p[0], p[1], p[2], p[3] });
        SizeConstruct((wxSize*)p, 10, 20);
        Assert.Equal(20, SizeGetHeight((wxSize*)p));
        IntPairConstruct((IntPair*)p);
        Assert.Equal(0, p[0] | p[1]);

        int id1 = 0, id2 = 0;
        TreeItemIdConstruct((wxTreeItemId*)&id1, (void*)44);
        Assert.True(TreeItemIdIsOk((wxTreeItemId*)&id1) && TreeItemIdToBool((wxTreeItemId*)&id1) && TreeItemIdNot((wxTreeItemId*)&id2));
        Assert.False(TreeItemIdEquals((wxTreeItemId*)&id1, (wxTreeItemId*)&id2));

        byte* item = Block(48);
        *(char**)(item + 28) = wxEmptyString;
        ListItemSetText((wxListItem*)item, Str("t"));
        ListItemSetImage((wxListItem*)item, 3);
        ListItemSetWidth((wxListItem*)item, 80);
        Assert.Equal(2 | 4 | 32, *(int*)(item + 8));
        Assert.True(Text((wxString*)(item + 28)) == "t" && *(int*)(item + 32) == 3 && *(int*)(item + 44) == 80);

        Assert.True(TreeItemAttrGetTextColour((wxTreeItemAttr*)a) == (wxColour*)a);
        byte* window = Block(208);
        *(int*)(window + 196) = 99;
        *(int*)(window + 204) = 0x11;
        Assert.True(WindowGetSizer((wxWindowBase*)window) == (wxSizer*)99 && WindowHasFlag((wxWindowBase*)window, 0x10) && !WindowHasFlag((wxWindowBase*)window, 0x2));
    }

    [DllImport("libc")] private static extern int dup(int fd);
    [DllImport("libc")] private static extern int fcntl(int fd, int command);

    [Fact]
    public void WindowsAndSystemObjectsAreTornDown()
    {
        foreach (MethodInfo m in Methods(n => new[] { "TopLevelWindowDestruct", "ButtonBaseDestruct", "CheckBoxBaseDestruct", "CheckBoxDestruct", "StaticTextBaseDestruct",
            "StaticTextDestruct", "StaticBoxBaseDestruct", "StaticBoxDestruct", "Gauge95Destruct", "GenericDirButtonDestruct", "wxScreenDC_dtor" }.Contains(n)))
        {
            int* refData = Ints(0, 2);
            int* window = Ints(0, (int)refData);
            m.Invoke(null, new object[] { (IntPtr)window });
            Assert.True(refData[1] == 1 && window[1] == 0, m.Name);
        }

        byte* obj = Block(304);
        *(int*)(obj + 48) = 7;
        *(int*)(obj + 300) = 1;
        wxTreeListRenameTimer_Stop((wxTreeListRenameTimer*)obj);
        wxTreeListMainWindow_Thaw((wxTreeListMainWindow*)obj);
        wxTreeListMainWindow_Thaw((wxTreeListMainWindow*)obj);
        Assert.Equal(0, *(int*)(obj + 48) | *(int*)(obj + 300));

        int* file = Ints(dup(2));
        Assert.NotEqual(-1, fcntl(*file, 1));
        int fd = *file;
        FileDestruct((wxFile*)file);
        Assert.True(*file == -1 && fcntl(fd, 1) == -1);

        bool saved = logEnabled;
        logEnabled = false;
        LogNullDestruct((wxLogNull*)Ints(1));
        Assert.True(logEnabled);
        logEnabled = saved;

        int* section = Ints(1);
        CriticalSectionLockerDestruct((wxCriticalSectionLocker*)Ints((int)section));
        Assert.Equal(0, *section);
        SysFolderDestruct((CSysFolder*)obj);
        StandardPathsDestruct((wxStandardPaths*)obj);
        int* thread = Ints(0, (int)Block(8));
        iPodDetectThreadDestruct((CiPodDetectThread*)thread);
        Assert.Equal(0, thread[1]);
        thread[1] = (int)Block(8);
        iPhoneDetectThreadDestruct((CiPhoneDetectThread*)thread);
        Assert.Equal(0, thread[1]);
    }
}
