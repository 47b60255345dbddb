/*
 * Checks the tree-list control: creation, selection, walking children, drag tagging, image choice,
 * focus refresh, inline editing and layout. Item builds 88-byte item blocks with a flags word at
 * 84, a parent pointer at 40 and a child array at 28, and registers each new item with its parent.
 * Ctrl creates a control and plants the root in its main window. Refresh requests made by the
 * routines are collected in GuiHostRequests, which each test clears before comparing.
 */
using Xunit;
using static Module1;
using static Native;

public unsafe class TreeListTests
{
    private static wxTreeListItem* Item(wxTreeListItem* parent, int flags = 0)
    {
        byte* item = Block(88);
        *(int*)(item + 84) = flags;
        *(wxTreeListItem**)(item + 40) = parent;
        // The child array starts at byte 28 of the parent, so children are kept in creation order.
        if (parent != null) BaseArrayPtrVoidAdd((wxBaseArrayPtrVoid*)((byte*)parent + 28), item, 1u);
        return (wxTreeListItem*)item;
    }

    private static int Flags(wxTreeListItem* item) => *(int*)((byte*)item + 84);

    private static wxTreeListCtrl* Ctrl(wxTreeListItem* root)
    {
        var ctrl = (wxTreeListCtrl*)wxTreeListCtrl_CreateObject();
        *(wxTreeListItem**)(*(byte**)((byte*)ctrl + 340) + 456) = root;
        return ctrl;
    }

    private static wxTreeListMainWindow* Main(wxTreeListCtrl* ctrl) => *(wxTreeListMainWindow**)((byte*)ctrl + 340);

    [Fact]
    public void ControlPartsAreCreatedEmpty()
    {
        var ctrl = (wxTreeListCtrl*)wxTreeListCtrl_CreateObject();
        var header = (byte*)TreeListCtrlGetHeaderWindow(ctrl);
        var main = (byte*)Main(ctrl);
        Assert.True(header != null && main != null && header != main);
        Assert.Equal(0u, wxTreeListCtrl_GetChildrenCount(ctrl));
        Assert.Equal(0, HeaderWindowGetWidth((wxTreeListHeaderWindow*)header) + *(int*)(main + 456) + *(int*)(main + 460) + *(int*)(main + 620));
    }

    [Fact]
    public void ItemsAreSelectedAndUnselectedInPlace()
    {
        wxTreeListItem* root = Item(null), a = Item(root), b = Item(root), c = Item(root);
        var ctrl = Ctrl(root);
        Assert.False(wxTreeListMainWindow_IsSelected(Main(ctrl), (wxTreeItemId*)&root) || get_selected_(root));
        // DoSelectItem marks the item selected and stores it as the current item at offset 460 of
        // the main window.
        wxTreeListCtrl_DoSelectItem(ctrl, (wxTreeItemId*)&a);
        Assert.True(wxTreeListMainWindow_IsSelected(Main(ctrl), (wxTreeItemId*)&a) && get_selected_(a));
        Assert.True(*(wxTreeListItem**)((byte*)Main(ctrl) + 460) == a);
        // With false, b joins a in the selection; with true, the others are cleared first, and an
        // end id of 0 selects c alone.
        wxTreeListCtrl_SelectItemRange(ctrl, (wxTreeItemId*)&b, null, false);
        Assert.True(get_selected_(a) && get_selected_(b));
        int none = 0;
        Assert.True(wxTreeListCtrl_SelectItemRange(ctrl, (wxTreeItemId*)&c, (wxTreeItemId*)&none, true));
        Assert.True(!get_selected_(a) && !get_selected_(b) && get_selected_(c));
        Assert.False(wxTreeListMainWindow_IsSelected(Main(ctrl), (wxTreeItemId*)&none));

        wxTreeListCtrl_UnselectItem(ctrl, (wxTreeItemId*)&c);
        Assert.False(get_selected_(c));
        Assert.Equal(3u, wxTreeListCtrl_GetChildrenCount(ctrl));
        wxTreeListCtrl_DoSelectItem(ctrl, (wxTreeItemId*)&root);
        wxTreeListCtrl_UnselectItem(ctrl, (wxTreeItemId*)&root);
        Assert.True(Flags(root) == 2 && *(int*)((byte*)root + 40) == 0);

        wxTreeListCtrl_SelectItemRange(ctrl, (wxTreeItemId*)&a, (wxTreeItemId*)&b, true);
        Assert.True(Flags(a) == 2 && Flags(b) == 2 && Flags(root) == 0);
    }

