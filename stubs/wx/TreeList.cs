// Stand-in for the wxWidgets tree list control's non-inline part. Item {+24 texts, +28 children
// array, +40 parent, +84 flags: bit 0 collapsed, bit 1 selected (highlighted)}; main window {+456
// root, +460 current}; control {+336 header window, +340 main window}. There is no GUI host: what
// would be asked of it (repaints, scroll bars) is recorded in GuiHostRequests.
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static int wxEVT_TREE_LIST_ITEM_MIDDLE_CLICK;
    internal static int wxEVT_TREE_LIST_DELETE_ITEM;
    internal static int wxEVT_TREE_LIST_ITEM_GETTOOLTIP;
    internal static int wxEVT_TREE_LIST_SELECTION_CHANGED;
    internal static int wxEVT_TREE_LIST_ITEM_CHECKED;

    internal static readonly List<string> GuiHostRequests = new List<string>();

    private static void* Zeroed(void* block, int size)
    {
        for (int i = 0; i < size; i++)
        {
            ((byte*)block)[i] = 0;
        }
        return block;
    }

    internal static wxTreeListMainWindow* wxTreeListMainWindow_ctor(wxTreeListMainWindow* window)
    {
        return (wxTreeListMainWindow*)Zeroed(window, 624);
    }

    internal static wxTreeListHeaderWindow* wxTreeListHeaderWindow_ctor(wxTreeListHeaderWindow* window)
    {
        return (wxTreeListHeaderWindow*)Zeroed(window, 376);
    }

    internal static wxTreeListCtrl* wxTreeListCtrl_ctor(wxTreeListCtrl* ctrl)
    {
        Zeroed(ctrl, 348);
        *(int*)((byte*)ctrl + 336) = (int)wxTreeListHeaderWindow_CreateObject();
        *(int*)((byte*)ctrl + 340) = (int)wxTreeListMainWindow_CreateObject();
        return ctrl;
    }

    internal static void wxTreeListMainWindow_RefreshLine(wxTreeListMainWindow* window, wxTreeListItem* item)
    {
        GuiHostRequests.Add("RefreshLine " + (int)item);
    }

    internal static void wxTreeListMainWindow_RefreshItem(wxTreeListMainWindow* window, uint item)
    {
        GuiHostRequests.Add("RefreshItem " + (int)item);
    }

    internal static void wxTreeListCtrl_AdjustMyScrollbars(wxTreeListCtrl* ctrl)
    {
        GuiHostRequests.Add("AdjustMyScrollbars " + (int)ctrl);
    }

    internal static void wxTreeListMainWindow_DoUnselect(wxTreeListMainWindow* window, wxTreeListItem* item)
    {
        *(int*)((byte*)item + 84) &= ~2;
        wxTreeListMainWindow_RefreshLine(window, item);
    }

    private static void SelectTreeItem(wxTreeListMainWindow* window, wxTreeListItem* item)
    {
        *(int*)((byte*)item + 84) |= 2;
        wxTreeListMainWindow_RefreshLine(window, item);
    }

    internal static void wxTreeListMainWindow_DoSelectItem(wxTreeListMainWindow* window, wxTreeItemId* id)
    {
        SelectTreeItem(window, *(wxTreeListItem**)id);
        wxTreeListMainWindow_ChangeCurrent(window, *(wxTreeListItem**)id);
    }

    private static void UnselectSubtree(wxTreeListMainWindow* window, wxTreeListItem* item)
    {
        if ((*(int*)((byte*)item + 84) & 2) != 0)
        {
            wxTreeListMainWindow_DoUnselect(window, item);
        }
        for (uint i = 0; i < *(uint*)((byte*)item + 32); i++)
        {
            UnselectSubtree(window, *ArrayTreeListItemsItem((wxArrayTreeListItems*)((byte*)item + 28), i));
        }
    }

    /// <summary>
    /// Sends no selection changing or changed events and always returns true; wxWidgets sends both
    /// and returns false on a veto.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool wxTreeListMainWindow_SelectItem(wxTreeListMainWindow* window, wxTreeItemId* item, wxTreeItemId* last, [MarshalAs(UnmanagedType.U1)] bool unselectOthers)
    {
        wxTreeListItem* first = *(wxTreeListItem**)item;
        wxTreeListItem* root = *(wxTreeListItem**)((byte*)window + 456);
        if (unselectOthers && root != null)
        {
            UnselectSubtree(window, root);
        }
        wxTreeListItem* lastItem = last != null ? *(wxTreeListItem**)last : null;
        if (lastItem == null)
        {
            SelectTreeItem(window, first);
        }
        else if (!wxTreeListMainWindow_TagAllChildrenUntilLast(window, first, lastItem))
        {
            wxTreeListMainWindow_TagNextChildren(window, first, lastItem);
        }
        return true;
    }

    private static uint CountDescendants(wxTreeListItem* item)
    {
        uint count = *(uint*)((byte*)item + 32);
        uint total = count;
        for (uint i = 0; i < count; i++)
        {
            total += CountDescendants(*ArrayTreeListItemsItem((wxArrayTreeListItems*)((byte*)item + 28), i));
        }
        return total;
    }

    internal static uint wxTreeListMainWindow_GetChildrenCount(wxTreeListMainWindow* window)
    {
        wxTreeListItem* root = *(wxTreeListItem**)((byte*)window + 456);
        return root != null ? CountDescendants(root) : 0u;
    }

    // The cookie is the index of the next child to visit.
    internal static wxTreeItemId* wxTreeListMainWindow_GetFirstChild(wxTreeListMainWindow* window, wxTreeItemId* result, wxTreeItemId* item, void** cookie)
    {
        byte* parent = *(byte**)item;
        bool any = *(uint*)(parent + 32) != 0;
        *(wxTreeListItem**)result = any ? *ArrayTreeListItemsItem((wxArrayTreeListItems*)(parent + 28), 0u) : null;
        *cookie = (void*)(any ? 1 : 0);
        return result;
    }

    internal static wxTreeItemId* wxTreeListMainWindow_GetLastChild(wxTreeListMainWindow* window, wxTreeItemId* result, wxTreeItemId* item)
    {
        byte* parent = *(byte**)item;
        uint count = *(uint*)(parent + 32);
        *(wxTreeListItem**)result = count != 0 ? *ArrayTreeListItemsItem((wxArrayTreeListItems*)(parent + 28), count - 1) : null;
        return result;
    }

    // The edit control keeps the edited text in the string that +444 points to and the text it
    // started with at +448; +452 is set once the edit has ended.
    internal static void wxEditTextCtrl_EndEdit(wxEditTextCtrl* ctrl, [MarshalAs(UnmanagedType.U1)] bool cancelled)
    {
        wxStringBase* result = *(wxStringBase**)((byte*)ctrl + 444);
        if (cancelled && result != null)
        {
            StringAssign(result, (wxStringBase*)((byte*)ctrl + 448));
        }
        *((byte*)ctrl + 452) = 1;
    }
}
