// Stand-in for wxWidgets 2.8 strings, arrays and lists. A wxString is the pointer to its characters,
// with a 12-byte header {refs, length, capacity} before them in one C runtime allocation; refs -1
// marks a static string that is never counted or freed. Arrays are {capacity, count, items}.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static readonly char* wxEmptyString = StaticEmptyString();

    private static char* StaticEmptyString()
    {
        int* header = (int*)calloc(16u, 1u);
        header[0] = -1;
        return (char*)(header + 3);
    }

    private static char* NewStringData(uint length)
    {
        int* header = (int*)malloc(12u + (length + 1u) * 2u);
        header[0] = 1;
        header[1] = (int)length;
        header[2] = (int)length;
        char* chars = (char*)(header + 3);
        chars[length] = '\0';
        return chars;
    }

    private static void SetStringData(wxStringBase* s, char* chars)
    {
        StringDestruct((wxString*)s);
        *(char**)s = chars;
    }

    // Builds a new copy holding the first keep characters, those after the skipped ones, and count
    // times ch; the old data is released, so a shared string is never changed in place.
    private static wxStringBase* RebuildString(wxStringBase* s, uint keep, uint skip, uint count, char ch)
    {
        char* old = *(char**)s;
        uint length = (uint)((int*)old)[-2];
        uint tail = length - keep - skip;
        // Every edit builds a new buffer whose capacity equals its length, even for an unshared
        // string; wxWidgets 2.8 edits an unshared string in place and allocates with room to
        // spare.
        char* chars = NewStringData(keep + tail + count);
        Buffer.MemoryCopy(old, chars, keep * 2, keep * 2);
        Buffer.MemoryCopy(old + keep + skip, chars + keep, tail * 2, tail * 2);
        for (uint i = 0; i < count; i++)
        {
            chars[keep + tail + i] = ch;
        }
        SetStringData(s, chars);
        return s;
    }

    internal static void wxStringBase_ctor(wxStringBase* dst, wxStringBase* src)
    {
        char* chars = *(char**)src;
        if (((int*)chars)[-3] != -1)
        {
            ((int*)chars)[-3]++;
        }
        *(char**)dst = chars;
    }

    internal static void StringBaseConstruct(wxStringBase* s, uint n, char ch)
    {
        *(char**)s = wxEmptyString;
        RebuildString(s, 0u, 0u, n, ch);
    }

    internal static wxStringBase* StringBaseAssignCopy(wxStringBase* s, uint length, char* text, uint n)
    {
        char* chars = NewStringData(n);
        Buffer.MemoryCopy(text, chars, n * 2, n * 2);
        SetStringData(s, chars);
        return s;
    }

    internal static wxStringBase* StringBaseAssign(wxStringBase* s, char* text)
    {
        uint n = wxStrlen(text);
        return StringBaseAssignCopy(s, n, text, n);
    }

    internal static wxStringBase* StringAssign(wxStringBase* dst, wxStringBase* src)
    {
        char* chars;
        wxStringBase_ctor((wxStringBase*)&chars, src);
        SetStringData(dst, chars);
        return dst;
    }

    internal static int wxString_Cmp(wxString* s1, wxString* s2)
    {
        return wxString_Cmp(s1, *(char**)s2);
    }

    internal static int wxString_Cmp(wxString* s1, char* s2)
    {
        return string.CompareOrdinal(new string(*(char**)s1), new string(s2));
    }

    internal static void StringTruncate(wxString* s, uint length)
    {
        uint current = (uint)(*(int**)s)[-2];
        if (length < current)
        {
            RebuildString((wxStringBase*)s, length, current - length, 0u, '\0');
        }
    }

    internal static wxStringBase* StringBaseErase(wxStringBase* s, uint start, uint n)
    {
        uint length = (uint)(*(int**)s)[-2];
        return RebuildString(s, start, Math.Min(n, length - start), 0u, '\0');
    }

    internal static wxStringBase* StringBaseAppend(wxStringBase* s, uint n, char ch)
    {
        return RebuildString(s, (uint)(*(int**)s)[-2], 0u, n, ch);
    }

    internal static void BaseArrayPtrVoidConstruct(wxBaseArrayPtrVoid* array)
    {
        ((int*)array)[0] = 0;
        ((int*)array)[1] = 0;
        ((int*)array)[2] = 0;
    }

    internal static void BaseArrayPtrVoidDestruct(wxBaseArrayPtrVoid* array)
    {
        free(((void**)array)[2]);
    }

    internal static void BaseArrayIntDestruct(wxBaseArrayInt* array)
    {
        free(((void**)array)[2]);
    }

    internal static void BaseArrayShortDestruct(wxBaseArrayShort* array)
    {
        free(((void**)array)[2]);
    }

    internal static void BaseArrayPtrVoidAdd(wxBaseArrayPtrVoid* array, void* item, uint n)
    {
        int* fields = (int*)array;
        uint count = (uint)fields[1];
        if (count + n > (uint)fields[0])
        {
            uint capacity = Math.Max(count + n, (uint)fields[0] * 2);
            void** items = (void**)malloc(capacity * 4);
            Buffer.MemoryCopy((void*)fields[2], items, count * 4, count * 4);
            free((void*)fields[2]);
            fields[0] = (int)capacity;
            fields[2] = (int)items;
        }
        for (uint i = 0; i < n; i++)
        {
            ((void**)fields[2])[count + i] = item;
        }
        fields[1] = (int)(count + n);
    }

    internal static int wxBaseArrayPtrVoid_Index(wxBaseArrayPtrVoid* array, void* item, [MarshalAs(UnmanagedType.U1)] bool fromEnd)
    {
        int count = ((int*)array)[1];
        void** items = ((void***)array)[2];
        for (int i = 0; i < count; i++)
        {
            int index = fromEnd ? count - 1 - i : i;
            if (items[index] == item)
            {
                return index;
            }
        }
        return -1;
    }

    internal static void ArrayStringInit(wxArrayString* array, [MarshalAs(UnmanagedType.U1)] bool autoSort)
    {
        BaseArrayPtrVoidConstruct((wxBaseArrayPtrVoid*)array);
        *(bool*)((byte*)array + 12) = autoSort;
    }

    // A list is {count, first, last}; a node {data, previous, next, list}.
    internal static wxNodeBase* ListBaseInsert(wxListBase* list, wxNodeBase* prev, void* data)
    {
        int* node = (int*)calloc(16u, 1u);
        int* fields = (int*)list;
        node[0] = (int)data;
        node[3] = (int)list;
        node[1] = (int)prev;
        node[2] = prev != null ? ((int*)prev)[2] : fields[1];
        if (prev != null)
        {
            ((int*)prev)[2] = (int)node;
        }
        else
        {
            fields[1] = (int)node;
        }
        if (node[2] != 0)
        {
            ((int*)node[2])[1] = (int)node;
        }
        else
        {
            fields[2] = (int)node;
        }
        fields[0]++;
        return (wxNodeBase*)node;
    }

    internal static void NodeBaseDestruct(wxNodeBase* node)
    {
        int* fields = (int*)node;
        int* list = (int*)fields[3];
        if (list == null)
        {
            return;
        }
        if (fields[1] != 0) ((int*)fields[1])[2] = fields[2]; else list[1] = fields[2];
        if (fields[2] != 0) ((int*)fields[2])[1] = fields[1]; else list[2] = fields[1];
        list[0]--;
        fields[3] = 0;
    }

    internal static void ListBaseDestruct(wxListBase* list)
    {
        // Only the nodes are freed and the data they hold is never released here, whereas
        // wxWidgets 2.8 also deletes that data when the list is set to delete its contents.
        while (((int*)list)[1] != 0)
        {
            wxNodeBase* node = (wxNodeBase*)((int*)list)[1];
            NodeBaseDestruct(node);
            free(node);
        }
    }
}
