// Stand-in for wxWidgets 2.8 events, reference-counted objects and the windows' teardown. There is
// no GUI host here: a binding is recorded on its handler, and a window holds no native resources.
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static int lastEventType = 10000;

    internal static readonly int wxEVT_LEFT_DOWN = wxNewEventType();
    internal static readonly int wxEVT_LEFT_UP = wxNewEventType();
    internal static readonly int wxEVT_LEFT_DCLICK = wxNewEventType();
    internal static readonly int wxEVT_MIDDLE_DOWN = wxNewEventType();
    internal static readonly int wxEVT_RIGHT_DOWN = wxNewEventType();
    internal static readonly int wxEVT_RIGHT_UP = wxNewEventType();
    internal static readonly int wxEVT_MOTION = wxNewEventType();

    // wxLog's "logging on" flag, which wxLogNull puts back.
    internal static bool logEnabled = true;

    private static readonly Dictionary<int, List<EventBinding>> eventBindings = new Dictionary<int, List<EventBinding>>();

    private struct EventBinding
    {
        internal int Id, LastId, EventType, UserData, EventSink;
        internal ObjectEventFunction Func;
    }

    internal static int wxNewEventType()
    {
        // An id is never handed out twice: running out of ids fails.
        return checked(++lastEventType);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool MouseEventButtonIsDown(wxMouseEvent* e, int button)
    {
        byte* down = (byte*)e + 44;
        return button == -1 ? down[0] != 0 || down[1] != 0 || down[2] != 0 : button >= 1 && button <= 3 && down[button - 1] != 0;
    }

    internal static void EvtHandlerConnect(wxEvtHandler* e, int id, int lastId, int eventType, ObjectEventFunction func, wxObject* userData, wxEvtHandler* eventSink)
    {
        if (!eventBindings.TryGetValue((int)e, out List<EventBinding> bindings))
        {
            eventBindings[(int)e] = bindings = new List<EventBinding>();
        }
        bindings.Add(new EventBinding { Id = id, LastId = lastId, EventType = eventType, Func = func, UserData = (int)userData, EventSink = (int)eventSink });
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EvtHandlerDisconnect(wxEvtHandler* e, int id, int lastId, int eventType, ObjectEventFunction func, wxObject* userData, wxEvtHandler* eventSink)
    {
        if (eventBindings.TryGetValue((int)e, out List<EventBinding> bindings))
        {
            int index = bindings.FindIndex(b => b.Id == id && b.LastId == lastId && b.EventType == eventType && (func == null || b.Func == func) && b.UserData == (int)userData && b.EventSink == (int)eventSink);
            if (index != -1)
            {
                bindings.RemoveAt(index);
                return true;
            }
        }
        return false;
    }

    internal static void CommandEventDestruct(wxCommandEvent* e)
    {
        StringDestruct((wxString*)((byte*)e + 36));
    }

    // An object is {vtable, reference data}; reference data {vtable, count}, from the C runtime.
    internal static void ObjectRef(wxObject* dst, wxObject* src)
    {
        int refData = ((int*)src)[1];
        if (((int*)dst)[1] == refData)
        {
            return;
        }
        ObjectUnRef(dst);
        if (refData != 0)
        {
            ((int*)refData)[1]++;
        }
        ((int*)dst)[1] = refData;
    }

    private static void ObjectUnRef(wxObject* e)
    {
        int* refData = ((int**)e)[1];
        if (refData != null && --refData[1] == 0)
        {
            free(refData);
        }
        ((int*)e)[1] = 0;
    }

    internal static void ControlDestruct(wxControl* e)
    {
        ObjectUnRef((wxObject*)e);
    }

    internal static void TopLevelWindowMSWDestruct(wxTopLevelWindowMSW* e)
    {
        ObjectUnRef((wxObject*)e);
    }

    internal static void GaugeBaseDestruct(wxGaugeBase* e)
    {
        ObjectUnRef((wxObject*)e);
    }

    internal static void GenericFileDirButtonDestruct(wxGenericFileDirButton* e)
    {
        ObjectUnRef((wxObject*)e);
    }

    internal static void wxDC_dtor(wxDC* e)
    {
        ObjectUnRef((wxObject*)e);
    }

    // The freeze count of a window.
    private const int WindowFrozenness = 300;

    internal static void wxWindow_Thaw(wxWindow* e)
    {
        int* frozenness = (int*)((byte*)e + WindowFrozenness);
        if (*frozenness > 0)
        {
            (*frozenness)--;
        }
    }

    // A running timer holds its id at +48.
    internal static void wxTimer_Stop(wxTimer* e)
    {
        *(int*)((byte*)e + 48) = 0;
    }

    // A thread holds its internal block at +4.
    internal static void ThreadDestruct(wxThread* e)
    {
        free(((void**)e)[1]);
        ((int*)e)[1] = 0;
    }

    // A critical section holds how often it was entered.
    internal static void CriticalSectionLeave(wxCriticalSection* e)
    {
        (*(int*)e)--;
    }

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    private static extern int close(int fd);

    internal static void FileClose(wxFile* e)
    {
        if (*(int*)e != -1)
        {
            close(*(int*)e);
            *(int*)e = -1;
        }
    }

    // wxStandardPaths holds nothing to release.
    internal static void StandardPathsBaseDestruct(wxStandardPathsBase* e)
    {
    }
}
