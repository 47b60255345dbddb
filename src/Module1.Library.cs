/*
 * Holds the application's shared state, creates and tears down the main frame, and works on the
 * frame's song list, plus a few destructors and device queries. AppOnInit allocates the frame and
 * an empty list, stores the list in the frame and records the frame in mainFrame. AppOnExit must
 * come after it: it takes the list back from the frame and frees the list, its highlight array and
 * the frame. The list's first word points to an array of row item pointers, and its word at +8
 * points to one byte per row marking highlighted rows. The check and count routines walk rows up
 * to ListGetItemCount, and CountCheckedItems leaves its totals in g_checkedSize and
 * g_checkedSongs.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Sum of the first int of each item CountCheckedItems counts; unchecked uint addition wraps
    /// past uint.MaxValue.
    /// </summary>
    internal static uint g_checkedSize;
    internal static int g_checkedSongs;
    /// <summary>
    /// Set by AppOnInit and cleared to null by AppOnExit.
    /// </summary>
    internal static iCopyBotFrame* mainFrame;
    internal static int sortColumn;
    internal static int sortDirection;
    internal static int axy, ayj, axv, ayg, ayc;
    internal static int PlaylistEventType1, PlaylistEventType2, PlaylistEventType3, PlaylistEventType4, PlaylistEventType5;
    internal static int GuiEventType1, GuiEventType2, GuiEventType3, GuiEventType4, GuiEventType5;
    internal static int ItemEventType1, ItemEventType2, ItemEventType3, ItemEventType4, ItemEventType5;
    internal static int FrameEventType1, FrameEventType2, FrameEventType3, FrameEventType4, FrameEventType5;

    internal static iCopyBotApp* wxCreateApp()
    {
        // 108 zeroed bytes; AppOnInit stores the frame pointer at +104, the last word of this
        // block.
        return (iCopyBotApp*)calloc(108u, 1u);
    }

    /// <summary>
    /// Creates the main frame with an empty song list. The list is a C_ItemList of ItemBase rows
    /// followed by a byte array at +8 that marks the highlighted rows; the frame holds it at +104
    /// and +504.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AppOnInit(iCopyBotApp* app)
    {
        // 508 zeroed bytes, so the list pointer stored at +504 is the frame's last word.
        iCopyBotFrame* frame = (iCopyBotFrame*)calloc(508u, 1u);
        // 12 zeroed bytes: the row array pointer at +0 and the highlight array pointer at +8 both
        // start null.
        int list = (int)calloc(12u, 1u);
        *(int*)((byte*)frame + 104) = list;
        *(int*)((byte*)frame + 504) = list;
        *(iCopyBotFrame**)((byte*)app + 104) = frame;
        mainFrame = frame;
        return true;
    }

    internal static int AppOnExit(iCopyBotApp* app)
    {
        iCopyBotFrame* frame = AppGetMainFrame(app);
        // The list is read from +504; AppOnInit put the same pointer at +104.
        int list = *(int*)((byte*)frame + 504);
        // The list is destroyed while its block is still allocated, and its highlight array
        // pointer at +8 is read before that block is freed.
        ItemListDestruct((C_ItemList*)list);
        free(*(void**)(list + 8));
        free((void*)list);
        free(frame);
        mainFrame = null;
        return 0;
    }

    private static ItemBase* ListRow(int list, int row)
    {
        // The row array pointer comes from the list's first word; row is not bounds-checked, so
        // callers keep it below ListGetItemCount.
        return ((ItemBase**)*(int*)list)[row];
    }

    private static bool ListRowHighlighted(int list, int row)
    {
        // Any nonzero byte counts as highlighted, so a byte of 2 counts like 1.
        return ((byte*)*(int*)(list + 8))[row] != 0;
    }

    internal static int ListGetItemCount(int list)
    {
        return ItemListGetCount((C_ItemList*)list);
    }

    internal static int ListGetSelectedCount(int list)
    {
        int count = 0;
        // Example: highlight bytes 1, 0, 2 over three rows give 2.
        for (int row = 0; row < ListGetItemCount(list); row++)
        {
            count += ListRowHighlighted(list, row) ? 1 : 0;
        }
        return count;
    }

    internal static void ListCheckAll(int list, [MarshalAs(UnmanagedType.U1)] bool check)
    {
        for (int row = 0; row < ListGetItemCount(list); row++)
        {
            ItemBaseSetChecked(ListRow(list, row), check ? 1 : 0);
        }
    }

    internal static void ListCheckSelected(int list, [MarshalAs(UnmanagedType.U1)] bool check)
    {
        for (int row = 0; row < ListGetItemCount(list); row++)
        {
            if (ListRowHighlighted(list, row))
            {
                ItemBaseSetChecked(ListRow(list, row), check ? 1 : 0);
            }
        }
    }

    // A row is selected when its item is checked; CountCheckedItems brings the totals in step.
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CVOWListCtrl_IsItemSelected(CVOWListCtrl* listCtrl, int* row)
    {
        // The list control pointer is used directly as the list, so it must have the list's
        // layout.
        return ItemBaseIsChecked(ListRow((int)listCtrl, *row));
    }

    internal static void CVOWListCtrl_SelectItem(CVOWListCtrl* listCtrl, int row, [MarshalAs(UnmanagedType.U1)] bool select)
    {
        *((byte*)ListRow((int)listCtrl, row) + 5) = (byte)(select ? 1 : 0);
    }

    internal static void CountCheckedItems(int list)
    {
        // The totals are reset first, so each call recounts from scratch instead of adding to an
        // earlier result.
        g_checkedSize = 0u;
        g_checkedSongs = 0;
        for (int row = 0; row < ListGetItemCount(list); row++)
        {
            ItemBase* item = ListRow(list, row);
            // An item counts only when its byte at +4 is nonzero and it is checked. Example: two
            // flagged, checked items whose first ints are 3000 and 5000, plus one unchecked item,
            // give g_checkedSize 8000 and g_checkedSongs 2.
            if (*((byte*)item + 4) != 0 && ItemBaseIsChecked(item))
            {
                g_checkedSize += (uint)*(int*)item;
                g_checkedSongs++;
            }
        }
    }

    internal static void PhotoDestruct(Photo* photo)
    {
        // Only the string at +8 is released; the Photo block itself stays with the caller.
        StringDestruct((wxString*)((byte*)photo + 8));
    }

    internal static void ListBase_ctor(ListBase* list)
    {
        *(int*)((byte*)list + 28) = 0;
        *(int*)((byte*)list + 32) = 0;
        *((byte*)list + 36) = 0;
    }

    internal static void iTunesDestruct(CiTunesXml* xml)
    {
        wxString* specs = *(wxString**)((byte*)xml + 40);
        // The count is at +36 and the wxString array at +40; with a count of 0 only the array is
        // freed.
        for (uint i = 0; i < *(uint*)((byte*)xml + 36); i++)
        {
            StringDestruct(specs + i);
        }
        free(specs);
    }

    // The copies are held by pointer, each sharing the record's string.
    internal static void CopyedAdd(CCopyed* copyed, SCopyed* item, uint n)
    {
        for (uint i = 0; i < n; i++)
        {
            // Example: n = 3 allocates three 4-byte blocks, raises the record string's reference
            // count by 3 unless it is a static string, and grows the array count by 3.
            SCopyed* copy = (SCopyed*)malloc(4u);
            wxStringBase_ctor((wxStringBase*)copy, (wxStringBase*)item);
            // Each copy is added singly, with n = 1, so the array holds one pointer per copy.
            BaseArrayPtrVoidAdd((wxBaseArrayPtrVoid*)copyed, copy, 1u);
        }
    }

    internal static void OptionFormUpdate(COptionForm* form)
    {
        // The fragment holds no option field for the form to apply.
    }

    internal static void iTunesXmlDestructBody(CiTunesXml* xml)
    {
        // The fragment holds no field of the XML reader's own to release.
    }

    internal static int AmdConnectionFileInfoOpen(CAmdConnection* connection, wxString* file)
    {
        // The name is turned into a managed string from the characters StringCStr gives, and the
        // call's result is returned unchanged.
        return AFCFileInfoOpen(new string(StringCStr(file)));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDeviceConnected()
    {
        // Any nonzero result counts as connected.
        return AMDeviceIsConnected() != 0;
    }
}
