/*
 * Gives a tree-list control, its main window, its header window and its inline edit box access to
 * native objects through raw pointers, reading and writing fields at fixed byte offsets. It also
 * binds the C runtime, SQLite, GLib and GObject functions those routines call. Each tree item has
 * a flags word at offset 84 whose bits 0 and 1 choose its image and mark its highlight. The main
 * window keeps its root, current and dragged items at offsets 456, 460 and 468, and the control
 * forwards most calls to the main window pointer held at its offset 340. Further routines cover
 * object factories that hand memory back when construction throws, reference-counted buffer
 * teardown, two minimal SQLite virtual-table cursors, a photo comparison driven by shared sort
 * settings, and typed lookups in a GLib hash table.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;


internal partial class Module1
{
	[DllImport("msvcrt", CallingConvention=CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void delete(void* memory);

	/// <summary>
	/// Allocates raw bytes; the factories pass the exact object sizes 376, 624 and 348.
	/// </summary>
	[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
	public extern static unsafe void* @new(uint size);

	[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
	public extern static unsafe void* calloc(uint count, uint size);

	[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
	public extern static unsafe void* malloc(uint size);

	[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
	public extern static int iswcntrl([MarshalAs(UnmanagedType.U2)] char c);

	/// <summary>
	/// Releases the blocks held by the owned buffers, by the memory buffer data and by the string
	/// data.
	/// </summary>
	[DllImport("msvcrt", CallingConvention=CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void free(void* memory);

	/// <summary>
	/// Used by the Disconnect and Close callbacks to release the table and cursor objects they
	/// receive.
	/// </summary>
	[DllImport("libsqlite3.so.0", CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void sqlite3_free(void* memory);

	/// <summary>
	/// Backs difftime, returning the first time minus the second as a double number of seconds.
	/// </summary>
	[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged, MethodCodeType = MethodCodeType.IL), SuppressUnmanagedCodeSecurity]
	public static extern double _difftime64(long _Time1, long _Time2);

	[DllImport("libgobject-2.0.so.0", CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern unsafe long g_value_get_int64(_GValue* value);

	[DllImport("libgobject-2.0.so.0", CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern unsafe int g_type_check_value_holds(_GValue* value, uint type);

	[DllImport("libgobject-2.0.so.0", CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* g_value_get_string(_GValue* value);

	[DllImport("libglib-2.0.so.0", CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* g_hash_table_lookup(_GHashTable* table, void* key);

	/// <summary>
	/// Bound under a different C# name so that the strstr wrapper below can keep the C name without
	/// calling itself.
	/// </summary>
	[DllImport("msvcrt", EntryPoint = "strstr", CallingConvention=CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* crt_strstr(sbyte* str, sbyte* subStr);

	/// <summary>
	/// The width is a 32-bit int at offset 72, and set_nWidth writes the same slot.
	/// </summary>
	internal unsafe static int get_nWidth(wxTreeListItem* item)
	{
		return *(int*)((nint)item + 72);
	}

	internal unsafe static void set_nWidth(wxTreeListItem* item, int y)
	{
		*(int*)((nint)item + 72) = y;
	}

	/// <summary>
	/// The height is read as a single unsigned byte at offset 82, so it always lies in 0..255 even
	/// though it is returned as an int.
	/// </summary>
	internal unsafe static int get_nHeight(wxTreeListItem* item)
	{
		return *(byte*)((nint)item + 82);
	}

	/// <summary>
	/// The text X position lives at offset 76, between the width at 72 and the height byte at 82.
	/// </summary>
	internal unsafe static void set_nTextX(wxTreeListItem* item, int text_x)
	{
		*(int*)((nint)item + 76) = text_x;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool get_which_(wxTreeListItem* item)
	{
		// Returns bit 1 of the flags word at offset 84; for example, flags 6 gives true and flags
		// 5 gives false.
		return (*(int*)((nint)item + 84) >>> 1 & 1) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool get_state_(wxTreeListItem* item)
	{
		// True when bit 0 of the flags word is clear; for example, flags 2 gives true and flags 3
		// gives false.
		return (~*(int*)((nint)item + 84) & 1) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool get_selected_(wxTreeListItem* item)
	{
		// Bit 1 of the flags word is the highlight that selection and tagging set.
		return (*(int*)((nint)item + 84) >>> 1 & 1) != 0;
	}

	internal unsafe static void wxTreeListRenameTimer_Stop(wxTreeListRenameTimer* timer)
	{
		// The rename timer is handled as a wxTimer, so stopping it is a cast and a forward.
		wxTimer_Stop((wxTimer*)timer);
	}

	internal unsafe static void wxEditTextCtrl_OnChar(wxEditTextCtrl* textCtrl, wxKeyEvent* _event)
	{
		// While the byte at offset 452 is nonzero, EndEdit is never called; the event is only
		// marked through its byte at offset 32.
		if (*(byte*)((nint)textCtrl + 452) != 0)
		{
			*(sbyte*)((nint)_event + 32) = 1;
		}
		else
		{
			// The key code is read from offset 44 of the key event. Return calls EndEdit with
			// false, Escape calls it with true, and any other key only marks the event.
			int keyCode = *(int*)((nint)_event + 44);
			if (keyCode == 13) // WXK_RETURN
			{
				wxEditTextCtrl_EndEdit(textCtrl, false);
			}
			else if (keyCode == 27) // WXK_ESCAPE
			{
				wxEditTextCtrl_EndEdit(textCtrl, true);
			}
			else
			{
				*(sbyte*)((nint)_event + 32) = 1;
			}
		}
	}

	internal unsafe static void wxEditTextCtrl_OnKillFocus(wxEditTextCtrl* textCtrl, wxFocusEvent* _event)
	{
		// Losing focus ends the edit the same way Return does, by calling EndEdit with false,
		// unless the byte at offset 452 is set.
		if (*(byte*)((nint)textCtrl + 452) != 0)
		{
			*(sbyte*)((nint)_event + 32) = 1;
		}
		else
		{
			wxEditTextCtrl_EndEdit(textCtrl, false);
		}
	}

	internal static unsafe wxObject* wxTreeListHeaderWindow_CreateObject()
	{
		// Allocates 376 bytes and constructs the header window in place. If @new returns null, the
		// result is null and no constructor runs.
		wxTreeListHeaderWindow* thisLocal = (wxTreeListHeaderWindow*)@new(376u);
		bool constructed = false;
		wxTreeListHeaderWindow* result;

		try
		{
			if (thisLocal != null)
			{
				result = wxTreeListHeaderWindow_ctor(thisLocal);
			}
			else
			{
				result = null;
			}
			// Set only after the constructor returns. If the constructor throws, the flag stays
			// false and the finally block deletes the block before the exception propagates.
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)thisLocal);
			}
		}
		return (wxObject*)result;
	}

	internal unsafe static void wxScreenDC_dtor(wxScreenDC* dc)
	{
		// Has no teardown of its own and runs only the base wxDC destructor.
		wxDC_dtor((wxDC*)dc);
	}

	internal unsafe static int get_current_bmp_image(wxTreeListItem* item)
	{
		int image;
		// Picks an image index from four 16-bit slots by the two low flag bits. With bit 0 clear
		// it reads offset 54 when bit 1 is set and offset 52 otherwise; with bit 0 set it reads 50
		// or 48 the same way. For example, flags 2 reads 54 and flags 1 reads 48.
		int flags = *(int*)((nint)item + 84);
		if ((~flags & 1) != 0)
		{
			if ((flags >>> 1 & 1) != 0)
			{
				image = *(short*)((nint)item + 54);
			}
			else
			{
				image = *(short*)((nint)item + 52);
			}
		}
		else if ((flags >>> 1 & 1) != 0)
		{
			image = *(short*)((nint)item + 50);
		}
		else
		{
			image = *(short*)((nint)item + 48);
		}

		// A slot holding -1 falls back to the slot at 48, which is returned as is even if it is
		// also -1. For example, flags 0 with -1 at offset 52 returns the value at 48.
		if (image == -1)
		{
			image = *(short*)((nint)item + 48);
		}
		return image;
	}

	internal static unsafe wxObject* wxTreeListMainWindow_CreateObject()
	{
		// Uses the same allocate-then-construct pattern as the header window factory, with 624
		// bytes.
		wxTreeListMainWindow* thisLocal = (wxTreeListMainWindow*)@new(624u);
		bool constructed = false;
		wxTreeListMainWindow* result;

		try
		{
			if (thisLocal != null)
			{
				result = wxTreeListMainWindow_ctor(thisLocal);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)thisLocal);
			}
		}
		return (wxObject*)result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool wxTreeListMainWindow_IsSelected(wxTreeListMainWindow* window, wxTreeItemId* item)
	{
		// The first 32 bits of the item id are the item pointer. Zero means no item, so the answer
		// is false without touching memory; otherwise the answer is bit 1 of the item's flags.
		uint itemId = (uint)(*(int*)item);
		if (itemId == 0)
		{
			return false;
		}
		wxTreeListItem* treeItem = (wxTreeListItem*)itemId;
		return (*(int*)((nint)treeItem + 84) >>> 1 & 1) != 0;
	}

	internal unsafe static void wxTreeListMainWindow_DoUnselectItem(wxTreeListMainWindow* window, wxTreeItemId* item)
	{
		uint itemId = (uint)(*(int*)item);
		// A zero id is ignored; any item other than the one at offset 456 goes to DoUnselect.
		if (itemId != 0)
		{
			wxTreeListItem* treeItem = (wxTreeListItem*)itemId;
			// The item stored at window offset 456 (the root) is never unselected.
			if ((nint)treeItem != *(int*)((nint)window + 456))
			{
				wxTreeListMainWindow_DoUnselect(window, treeItem);
			}
		}
	}

	internal unsafe static void wxTreeListMainWindow_ChangeCurrent(wxTreeListMainWindow* window, wxTreeListItem* item)
	{
		// Stores the new current item at offset 460 and repaints only the previous line. Nothing
		// is repainted when there was no previous item or when the same item is set again, and the
		// new item's line is not repainted here.
		wxTreeListItem* previous = (wxTreeListItem*)(*(int*)((nint)window + 460));
		*(int*)((nint)window + 460) = (int)item;
		if ((previous != null) && ((nint)previous != (nint)item))
		{
			wxTreeListMainWindow_RefreshLine(window, previous);
		}
	}

	internal unsafe static void wxTreeListMainWindow_TreeAbortDnD(wxTreeListMainWindow* window)
	{
		// If a dragged item is recorded at offset 468, this clears bit 1 of its flags (the mask -3
		// keeps every bit except bit 1), repaints its line and then zeroes the slot. With no
		// dragged item, nothing happens.
		uint dragItem = (uint)(*(int*)((nint)window + 468));
		if (dragItem != 0)
		{
			wxTreeListItem* treeItem = (wxTreeListItem*)dragItem;
			*(int*)((nint)treeItem + 84) = *(int*)((nint)treeItem + 84) & -3;
			// The slot is zeroed only after the repaint, so RefreshLine still receives the dragged
			// item.
			wxTreeListMainWindow_RefreshLine(window, (wxTreeListItem*)(*(int*)((nint)window + 468)));
			*(int*)((nint)window + 468) = 0;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool wxTreeListMainWindow_TagNextChildren(wxTreeListMainWindow* window, wxTreeListItem* crt_item, wxTreeListItem* last_item)
	{
		// Tags the items that follow crt_item until last_item is reached, walking upward through
		// the parent pointer at offset 40. At each level, every later sibling is tagged with its
		// subtree, but only if the parent is open or is the root while bit 11 of the window word
		// at offset 204 is set. Returns true as soon as last_item is tagged.
		wxTreeListItem* parent = (wxTreeListItem*)(*(int*)((nint)crt_item + 40));
		while (parent != null)
		{
			// The children array is embedded at offset 28, with the count at +4 and a pointer to
			// 4-byte slots at +8.
			wxArrayTreeListItems* siblings = (wxArrayTreeListItems*)((nint)parent + 28);
			// This is crt_item's position among its siblings, and tagging starts at the next one.
			// A result of -1 makes position + 1 equal 0, so every sibling is visited.
			int position = wxBaseArrayPtrVoid_Index((wxBaseArrayPtrVoid*)siblings, (void*)crt_item, false);
			// Open means a nonzero word at parent offset 32 together with bit 0 of the parent's
			// flags being clear.
			bool parentExpanded = (*(int*)((nint)parent + 32) != 0) && ((~*(int*)((nint)parent + 84)) & 1) != 0;
			bool parentIsHiddenRoot = ((nint)parent == *(int*)((nint)window + 456)) && ((*(int*)((nint)window + 204) >>> 11 & 1) != 0);
			if (parentExpanded || parentIsHiddenRoot)
			{
				uint count = (uint)(*(int*)((nint)siblings + 4));
				// For example, with 5 siblings and crt_item at position 1, the slots 2, 3 and 4
				// are visited.
				for (uint index = (uint)(position + 1); index < count; index++)
				{
					wxTreeListItem** slot = (wxTreeListItem**)(*(int*)((nint)siblings + 8) + (int)(index * 4u));
					if (wxTreeListMainWindow_TagAllChildrenUntilLast(window, *slot, last_item))
					{
						return true;
					}
				}
			}
			// Moving up one level makes the parent the new crt_item, so its own later siblings are
			// handled next.
			crt_item = parent;
			parent = (wxTreeListItem*)(*(int*)((nint)parent + 40));
		}
		// Once the walk passes the top, crt_item is the topmost ancestor, and it is tagged
		// together with its open subtree as the final step.
		return wxTreeListMainWindow_TagAllChildrenUntilLast(window, crt_item, last_item);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool wxTreeListMainWindow_TagAllChildrenUntilLast(wxTreeListMainWindow* window, wxTreeListItem* crt_item, wxTreeListItem* last_item)
	{
		*(int*)((nint)crt_item + 84) = *(int*)((nint)crt_item + 84) | 2;
		wxTreeListMainWindow_RefreshLine(window, crt_item);
		// The comparison comes after tagging, so last_item itself ends up tagged.
		if ((nint)crt_item == (nint)last_item)
		{
			return true;
		}

		if ((*(int*)((nint)crt_item + 32) != 0) && ((~*(int*)((nint)crt_item + 84)) & 1) != 0)
		{
			wxArrayTreeListItems* children = (wxArrayTreeListItems*)((nint)crt_item + 28);
			uint count = (uint)(*(int*)((nint)children + 4));
			for (uint index = 0; index < count; index++)
			{
				wxTreeListItem** slot = (wxTreeListItem**)(*(int*)((nint)children + 8) + (int)(index * 4u));
				if (wxTreeListMainWindow_TagAllChildrenUntilLast(window, *slot, last_item))
				{
					return true;
				}
			}
		}
		return false;
	}

	internal unsafe static void wxTreeListMainWindow_OnSetFocus(wxTreeListMainWindow* window, wxFocusEvent* _event)
	{
		*(sbyte*)(((nint)(window) + 536)) = 1;
		uint currentItem;
		uint rootItem = (uint)(*(int*)((nint)window + 456));
		if (rootItem != 0)
		{
			wxTreeListMainWindow_RefreshItem(window, rootItem);
		}
		currentItem = (uint)(*(int*)((nint)window + 460));
		if (currentItem != 0)
		{
			wxTreeListMainWindow_RefreshLine(window, (wxTreeListItem*)currentItem);
		}
		*(sbyte*)(((nint)(_event) + 32)) = 1;
	}

	internal unsafe static void wxTreeListMainWindow_OnKillFocus(wxTreeListMainWindow* window, wxFocusEvent* _event)
	{
		*(sbyte*)(((nint)(window) + 536)) = 0;
		uint currentItem;
		uint rootItem = (uint)(*(int*)((nint)window + 456));
		if (rootItem != 0)
		{
			wxTreeListMainWindow_RefreshItem(window, rootItem);
		}
		currentItem = (uint)(*(int*)((nint)window + 460));
		if (currentItem != 0)
		{
			wxTreeListMainWindow_RefreshLine(window, (wxTreeListItem*)currentItem);
		}
		*(sbyte*)(((nint)(_event) + 32)) = 1;
	}

	internal unsafe static void wxTreeListMainWindow_RefreshRoot(wxTreeListMainWindow* window)
	{
		// Does nothing when no root is stored at offset 456.
		uint rootItem = (uint)(*(int*)((nint)window + 456));
		if (rootItem != 0)
		{
			wxTreeListMainWindow_RefreshItem(window, rootItem);
		}
	}

	internal unsafe static void wxTreeListMainWindow_Thaw(wxTreeListMainWindow* window)
	{
		wxWindow_Thaw((wxWindow*)window);
	}

	internal unsafe static wxObject* wxTreeListCtrl_CreateObject()
	{
		// Uses the same factory pattern with 348 bytes for the control.
		wxTreeListCtrl* thisLocal = (wxTreeListCtrl*)@new(348u);
		bool constructed = false;
		wxTreeListCtrl* result;

		try
		{
			if (thisLocal != null)
			{
				result = wxTreeListCtrl_ctor(thisLocal);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)thisLocal);
			}
		}
		return (wxObject*)result;
	}

	internal unsafe static void wxTreeListCtrl_OnSize(wxTreeListCtrl* ctrl, wxSizeEvent* _event)
	{
		// The contents of the size event are not read; any resize only readjusts the scrollbars.
		wxTreeListCtrl_AdjustMyScrollbars(ctrl);
	}

	internal unsafe static uint wxTreeListCtrl_GetChildrenCount(wxTreeListCtrl* ctrl)
	{
		// The control methods forward to the main window whose pointer is the 32-bit value at
		// control offset 340.
		return wxTreeListMainWindow_GetChildrenCount((wxTreeListMainWindow*)(*(int*)((nint)ctrl + 340)));
	}

	internal unsafe static wxTreeItemId* wxTreeListCtrl_GetFirstChild(wxTreeListCtrl* ctrl, wxTreeItemId* _result, wxTreeItemId* item, void** cookie)
	{
		// The main window writes the result into _result, and the same pointer is returned so the
		// call can be used inline.
		wxTreeListMainWindow_GetFirstChild((wxTreeListMainWindow*)(*(int*)((nint)ctrl + 340)), _result, item, cookie);
		return _result;
	}

	internal static unsafe wxTreeItemId* wxTreeListCtrl_GetLastChild(wxTreeListCtrl* ctrl, wxTreeItemId* result, wxTreeItemId* item)
	{
		wxTreeListMainWindow_GetLastChild((wxTreeListMainWindow*)(*(int*)((nint)ctrl + 340)), result, item);
		return result;
	}

	internal unsafe static void wxTreeListCtrl_UnselectItem(wxTreeListCtrl* ctrl, wxTreeItemId* item)
	{
		wxTreeListMainWindow_DoUnselectItem((wxTreeListMainWindow*)(*(int*)((nint)ctrl + 340)), item);
	}

	internal unsafe static void wxTreeListCtrl_DoSelectItem(wxTreeListCtrl* ctrl, wxTreeItemId* item)
	{
		wxTreeListMainWindow_DoSelectItem((wxTreeListMainWindow*)(*(int*)((nint)ctrl + 340)), item);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool wxTreeListCtrl_SelectItemRange(wxTreeListCtrl* ctrl, wxTreeItemId* item, wxTreeItemId* last, [MarshalAs(UnmanagedType.U1)] bool unselect_others)
	{
		// Passes both range ends and the unselect flag to the main window's SelectItem and returns
		// its answer.
		return wxTreeListMainWindow_SelectItem((wxTreeListMainWindow*)(*(int*)((nint)ctrl + 340)), item, last, unselect_others);
	}

	internal unsafe static wxSize* wxTreeListCtrl_DoGetBestSize(wxTreeListCtrl* ctrl, wxSize* _result)
	{
		*(int*)((nint)_result) = 200;
		*(int*)((nint)_result + 4) = 200;
		return _result;
	}

	internal static void Init_EVT_TREE_LIST_ITEM_MIDDLE_CLICK()
	{
		// Each Init routine gives one event-type field a fresh id from wxNewEventType; until its
		// Init runs, the field keeps its default value.
		wxEVT_TREE_LIST_ITEM_MIDDLE_CLICK = wxNewEventType();
	}

	internal static void Init_EVT_TREE_LIST_DELETE_ITEM()
	{
		wxEVT_TREE_LIST_DELETE_ITEM = wxNewEventType();
	}

	internal static void Init_EVT_TREE_LIST_ITEM_GETTOOLTIP()
	{
		wxEVT_TREE_LIST_ITEM_GETTOOLTIP = wxNewEventType();
	}

	internal static void Init_EVT_TREE_LIST_SELECTION_CHANGED()
	{
		wxEVT_TREE_LIST_SELECTION_CHANGED = wxNewEventType();
	}

	internal static void Init_EVT_TREE_LIST_ITEM_CHECKED()
	{
		wxEVT_TREE_LIST_ITEM_CHECKED = wxNewEventType();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CVOWListCtrl_ToggleItem(CVOWListCtrl* listCtrl, int* item)
	{
		// Flips the item's selection, so a selected item is unselected and any other item is
		// selected. It then recounts the checked items using the value at mainFrame offset 104.
		// The result is always true.
		if (CVOWListCtrl_IsItemSelected(listCtrl, item))
		{
			CVOWListCtrl_SelectItem(listCtrl, *item, false);
		}
		else
		{
			CVOWListCtrl_SelectItem(listCtrl, *item, true);
		}
		CountCheckedItems(*(int*)((nint)mainFrame + 104));
		return true;
	}

	internal unsafe static void wxMemoryBuffer_dtor(wxMemoryBuffer* buffer)
	{
		// Drops one reference on the shared data, whose count is at data offset 12. At zero, the
		// memory pointed to by data offset 0 is freed first and the data block is deleted after
		// it. For example, a count of 2 becomes 1 and nothing is freed.
		wxMemoryBufferData* data = (wxMemoryBufferData*)(*(int*)buffer);
		*(int*)((nint)data + 12) = *(int*)((nint)data + 12) - 1;
		if (*(int*)((nint)data + 12) == 0)
		{
			free((void*)(*(int*)data));
			delete((void*)data);
		}
	}

	internal unsafe static void wxSQLite3Database_CopyDbInProgress(wxSQLite3Database* database, wxString* strSource)
	{
	}

	internal unsafe static int FirstModule_Disconnect(sqlite3_vtab* vtab)
	{
		// Both virtual-table modules share one shape: Disconnect and Close free the object they
		// are given, and the cursor keeps a row counter at offset 4. Filter resets the counter to
		// 0, Next adds one and Rowid reports it. Every callback returns 0, which is SQLITE_OK.
		sqlite3_free((void*)vtab);
		return 0;
	}

	internal unsafe static int FirstModule_Close(sqlite3_vtab_cursor* cursor)
	{
		sqlite3_free((void*)cursor);
		return 0;
	}

	internal unsafe static int FirstModule_Rowid(sqlite3_vtab_cursor* cursor, long* pRowid)
	{
		*pRowid = *(int*)((nint)cursor + 4);
		return 0;
	}

	internal unsafe static int FirstModule_Next(sqlite3_vtab_cursor* cursor)
	{
		*(int*)((nint)cursor + 4) = *(int*)((nint)cursor + 4) + 1;
		return 0;
	}

	internal unsafe static int FirstModule_Filter(sqlite3_vtab_cursor* pVtabCursor, int idxNum, sbyte* idxStr, int argc, Mem** argv)
	{
		*(int*)((nint)pVtabCursor + 4) = 0;
		return 0;
	}

	internal unsafe static int FirstModule_BestIndex(sqlite3_vtab* vtab, sqlite3_index_info* indexInfo)
	{
		return 0;
	}

	internal unsafe static int SecondModule_Disconnect(sqlite3_vtab* vtab)
	{
		// Same callbacks as FirstModule, applied to the second module's tables and cursors.
		sqlite3_free((void*)vtab);
		return 0;
	}

	internal unsafe static int SecondModule_Close(sqlite3_vtab_cursor* cursor)
	{
		sqlite3_free((void*)cursor);
		return 0;
	}

	internal unsafe static int SecondModule_Rowid(sqlite3_vtab_cursor* cursor, long* pRowid)
	{
		*pRowid = *(int*)((nint)cursor + 4);
		return 0;
	}

	internal unsafe static int SecondModule_Next(sqlite3_vtab_cursor* cursor)
	{
		*(int*)((nint)cursor + 4) = *(int*)((nint)cursor + 4) + 1;
		return 0;
	}

	internal unsafe static int SecondModule_Filter(sqlite3_vtab_cursor* pVtabCursor, int idxNum, sbyte* idxStr, int argc, Mem** argv)
	{
		*(int*)((nint)pVtabCursor + 4) = 0;
		return 0;
	}

	internal unsafe static int SecondModule_BestIndex(sqlite3_vtab* vtab, sqlite3_index_info* indexInfo)
	{
		return 0;
	}

	internal unsafe static sbyte* strstr(sbyte* _Str, sbyte* _SubStr)
	{
		// Returns whatever crt_strstr returns for the two strings.
		return crt_strstr(_Str, _SubStr);
	}

	internal static double difftime(long _Time1, long _Time2)
	{
		// Routes the C difftime to the 64-bit CRT entry point.
		return _difftime64(_Time1, _Time2);
	}

	internal unsafe static uint wxULongLongNative_GetLo(wxULongLongNative* value)
	{
		// Keeps the low 32 bits of the 64-bit value; for example, 0x100000005 gives 5.
		return (uint)(*(long*)value);
	}

	internal unsafe static PhotoAlbum* PhotoAlbum_ctor(PhotoAlbum* album)
	{
		// Only the ListBase part is constructed here.
		ListBase_ctor((ListBase*)album);
		return album;
	}

	internal unsafe static OwnedBufferA* OwnedBufferA_ctor(OwnedBufferA* buffer)
	{
		*(int*)((nint)buffer + 4) = 0;
		*(int*)buffer = 0;
		return buffer;
	}

	internal unsafe static void OwnedBufferA_dtor(OwnedBufferA* buffer)
	{
		uint data = (uint)(*(int*)buffer);
		// Frees the data only when the pointer is nonzero, so a buffer that never received data
		// needs no special handling.
		if (data != 0)
		{
			free((void*)data);
		}
	}

	internal unsafe static OwnedBufferB* OwnedBufferB_ctor(OwnedBufferB* buffer)
	{
		*(int*)((nint)buffer + 4) = 0;
		*(int*)buffer = 0;
		return buffer;
	}

	internal unsafe static void OwnedBufferB_dtor(OwnedBufferB* buffer)
	{
		uint data = (uint)(*(int*)buffer);
		if (data != 0)
		{
			free((void*)data);
		}
	}

	internal unsafe static OwnedBufferC* OwnedBufferC_ctor(OwnedBufferC* buffer)
	{
		*(int*)((nint)buffer + 4) = 0;
		*(int*)buffer = 0;
		return buffer;
	}

	internal unsafe static void OwnedBufferC_dtor(OwnedBufferC* buffer)
	{
		uint data = (uint)(*(int*)buffer);
		if (data != 0)
		{
			free((void*)data);
		}
	}

	internal unsafe static OwnedBufferD* OwnedBufferD_ctor(OwnedBufferD* buffer)
	{
		*(int*)((nint)buffer + 4) = 0;
		*(int*)buffer = 0;
		return buffer;
	}

	internal unsafe static void OwnedBufferD_dtor(OwnedBufferD* buffer)
	{
		uint data = (uint)(*(int*)buffer);
		if (data != 0)
		{
			free((void*)data);
		}
	}

	internal unsafe static int wxfcompare(void* elem1, void* elem2)
	{
		// Sort comparison in which elem1 and elem2 each point at a slot holding a Photo pointer.
		// sortColumn 1 compares the wxString at photo offset 8, 10 compares the int at offset 0,
		// and any other column compares as equal.
		Photo* first = (Photo*)(*(int*)elem1);
		Photo* second = (Photo*)(*(int*)elem2);
		// With direction 1 and values 3 and 7, the result is 1, so the smaller value sorts after
		// the larger one; direction 0 flips this to -1.
		int direction = sortDirection;

		if (sortColumn == 1)
		{
			wxString* firstName = (wxString*)((nint)first + 8);
			wxString* secondName = (wxString*)((nint)second + 8);
			if (wxString_Cmp(firstName, secondName) < 0)
			{
				int before = 1;
				if (direction == 0)
				{
					before = -before;
				}
				return before;
			}
			// Reached only when the names are not less, so a result of <= 0 here means the names
			// are equal.
			if (wxString_Cmp(firstName, secondName) <= 0)
			{
				return 0;
			}
			int after = -1;
			if (direction == 0)
			{
				after = -after;
			}
			return after;
		}

		if (sortColumn == 10)
		{
			int firstValue = *(int*)first;
			int secondValue = *(int*)second;
			if (firstValue < secondValue)
			{
				int before = 1;
				if (sortDirection == 0)
				{
					before = -before;
				}
				return before;
			}
			if (firstValue > secondValue)
			{
				int after = -1;
				if (sortDirection == 0)
				{
					after = -after;
				}
				return after;
			}
		}
		// Equal ints and any other column fall through to 0.
		return 0;
	}

	internal unsafe static sbyte* book_plist_get_string(_GHashTable* track_dict, sbyte* key)
	{
		// Returns the string only when the stored GValue passes g_type_check_value_holds for type
		// 64; a missing key or a value of any other type gives null.
		_GValue* value = (_GValue*)g_hash_table_lookup(track_dict, (void*)key);

		if (value != null && g_type_check_value_holds(value, 64u) != 0)
			return g_value_get_string(value);

		return null;
	}

	internal unsafe static long book_plist_get_int64(_GHashTable* track_dict, sbyte* key)
	{
		// Works like the string lookup but checks type 40. A missing or mismatched value gives 0,
		// which cannot be told apart from a stored 0.
		_GValue* value = (_GValue*)g_hash_table_lookup(track_dict, (void*)key);

		if (value != null && g_type_check_value_holds(value, 40u) != 0)
			return g_value_get_int64(value);

		return 0L;
	}
}

// GLib, SQLite and libgpod types: only pointers to them pass through the routines.
internal struct _GHashTable { }
internal struct _GValue { }
internal struct sqlite3_vtab { }
internal struct sqlite3_vtab_cursor { }
internal struct sqlite3_index_info { }
internal struct Mem { }
internal struct _Itdb_Artwork { }
internal struct _Itdb_Playlist { }
internal struct _Itdb_Track { }
