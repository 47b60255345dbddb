/*
 * Provides small helpers for a wxWidgets GUI that work on native memory. The path helpers edit
 * wide-character strings in place: each first measures the string up to its NUL terminator, then
 * scans forward or backward and writes back into the same buffer, so callers must pass writable,
 * terminated memory. Most other helpers read, write or build structs at fixed byte offsets, or
 * pass destruction to a base type, so each agrees with only one memory layout; changing a struct
 * means changing every offset that touches it. The Init*EventType methods fill static event-type
 * ids, which must be set before any Connect uses them. ItemBaseSetChecked keeps the global
 * checked-size and checked-song totals in step with each item's checked flag.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Replaces, in place, every separator, colon, wildcard, quote, angle bracket, pipe and control
    /// character (iswcntrl nonzero) with '_' and returns how many it replaced. A null pointer
    /// returns 0 and changes nothing. For example "a:b?c" becomes "a_b_c" and the result is 2.
    /// </summary>
    internal static unsafe int MyPathCleanupSpec(char* fileName)
    {
        int replaced = 0;
        if (fileName == null)
            return replaced;

        int length = 0;
        while (fileName[length] != '\0')
            length++;

        // Cases that break fall through to the replacement below, while 'continue' skips it, so
        // only non-control characters outside the listed set stay unchanged.
        for (int i = 0; i < length; i++)
        {
            char c = fileName[i];
            switch (c)
            {
                case '\\':
                case '/':
                case ':':
                case '*':
                case '?':
                case '"':
                case '<':
                case '>':
                case '|':
                    break;
                default:
                    if (iswcntrl(c) == 0)
                        continue;
                    break;
            }
            fileName[i] = '_';
            replaced++;
        }
        return replaced;
    }

    /// <summary>
    /// Walks back from the terminator to the last '\' or '/' and returns a pointer just past it,
    /// into the same buffer. For example "C:\Music\a.mp3" yields "a.mp3". The scan stops only at a
    /// separator.
    /// </summary>
    internal static unsafe char* PathFindFileName(char* fileName)
    {
        int length = 0;
        if (fileName != null)
        {
            while (fileName[length] != '\0')
                length++;
        }

        int i = length;
        char c;
        do
        {
            i--;
            c = fileName[i];
        } while (c != '\\' && c != '/');
        return fileName + i + 1;
    }

    /// <summary>
    /// Scans back from the end and returns a pointer to the last '.' in the final path component,
    /// or null if a separator comes first. "d.x\song.mp3" gives ".mp3", while "d.x\song" gives null
    /// because the '\' is reached before any dot.
    /// </summary>
    internal static unsafe char* PathFindExtension(char* fileName)
    {
        int length = 0;
        if (fileName != null)
        {
            while (fileName[length] != '\0')
                length++;
        }

        int i = length;
        while (true)
        {
            i--;
            char c = fileName[i];
            if (c == '\\' || c == '/')
                return null;
            if (c == '.')
                return fileName + i;
        }
    }

    /// <summary>
    /// Uses the same backward scan as PathFindExtension but cuts the string in place by writing a
    /// terminator over the dot: "dir\a.b.mp3" becomes "dir\a.b". If a separator comes before any
    /// dot, the string is left unchanged.
    /// </summary>
    internal static unsafe void PathRemoveExtension(char* fileName)
    {
        int length = 0;
        if (fileName != null)
        {
            while (fileName[length] != '\0')
                length++;
        }

        int i = length;
        while (true)
        {
            i--;
            char c = fileName[i];
            if (c == '\\' || c == '/')
                return;
            if (c == '.')
            {
                fileName[i] = '\0';
                return;
            }
        }
    }

    /// <summary>
    /// Edits a name in place and returns the pointer it was given. Leading spaces become '_' rather
    /// than being removed, trailing spaces are cut with terminators, and a leading '.' becomes '_'.
    /// For example "  a b " becomes "__a b" and ".x" becomes "_x".
    /// </summary>
    internal static unsafe char* Trim(char* fileName)
    {
        int length = 0;
        if (fileName != null)
        {
            while (fileName[length] != '\0')
                length++;
        }

        int end = length;
        // An empty string returns here, before any index below is read.
        if (length < 1)
            return fileName;

        // After the leading run is replaced, index 0 is never a space, and that stops the trailing
        // loop below before it passes the start. An all-space string becomes all '_', and the
        // trailing check then finds no space at its end.
        if (fileName[0] == ' ')
        {
            int i = 0;
            do
            {
                fileName[i] = '_';
                i++;
            } while (fileName[i] == ' ');
        }

        if (fileName[length - 1] == ' ')
        {
            // end tracks the new length, and each pass clears one trailing space, so "ab  "
            // finishes with end equal to 2.
            do
            {
                fileName[end - 1] = '\0';
                end--;
            } while (fileName[end - 1] == ' ');
        }

        // Only a name that began with '.' reaches this replacement, and the end > 0 test skips it
        // for a name with no characters left.
        if (end > 0 && fileName[0] == '.')
            fileName[0] = '_';
        return fileName;
    }

    /// <summary>
    /// Stores the wxEmptyString pointer in the first pointer-sized field and returns the same
    /// address.
    /// </summary>
    internal static unsafe SCopyed* SCopyedConstruct(SCopyed* e)
    {
        *(char**)e = wxEmptyString;
        return e;
    }

    internal static unsafe void* PhotoDeletingDestruct(Photo* e, uint flags)
    {
        PhotoDestruct(e);
        if ((flags & 1u) != 0u)
            @delete((void*)e);
        return (void*)e;
    }

    /// <summary>
    /// Typed wrapper that casts the list, the previous node and the string to their untyped base
    /// forms, inserts through ListBaseInsert, and casts the new node back.
    /// </summary>
    internal static unsafe wxStringListNode* StringListInsert(wxStringListBase* e, wxStringListNode* prev, char* item)
    {
        return (wxStringListNode*)ListBaseInsert((wxListBase*)e, (wxNodeBase*)prev, (void*)item);
    }

    /// <summary>
    /// Reads the sizer pointer stored at byte offset 196 of the window.
    /// </summary>
    internal static unsafe wxSizer* WindowGetSizer(wxWindowBase* e)
    {
        return *(wxSizer**)((byte*)e + 196);
    }

    /// <summary>
    /// Stores the raw item handle in the first field, which TreeItemIdIsOk, TreeItemIdEquals and
    /// TreeItemIdNot later read back as an int.
    /// </summary>
    internal static unsafe wxTreeItemId* TreeItemIdConstruct(wxTreeItemId* e, void* pItem)
    {
        *(void**)e = pItem;
        return e;
    }

    /// <summary>
    /// Stores the pointer at byte offset 32, overwriting the old value without freeing it.
    /// </summary>
    internal static unsafe void ListBaseSetData(ListBase* e, void* p)
    {
        *(void**)((byte*)e + 32) = p;
    }

    /// <summary>
    /// Resets the playlist to empty: it zeroes the counters and flags, truncates the string at
    /// offset 16 to length 0, and releases the heap buffers at offsets 24 and 52.
    /// </summary>
    internal static unsafe void PlaylistClear(iPlaylist* e)
    {
        *(int*)((byte*)e + 44) = 0;
        *(int*)((byte*)e + 48) = 0;
        *(sbyte*)((byte*)e + 20) = 0;
        StringTruncate((wxString*)((byte*)e + 16), 0u);
        *(int*)((byte*)e + 8) = 0;
        *(int*)((byte*)e + 12) = 0;
        *(int*)((byte*)e + 4) = 0;
        *(sbyte*)e = 0;
        *(int*)((byte*)e + 32) = 0;
        // Each buffer is freed before its pointer slot and the int beside it are zeroed, so a
        // second clear passes null to free, which free ignores.
        free(*(void**)((byte*)e + 24));
        *(int*)((byte*)e + 28) = 0;
        *(int*)((byte*)e + 24) = 0;
        free(*(void**)((byte*)e + 52));
        *(int*)((byte*)e + 56) = 0;
        *(int*)((byte*)e + 52) = 0;
    }

    /// <summary>
    /// Takes a fresh event-type id from wxNewEventType and keeps it in the static field. Each Init
    /// method here must run before its type is connected or sent.
    /// </summary>
    internal static void InitPlaylistEventType1()
    {
        PlaylistEventType1 = wxNewEventType();
    }

    internal static void InitPlaylistEventType2()
    {
        PlaylistEventType2 = wxNewEventType();
    }

    internal static void InitPlaylistEventType3()
    {
        PlaylistEventType3 = wxNewEventType();
    }

    internal static void InitPlaylistEventType4()
    {
        PlaylistEventType4 = wxNewEventType();
    }

    internal static void InitPlaylistEventType5()
    {
        PlaylistEventType5 = wxNewEventType();
    }

    /// <summary>
    /// Passes destruction to the int-array base type through a pointer cast.
    /// </summary>
    internal static unsafe void ArrayIntDestruct(wxArrayInt* e)
    {
        BaseArrayIntDestruct((wxBaseArrayInt*)e);
    }

    /// <summary>
    /// The default point is (0, 0), with x at offset 0 and y at offset 4, the same layout
    /// RectConstruct uses for its first two fields.
    /// </summary>
    internal static unsafe wxPoint* PointConstruct(wxPoint* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static unsafe wxPoint* PointConstruct(wxPoint* e, int x, int y)
    {
        *(int*)e = x;
        *(int*)((byte*)e + 4) = y;
        return e;
    }

    /// <summary>
    /// Passes -1 as both the first and the last id, which wxWidgets reads as wxID_ANY, so the
    /// handler matches this event type from any id.
    /// </summary>
    internal static unsafe void EvtHandlerConnect(wxEvtHandler* e, int eventType, ObjectEventFunction func, wxObject* userData, wxEvtHandler* eventSink)
    {
        EvtHandlerConnect(e, -1, -1, eventType, func, userData, eventSink);
    }

    /// <summary>
    /// Disconnects using the same any-id range, so it matches only handlers connected that way, and
    /// returns the base call's result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EvtHandlerDisconnect(wxEvtHandler* e, int eventType, ObjectEventFunction func, wxObject* userData, wxEvtHandler* eventSink)
    {
        return EvtHandlerDisconnect(e, -1, -1, eventType, func, userData, eventSink);
    }

    /// <summary>
    /// These destructors only cast to a base type and call its destructor; the control types here
    /// all end in ControlDestruct.
    /// </summary>
    internal static unsafe void TopLevelWindowDestruct(wxTopLevelWindow* e)
    {
        TopLevelWindowMSWDestruct((wxTopLevelWindowMSW*)e);
    }

    internal static unsafe void ButtonBaseDestruct(wxButtonBase* e)
    {
        ControlDestruct((wxControl*)e);
    }

    internal static unsafe void CheckBoxBaseDestruct(wxCheckBoxBase* e)
    {
        ControlDestruct((wxControl*)e);
    }

    internal static unsafe void CheckBoxDestruct(wxCheckBox* e)
    {
        ControlDestruct((wxControl*)e);
    }

    internal static unsafe void ListBoxItemsArrayDestruct(wxListBoxItemsArray* e)
    {
        BaseArrayPtrVoidDestruct((wxBaseArrayPtrVoid*)e);
    }

    internal static unsafe void StaticTextBaseDestruct(wxStaticTextBase* e)
    {
        ControlDestruct((wxControl*)e);
    }

    internal static unsafe void StaticTextDestruct(wxStaticText* e)
    {
        ControlDestruct((wxControl*)e);
    }

    internal static unsafe void StaticBoxBaseDestruct(wxStaticBoxBase* e)
    {
        ControlDestruct((wxControl*)e);
    }

    internal static unsafe void StaticBoxDestruct(wxStaticBox* e)
    {
        ControlDestruct((wxControl*)e);
    }

    internal static unsafe void GenericDirButtonDestruct(wxGenericDirButton* e)
    {
        GenericFileDirButtonDestruct((wxGenericFileDirButton*)e);
    }

    /// <summary>
    /// Sets the byte at offset 32 of the event to 1 and does nothing else. Every GuiFrame,
    /// ReplaceDialog, OptionDialog and RegisterDlg handler below, and FrameOnTimer, repeats this
    /// body, so a change to the event layout has to be made in all of them.
    /// </summary>
    internal static unsafe void GuiFrameOnActivate(GUIFrame* e, wxActivateEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnClose(GUIFrame* e, wxCloseEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnSetFocus(GUIFrame* e, wxFocusEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnSize(GUIFrame* e, wxSizeEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand1(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand2(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand3(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand4(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand5(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand6(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand7(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnSize2(GUIFrame* e, wxSizeEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnTree1(GUIFrame* e, wxTreeEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnTree2(GUIFrame* e, wxTreeEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnTree3(GUIFrame* e, wxTreeEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand8(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand9(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnCommand10(GUIFrame* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnList1(GUIFrame* e, wxListEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnList2(GUIFrame* e, wxListEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnMouse(GUIFrame* e, wxMouseEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnList3(GUIFrame* e, wxListEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnHtmlLink1(GUIFrame* e, wxHtmlLinkEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnHtmlLink2(GUIFrame* e, wxHtmlLinkEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void GuiFrameOnSize3(GUIFrame* e, wxSizeEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void ReplaceDialogOnInitDialog(ReplaceDialog* e, wxInitDialogEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void ReplaceDialogOnCommand1(ReplaceDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void ReplaceDialogOnCommand2(ReplaceDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void ReplaceDialogOnCommand3(ReplaceDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void ReplaceDialogOnCommand4(ReplaceDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void ReplaceDialogOnCommand5(ReplaceDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void OptionDialogOnInitDialog(OptionDialog* e, wxInitDialogEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void OptionDialogOnCommand1(OptionDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void OptionDialogOnCommand2(OptionDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void OptionDialogOnCommand3(OptionDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void OptionDialogOnCommand4(OptionDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void OptionDialogOnCommand5(OptionDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void OptionDialogOnCommand6(OptionDialog* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    /// <summary>
    /// Like the playlist ids, each GUI event id is set once from wxNewEventType before it is used.
    /// </summary>
    internal static void InitGuiEventType1()
    {
        GuiEventType1 = wxNewEventType();
    }

    internal static void InitGuiEventType2()
    {
        GuiEventType2 = wxNewEventType();
    }

    internal static void InitGuiEventType3()
    {
        GuiEventType3 = wxNewEventType();
    }

    internal static void InitGuiEventType4()
    {
        GuiEventType4 = wxNewEventType();
    }

    internal static void InitGuiEventType5()
    {
        GuiEventType5 = wxNewEventType();
    }

    /// <summary>
    /// Adds a screenshot through crAddScreenshot with flag 0 and returns 1 on every call, whatever
    /// the screenshot call did.
    /// </summary>
    internal static unsafe int CrashCallback(void* e)
    {
        crAddScreenshot(0u);
        return 1;
    }

    /// <summary>
    /// Returns the global application instance cast to the app type, with no type check.
    /// </summary>
    internal static unsafe iCopyBotApp* wxGetApp()
    {
        return (iCopyBotApp*)AppInstance;
    }

    /// <summary>
    /// Passes the Windows entry arguments straight to wxEntry, which runs the application, and
    /// returns its result as the exit code.
    /// </summary>
    internal static unsafe int WinMain(HINSTANCE__* hInstance, HINSTANCE__* hPrevInstance, sbyte* lpCmdLine, int nCmdShow)
    {
        return wxEntry(hInstance, hPrevInstance, lpCmdLine, nCmdShow);
    }

    /// <summary>
    /// Zeroes both ints of the pair and returns the same pointer.
    /// </summary>
    internal static unsafe IntPair* IntPairConstruct(IntPair* e)
    {
        *(int*)((byte*)e + 4) = 0;
        *(int*)e = 0;
        return e;
    }

    /// <summary>
    /// The height is the second int of the size, at offset 4.
    /// </summary>
    internal static unsafe int SizeGetHeight(wxSize* e)
    {
        return *(int*)((byte*)e + 4);
    }

    /// <summary>
    /// Stores the integer payload at offset 40 of the command event.
    /// </summary>
    internal static unsafe void CommandEventSetInt(wxCommandEvent* e, int i)
    {
        *(int*)((byte*)e + 40) = i;
    }

    internal static unsafe void AcceleratorArrayDestruct(wxAcceleratorArray* e)
    {
        BaseArrayPtrVoidDestruct((wxBaseArrayPtrVoid*)e);
    }

    internal static unsafe void Gauge95Destruct(wxGauge95* e)
    {
        GaugeBaseDestruct((wxGaugeBase*)e);
    }

    /// <summary>
    /// An id is valid when its first field is nonzero; TreeItemIdToBool and TreeItemIdNot read the
    /// same field, so the three always agree.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TreeItemIdIsOk(wxTreeItemId* e)
    {
        return *(int*)e != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TreeItemIdToBool(wxTreeItemId* e)
    {
        return *(int*)e != 0;
    }

    /// <summary>
    /// Compares the two handles as ints, so two invalid ids (both 0) compare equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TreeItemIdEquals(wxTreeItemId* i1, wxTreeItemId* i2)
    {
        return *(int*)i1 == *(int*)i2;
    }

    /// <summary>
    /// ORs bit 2 into the mask at offset 8 to mark the text as set, then assigns the string at
    /// offset 28. The image and width setters follow the same pattern with bits 4 and 32. Bits are
    /// only ever added, so an item reused across calls keeps every field marked.
    /// </summary>
    internal static unsafe void ListItemSetText(wxListItem* e, wxString* text)
    {
        *(int*)((byte*)e + 8) |= 2;
        StringAssign((wxStringBase*)((byte*)e + 28), (wxStringBase*)text);
    }

    internal static unsafe void ListItemSetImage(wxListItem* e, int image)
    {
        *(int*)((byte*)e + 8) |= 4;
        *(int*)((byte*)e + 32) = image;
    }

    internal static unsafe void ListItemSetWidth(wxListItem* e, int width)
    {
        *(int*)((byte*)e + 8) |= 32;
        *(int*)((byte*)e + 44) = width;
    }

    /// <summary>
    /// Changes the totals only when the checked flag at offset 5 actually changes, and only for
    /// items whose flag at offset 4 is set, adding or subtracting the size stored at offset 0.
    /// Example: an unchecked song of size 4000 checked twice: the first call adds 4000 and one
    /// song, the second finds it already checked and does nothing. Any nonzero bChecked counts as
    /// checked.
    /// </summary>
    internal static unsafe void ItemBaseSetChecked(ItemBase* e, int bChecked)
    {
        byte* isSong = (byte*)e + 4;
        byte* isChecked = (byte*)e + 5;
        if (bChecked != 0)
        {
            if (*isChecked == 0)
            {
                if (*isSong != 0)
                {
                    // The int size is added as unsigned, so the total wraps around on overflow
                    // instead of failing.
                    g_checkedSize += (uint)*(int*)e;
                    g_checkedSongs++;
                }
                *isChecked = 1;
            }
        }
        else if (*isChecked != 0)
        {
            if (*isSong != 0)
            {
                // This mirrors the add above, so checking and then unchecking the same item
                // returns both totals to their starting values.
                g_checkedSize -= (uint)*(int*)e;
                g_checkedSongs--;
            }
            *isChecked = 0;
        }
    }

    /// <summary>
    /// The item event ids follow the same one-time wxNewEventType setup.
    /// </summary>
    internal static void InitItemEventType1()
    {
        ItemEventType1 = wxNewEventType();
    }

    internal static void InitItemEventType2()
    {
        ItemEventType2 = wxNewEventType();
    }

    internal static void InitItemEventType3()
    {
        ItemEventType3 = wxNewEventType();
    }

    internal static void InitItemEventType4()
    {
        ItemEventType4 = wxNewEventType();
    }

    internal static void InitItemEventType5()
    {
        ItemEventType5 = wxNewEventType();
    }

    internal static unsafe void RegisterDlgOnCommand(RegisterDlg* e, wxCommandEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    internal static unsafe void FrameOnTimer(iCopyBotFrame* e, wxTimerEvent* @event)
    {
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    /// <summary>
    /// Reads the column index at offset 72 and writes 0 to the byte at offset 56 for columns 0 and
    /// 7; any other column leaves the event unchanged.
    /// </summary>
    internal static unsafe void FrameOnListColBeginDrag1(iCopyBotFrame* e, wxListEvent* @event)
    {
        int column = *(int*)((byte*)@event + 72);
        if (column == 0 || column == 7)
            *(sbyte*)((byte*)@event + 56) = 0;
    }

    /// <summary>
    /// Same test, but for column 1 only.
    /// </summary>
    internal static unsafe void FrameOnListColBeginDrag2(iCopyBotFrame* e, wxListEvent* @event)
    {
        if (*(int*)((byte*)@event + 72) == 1)
            *(sbyte*)((byte*)@event + 56) = 0;
    }

    /// <summary>
    /// The int at frame offset 504 selects the list passed to ListCheckAll and ListCheckSelected;
    /// true checks the items and false unchecks them.
    /// </summary>
    internal static unsafe void FrameOnCheckAll(iCopyBotFrame* e, wxCommandEvent* @event)
    {
        ListCheckAll(*(int*)((byte*)e + 504), true);
    }

    /// <summary>
    /// Writes to byte 57 whether the list has any items and sets byte 59 to 1 on every call. The
    /// Selected variants test the selected count instead.
    /// </summary>
    internal static unsafe void FrameOnUpdateCheckAll(iCopyBotFrame* e, wxUpdateUIEvent* @event)
    {
        *(bool*)((byte*)@event + 57) = ListGetItemCount(*(int*)((byte*)e + 504)) > 0;
        *(sbyte*)((byte*)@event + 59) = 1;
    }

    internal static unsafe void FrameOnCheckSelected(iCopyBotFrame* e, wxCommandEvent* @event)
    {
        ListCheckSelected(*(int*)((byte*)e + 504), true);
    }

    internal static unsafe void FrameOnUpdateCheckSelected(iCopyBotFrame* e, wxUpdateUIEvent* @event)
    {
        *(bool*)((byte*)@event + 57) = ListGetSelectedCount(*(int*)((byte*)e + 504)) > 0;
        *(sbyte*)((byte*)@event + 59) = 1;
    }

    internal static unsafe void FrameOnUncheckAll(iCopyBotFrame* e, wxCommandEvent* @event)
    {
        ListCheckAll(*(int*)((byte*)e + 504), false);
    }

    internal static unsafe void FrameOnUpdateUncheckAll(iCopyBotFrame* e, wxUpdateUIEvent* @event)
    {
        *(bool*)((byte*)@event + 57) = ListGetItemCount(*(int*)((byte*)e + 504)) > 0;
        *(sbyte*)((byte*)@event + 59) = 1;
    }

    internal static unsafe void FrameOnUncheckSelected(iCopyBotFrame* e, wxCommandEvent* @event)
    {
        ListCheckSelected(*(int*)((byte*)e + 504), false);
    }

    internal static unsafe void FrameOnUpdateUncheckSelected(iCopyBotFrame* e, wxUpdateUIEvent* @event)
    {
        *(bool*)((byte*)@event + 57) = ListGetSelectedCount(*(int*)((byte*)e + 504)) > 0;
        *(sbyte*)((byte*)@event + 59) = 1;
    }

    /// <summary>
    /// Frees the item storage in the first field when it is not null, but leaves the pointer as it
    /// was, so the list must not be used afterwards.
    /// </summary>
    internal static unsafe void ItemListDestruct(C_ItemList* e)
    {
        void* items = *(void**)e;
        if (items != null)
            free(items);
    }

    /// <summary>
    /// The frame event ids are set up the same way as the other event ids.
    /// </summary>
    internal static void InitFrameEventType1()
    {
        FrameEventType1 = wxNewEventType();
    }

    internal static void InitFrameEventType2()
    {
        FrameEventType2 = wxNewEventType();
    }

    internal static void InitFrameEventType3()
    {
        FrameEventType3 = wxNewEventType();
    }

    internal static void InitFrameEventType4()
    {
        FrameEventType4 = wxNewEventType();
    }

    internal static void InitFrameEventType5()
    {
        FrameEventType5 = wxNewEventType();
    }

    /// <summary>
    /// Empty handler: the command is received and nothing changes.
    /// </summary>
    internal static unsafe void OptionFormOnCommand(COptionForm* e, wxCommandEvent* @event)
    {
    }

    /// <summary>
    /// Updates the form first and then sets the event byte at offset 32, the same byte the other
    /// handlers set.
    /// </summary>
    internal static unsafe void OptionFormOnApply(COptionForm* e, wxCommandEvent* @event)
    {
        OptionFormUpdate(e);
        *(sbyte*)((byte*)@event + 32) = 1;
    }

    /// <summary>
    /// Frees the buffer pointer held in the first field; free ignores null.
    /// </summary>
    internal static unsafe void WCharBufferDestruct(wxWCharBuffer* e)
    {
        free(*(void**)e);
    }

    /// <summary>
    /// Registers AtExitCleanup through _atexit_m so it runs at process exit.
    /// </summary>
    internal static unsafe void RegisterAtExitCleanup()
    {
        _atexit_m((delegate*<void>)&AtExitCleanup);
    }

    /// <summary>
    /// The mouse predicates compare the event type at offset 12 with a wx event-type constant, or
    /// read one state byte at offset 44, 47 or 48.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventLeftDown(wxMouseEvent* e)
    {
        return *(int*)((byte*)e + 12) == wxEVT_LEFT_DOWN;
    }

    /// <summary>
    /// The key code is the int at offset 44 of the key event.
    /// </summary>
    internal static unsafe int KeyEventGetKeyCode(wxKeyEvent* e)
    {
        return *(int*)((byte*)e + 44);
    }

    /// <summary>
    /// When the two colours differ, it shares the other colour's reference-counted data, then
    /// copies the int at offset 8 and the five bytes from 12 to 16. Self-assignment skips the
    /// reference step, and the copies just write the same values back.
    /// </summary>
    internal static unsafe wxColour* ColourAssign(wxColour* e, wxColour* other)
    {
        if (e != other)
            ObjectRef((wxObject*)e, (wxObject*)other);
        *(int*)((byte*)e + 8) = *(int*)((byte*)other + 8);
        *((byte*)e + 12) = *((byte*)other + 12);
        *((byte*)e + 13) = *((byte*)other + 13);
        *((byte*)e + 14) = *((byte*)other + 14);
        *((byte*)e + 15) = *((byte*)other + 15);
        *((byte*)e + 16) = *((byte*)other + 16);
        return e;
    }

    /// <summary>
    /// Appends count copies of ch to whatever the string already holds; a count of 0 leaves it
    /// unchanged.
    /// </summary>
    internal static unsafe wxString* StringConstructRepeat(wxString* e, [MarshalAs(UnmanagedType.U2)] char ch, uint count)
    {
        StringBaseAppend((wxStringBase*)e, count, ch);
        return e;
    }

    /// <summary>
    /// The element count is the int at offset 4, read as unsigned.
    /// </summary>
    internal static unsafe uint BaseArrayPtrVoidGetCount(wxBaseArrayPtrVoid* e)
    {
        return (uint)*(int*)((byte*)e + 4);
    }

    internal static unsafe void ArrayShortDestruct(wxArrayShort* e)
    {
        BaseArrayShortDestruct((wxBaseArrayShort*)e);
    }

    /// <summary>
    /// Stores x, y, width and height at offsets 0, 4, 8 and 12, with no check on the values.
    /// </summary>
    internal static unsafe wxRect* RectConstruct(wxRect* e, int x, int y, int width, int height)
    {
        *(int*)e = x;
        *(int*)((byte*)e + 4) = y;
        *(int*)((byte*)e + 8) = width;
        *(int*)((byte*)e + 12) = height;
        return e;
    }

    /// <summary>
    /// Compares only the five bytes from offset 12 to 16; the int at offset 8 that ColourAssign
    /// also copies plays no part, and the order of the tests does not change the result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ColourEquals(wxColour* e, wxColour* colour)
    {
        return *((byte*)e + 12) == *((byte*)colour + 12)
            && *((byte*)e + 13) == *((byte*)colour + 13)
            && *((byte*)e + 15) == *((byte*)colour + 15)
            && *((byte*)e + 14) == *((byte*)colour + 14)
            && *((byte*)e + 16) == *((byte*)colour + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventControlDown(wxMouseEvent* e)
    {
        return *((byte*)e + 47) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventShiftDown(wxMouseEvent* e)
    {
        return *((byte*)e + 48) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventMiddleDown(wxMouseEvent* e)
    {
        return *(int*)((byte*)e + 12) == wxEVT_MIDDLE_DOWN;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventRightDown(wxMouseEvent* e)
    {
        return *(int*)((byte*)e + 12) == wxEVT_RIGHT_DOWN;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventLeftUp(wxMouseEvent* e)
    {
        return *(int*)((byte*)e + 12) == wxEVT_LEFT_UP;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventRightUp(wxMouseEvent* e)
    {
        return *(int*)((byte*)e + 12) == wxEVT_RIGHT_UP;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventLeftDClick(wxMouseEvent* e)
    {
        return *(int*)((byte*)e + 12) == wxEVT_LEFT_DCLICK;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventLeftIsDown(wxMouseEvent* e)
    {
        return *((byte*)e + 44) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventDragging(wxMouseEvent* e)
    {
        // Dragging means a motion event with any button down (-1 selects any button).
        // MouseEventMoving is the same test with no button down, so a motion event passes exactly
        // one of the two.
        return *(int*)((byte*)e + 12) == wxEVT_MOTION && MouseEventButtonIsDown(e, -1);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MouseEventMoving(wxMouseEvent* e)
    {
        return *(int*)((byte*)e + 12) == wxEVT_MOTION && !MouseEventButtonIsDown(e, -1);
    }

    /// <summary>
    /// The key modifier bytes are at offsets 48 and 49, which are not where the mouse event keeps
    /// them.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool KeyEventControlDown(wxKeyEvent* e)
    {
        return *((byte*)e + 48) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool KeyEventShiftDown(wxKeyEvent* e)
    {
        return *((byte*)e + 49) != 0;
    }

    /// <summary>
    /// Copies the listed key-event fields between offsets 36 and 63 one at a time; the fields
    /// before offset 36 are not touched, so e keeps its own earlier state.
    /// </summary>
    internal static unsafe wxKeyEvent* KeyEventAssign(wxKeyEvent* e, wxKeyEvent* evt)
    {
        *(int*)((byte*)e + 36) = *(int*)((byte*)evt + 36);
        *(int*)((byte*)e + 40) = *(int*)((byte*)evt + 40);
        *(int*)((byte*)e + 44) = *(int*)((byte*)evt + 44);
        *((byte*)e + 48) = *((byte*)evt + 48);
        *((byte*)e + 49) = *((byte*)evt + 49);
        *((byte*)e + 50) = *((byte*)evt + 50);
        *((byte*)e + 51) = *((byte*)evt + 51);
        *((byte*)e + 52) = *((byte*)evt + 52);
        *(int*)((byte*)e + 56) = *(int*)((byte*)evt + 56);
        *(int*)((byte*)e + 60) = *(int*)((byte*)evt + 60);
        *(ushort*)((byte*)e + 54) = *(ushort*)((byte*)evt + 54);
        return e;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TreeItemIdNot(wxTreeItemId* e)
    {
        return *(int*)e == 0;
    }

    /// <summary>
    /// The text colour is the first member of the attribute, so the attribute pointer itself is
    /// returned as a colour pointer.
    /// </summary>
    internal static unsafe wxColour* TreeItemAttrGetTextColour(wxTreeItemAttr* e)
    {
        return (wxColour*)e;
    }

    /// <summary>
    /// The column width and alignment are the ints at offsets 12 and 16 of the column info.
    /// </summary>
    internal static unsafe int ColumnInfoGetWidth(wxTreeListColumnInfo* e)
    {
        return *(int*)((byte*)e + 12);
    }

    internal static unsafe int ColumnInfoGetAlignment(wxTreeListColumnInfo* e)
    {
        return *(int*)((byte*)e + 16);
    }

    /// <summary>
    /// Returns the header window pointer stored at offset 336 of the control.
    /// </summary>
    internal static unsafe wxTreeListHeaderWindow* TreeListCtrlGetHeaderWindow(wxTreeListCtrl* e)
    {
        return *(wxTreeListHeaderWindow**)((byte*)e + 336);
    }

    internal static unsafe void ArrayTreeListItemsDestruct(wxArrayTreeListItems* e)
    {
        BaseArrayPtrVoidDestruct((wxBaseArrayPtrVoid*)e);
    }

    /// <summary>
    /// The element storage pointer is at offset 8, and adding index steps over whole pointers, so
    /// index 2 gives the address of the third slot. There is no range check, so index must be below
    /// the count at offset 4.
    /// </summary>
    internal static unsafe wxTreeListItem** ArrayTreeListItemsItem(wxArrayTreeListItems* e, uint index)
    {
        return *(wxTreeListItem***)((byte*)e + 8) + index;
    }

    /// <summary>
    /// Handles the erase event with an empty body, so this handler paints no background.
    /// </summary>
    internal static unsafe void HeaderWindowOnEraseBackground(wxTreeListHeaderWindow* e, wxEraseEvent* @event)
    {
    }

    internal static unsafe int HeaderWindowGetWidth(wxTreeListHeaderWindow* e)
    {
        return *(int*)((byte*)e + 364);
    }

    /// <summary>
    /// Copies the root id from offset 456 into the caller's result and returns that same pointer.
    /// </summary>
    internal static unsafe wxTreeItemId* MainWindowGetRootItem(wxTreeListMainWindow* e, wxTreeItemId* result)
    {
        *(int*)result = *(int*)((byte*)e + 456);
        return result;
    }

    internal static unsafe void MainWindowOnEraseBackground(wxTreeListMainWindow* e, wxEraseEvent* @event)
    {
    }

    /// <summary>
    /// Empty handler: losing mouse capture resets nothing here.
    /// </summary>
    internal static unsafe void MainWindowOnCaptureLost(wxTreeListMainWindow* e, wxMouseCaptureLostEvent* @event)
    {
    }

    internal static unsafe int MainWindowGetIndent(wxTreeListMainWindow* e)
    {
        return *(int*)((byte*)e + 436);
    }

    /// <summary>
    /// True when the int at offset 552 is nonzero, or when the style at offset 204 has bit 1 or bit
    /// 16 set (mask 17). For example, a style of 16 alone gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MainWindowHasButtons(wxTreeListMainWindow* e)
    {
        return *(int*)((byte*)e + 552) != 0 || (*(int*)((byte*)e + 204) & 17) != 0;
    }

    /// <summary>
    /// Returns the text array pointer stored at offset 24 as it is, not a copy of the strings.
    /// </summary>
    internal static unsafe wxString* TreeListItemGetTexts(wxTreeListItem* e)
    {
        return *(wxString**)((byte*)e + 24);
    }

    /// <summary>
    /// The item's x position is the int at offset 68.
    /// </summary>
    internal static unsafe int TreeListItemGetX(wxTreeListItem* e)
    {
        return *(int*)((byte*)e + 68);
    }
}