    [Fact]
    public void TreeIsWalkedAndItsFieldsRead()
    {
        wxTreeListItem* root = Item(null), a = Item(root), b = Item(root), a1 = Item(a);
        var ctrl = Ctrl(root);
        Assert.Equal(3u, wxTreeListCtrl_GetChildrenCount(ctrl));
        int result = 0, id = (int)root;
        void* cookie = null;
        // result receives the first child and the cookie becomes 1; for childless b both become 0,
        // as does GetLastChild's output.
        wxTreeListCtrl_GetFirstChild(ctrl, (wxTreeItemId*)&result, (wxTreeItemId*)&id, &cookie);
        Assert.True(result == (int)a && (int)cookie == 1);
        wxTreeListCtrl_GetLastChild(ctrl, (wxTreeItemId*)&result, (wxTreeItemId*)&id);
        Assert.Equal((int)b, result);
        id = (int)b;
        wxTreeListCtrl_GetFirstChild(ctrl, (wxTreeItemId*)&result, (wxTreeItemId*)&id, &cookie);
        wxTreeListCtrl_GetLastChild(ctrl, (wxTreeItemId*)&id, (wxTreeItemId*)&id);
        Assert.True(result == 0 && (int)cookie == 0 && id == 0);
        Assert.True(*ArrayTreeListItemsItem((wxArrayTreeListItems*)((byte*)a + 28), 0u) == a1);
        MainWindowGetRootItem(Main(ctrl), (wxTreeItemId*)&result);
        Assert.Equal((int)root, result);

        // Fields are written raw and read back through the accessors: texts at 24, x at 68, height
        // as the byte at 82, and set_nTextX writes to 76.
        byte* item = (byte*)a;
        *(int*)(item + 24) = 5;
        *(int*)(item + 68) = 12;
        item[82] = 18;
        set_nWidth(a, 40);
        set_nTextX(a, 9);
        Assert.True((int)TreeListItemGetTexts(a) == 5 && TreeListItemGetX(a) == 12 && get_nWidth(a) == 40 && get_nHeight(a) == 18 && *(int*)(item + 76) == 9);
        // Width is the fourth int of the column info and alignment the fifth.
        int* column = Ints(0, 0, 0, 150, 2);
        Assert.True(ColumnInfoGetWidth((wxTreeListColumnInfo*)column) == 150 && ColumnInfoGetAlignment((wxTreeListColumnInfo*)column) == 2);
        byte* main = (byte*)Main(ctrl);
        *(int*)(main + 436) = 10;
        // Indent is the int at 436; buttons count as present when bit 16 of the int at 204 is set
        // or the int at 552 is nonzero.
        Assert.True(MainWindowGetIndent((wxTreeListMainWindow*)main) == 10 && !MainWindowHasButtons((wxTreeListMainWindow*)main));
        *(int*)(main + 204) = 16;
        Assert.True(MainWindowHasButtons((wxTreeListMainWindow*)main));
        *(int*)(main + 204) = 0;
        *(int*)(main + 552) = 1;
        Assert.True(MainWindowHasButtons((wxTreeListMainWindow*)main));
    }

    [Fact]
    public void DragTagsShownItemsUpToTheLastAndAbortClearsIt()
    {
        wxTreeListItem* root = Item(null), a = Item(root), a1 = Item(a), a2 = Item(a, 1), a2x = Item(a2), b = Item(root), c = Item(root);
        var main = Main(Ctrl(root));
        // Tagging starts after a1 and stops at b, returning true once b is reached. Bit 2 is added
        // to each tagged item, so a2 goes from 1 to 3 and b gets 2. a2x below a2 gets no tag, and
        // c past the end is untouched.
        Assert.True(wxTreeListMainWindow_TagNextChildren(main, a1, b));
        Assert.Equal(new[] { 0, 0, 3, 0, 2, 0 }, new[] { Flags(a), Flags(a1), Flags(a2), Flags(a2x), Flags(b), Flags(c) });
        Assert.False(wxTreeListMainWindow_TagAllChildrenUntilLast(main, a2, c));
        Assert.Equal(0, Flags(a2x));

        *(wxTreeListItem**)((byte*)main + 468) = b;
        // Offset 468 holds the dragged item: abort clears that item's flags and the pointer, and a
        // second abort finds nothing to clear.
        wxTreeListMainWindow_TreeAbortDnD(main);
        Assert.True(Flags(b) == 0 && *(int*)((byte*)main + 468) == 0);
        wxTreeListMainWindow_TreeAbortDnD(main);
    }

    [Fact]
    public void ImageSlotFollowsStateAndFallsBack()
    {
        byte* item = Block(88);
        short* slots = (short*)(item + 48);
        // With slots 10, 11, 12 and -1 at offset 48, flags 0 to 3 pick 12, 10, 10 and 11.
        slots[0] = 10; slots[1] = 11; slots[2] = 12; slots[3] = -1;
        int[] images = new int[4];
        for (int flags = 0; flags < 4; flags++)
        {
            *(int*)(item + 84) = flags;
            images[flags] = get_current_bmp_image((wxTreeListItem*)item);
        }
        Assert.Equal(new[] { 12, 10, 10, 11 }, images);
        // Both accessors read the same flags word: at 3 the first is true and the second false,
        // and at 0 it is the reverse.
        Assert.True(get_which_((wxTreeListItem*)item) && !get_state_((wxTreeListItem*)item));
        *(int*)(item + 84) = 0;
        Assert.True(!get_which_((wxTreeListItem*)item) && get_state_((wxTreeListItem*)item));
    }

    [Fact]
    public void FocusAndCurrentItemRefreshTheirLines()
    {
        wxTreeListItem* root = Item(null), a = Item(root), b = Item(root);
        var main = Main(Ctrl(root));
        GuiHostRequests.Clear();
        // Setting a from no current item and then again to a records nothing; moving to b
        // refreshes only a's line.
        wxTreeListMainWindow_ChangeCurrent(main, a);
        wxTreeListMainWindow_ChangeCurrent(main, a);
        Assert.Empty(GuiHostRequests);
        wxTreeListMainWindow_ChangeCurrent(main, b);
        Assert.Equal(new[] { "RefreshLine " + (int)a }, GuiHostRequests);

        GuiHostRequests.Clear();
        byte* evt = Block(64);
        // OnSetFocus sets the focus byte at 536 and byte 32 of the event.
        wxTreeListMainWindow_OnSetFocus(main, (wxFocusEvent*)evt);
        Assert.True(((byte*)main)[536] == 1 && evt[32] == 1);
        wxTreeListMainWindow_OnKillFocus(main, (wxFocusEvent*)evt);
        Assert.Equal(0, ((byte*)main)[536]);
        // Each focus change refreshes the root item and the line of the current item b;
        // RefreshRoot then adds one more root refresh.
        wxTreeListMainWindow_RefreshRoot(main);
        string both = "RefreshItem " + (int)root + "|RefreshLine " + (int)b;
        Assert.Equal(both + "|" + both + "|RefreshItem " + (int)root, string.Join("|", GuiHostRequests));
    }

    private static byte* Edit(wxString* result)
    {
        // The edit control keeps the result string pointer at 444 and the start text at 448, and
        // the tests watch the byte at 452, which turns 1 when editing ends.
        byte* ctrl = Block(456);
        *(wxString**)(ctrl + 444) = result;
        *(char**)(ctrl + 448) = StringCStr(Str("start"));
        return ctrl;
    }

    private static byte* Key(int code)
    {
        byte* key = Block(64);
        *(int*)(key + 44) = code;
        return key;
    }

    [Fact]
    public void EditingEndsOnReturnEscapeAndLostFocus()
    {
        wxString* text = Str("typed");
        byte* ctrl = Edit(text), key = Key('a');
        // An ordinary key sets the event's byte 32 and editing goes on. Return ends editing and
        // leaves the result as typed, and after that Escape only sets byte 32.
        wxEditTextCtrl_OnChar((wxEditTextCtrl*)ctrl, (wxKeyEvent*)key);
        Assert.True(key[32] == 1 && ctrl[452] == 0);
        wxEditTextCtrl_OnChar((wxEditTextCtrl*)ctrl, (wxKeyEvent*)(key = Key(13)));
        Assert.True(key[32] == 0 && ctrl[452] == 1 && Text(text) == "typed");
        wxEditTextCtrl_OnChar((wxEditTextCtrl*)ctrl, (wxKeyEvent*)(key = Key(27)));
        Assert.True(key[32] == 1 && Text(text) == "typed");

        // On a fresh edit, Escape writes the start text back into the result: "typed" becomes
        // "start".
        wxEditTextCtrl_OnChar((wxEditTextCtrl*)(ctrl = Edit(text)), (wxKeyEvent*)(key = Key(27)));
        Assert.True(key[32] == 0 && ctrl[452] == 1 && Text(text) == "start");

        wxString* other = Str("kept");
        byte* focus = Block(64);
        // Losing focus ends editing and keeps the result; a second loss after that only sets byte
        // 32 of the event.
        wxEditTextCtrl_OnKillFocus((wxEditTextCtrl*)(ctrl = Edit(other)), (wxFocusEvent*)focus);
        Assert.True(ctrl[452] == 1 && focus[32] == 0 && Text(other) == "kept");
        wxEditTextCtrl_OnKillFocus((wxEditTextCtrl*)ctrl, (wxFocusEvent*)focus);
        Assert.Equal(1, focus[32]);
    }

    [Fact]
    public void LayoutAsksForScrollbarsAndHasABestSize()
    {
        var ctrl = (wxTreeListCtrl*)wxTreeListCtrl_CreateObject();
        GuiHostRequests.Clear();
        // OnSize only asks the host to adjust the scrollbars, passing the control.
        wxTreeListCtrl_OnSize(ctrl, null);
        Assert.Equal(new[] { "AdjustMyScrollbars " + (int)ctrl }, GuiHostRequests);
        int* size = Ints(0, 0);
        wxTreeListCtrl_DoGetBestSize(ctrl, (wxSize*)size);
        Assert.True(size[0] == 200 && size[1] == 200);
    }
}
