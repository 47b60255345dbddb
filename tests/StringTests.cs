/*
 * Drives the reference-counted string routines, pointer arrays, linked lists, copied song records
 * and the memory buffer over zeroed blocks from Native. Each test sets and reads fields at fixed
 * byte offsets and checks sharing through Refs.
 */
using Xunit;
using static Module1;
using static Native;

public unsafe class StringTests
{
    [Fact]
    public void StringValuesAreBuiltChangedComparedAndReleased()
    {
        var empty = (wxString*)Block(4);
        StringConstruct(empty);
        Assert.True(StringCStr(empty) == wxEmptyString);
        wxString* a = Str("abc");
        var b = (wxString*)Block(4);
        wxString.CopyConstruct(b, a);
        var c = (wxString*)Block(4);
        StringConstruct(c, a);
        // Both copies share a's data rather than duplicating it: one owner plus two copies gives
        // 3.
        Assert.Equal(3, Refs(a));
        Assert.True(StringCStr(b) == StringCStr(a) && StringGetData(c) == StringCStr(a));

        var r = (wxString*)Block(4);
        StringConstruct(r, '-', 3u);
        Assert.Equal("---", Text(r));
        StringConstruct(r);
        StringConstructRepeat(r, '+', 2u);
        Assert.Equal("++", Text(r));

        wxString* s = Str("xyz");
        StringAssign(s, a);
        // Assigning a adds a reference (3 to 4); assigning literal text releases it again.
        Assert.Equal(4, Refs(a));
        fixed (char* hello = "hello") StringAssignText(s, hello);
        Assert.Equal(3, Refs(a));
        StringAppend(s, '!');
        Assert.Equal("hello!", Text(s));
        // Two characters from index 1 go: "hello!" becomes "hlo!".
        StringRemove(s, 1u, 2u);
        Assert.Equal("hlo!", Text(s));
        fixed (char* same = "hlo!", other = "hlo")
        {
            Assert.True(StringEquals(s, same) && !StringEquals(s, other));
            Assert.True(StringNotEquals(other, s) && !StringNotEquals(same, s));
        }
        StringEmpty(s);
        Assert.Equal("", Text(s));

        var song = (Song*)Block(64);
        *(char**)((byte*)song + 44) = wxEmptyString;
        fixed (char* name = "a.mp3") SongSetFileName(song, name);
        Assert.Equal("a.mp3", new string(SongGetFileName(song)));

        wxString.Destruct(b);
        StringDestruct(c);
        Assert.Equal(1, Refs(a));
        var find = (_X_FIND_DATAA*)Block(44);
        *(char**)((byte*)find + 40) = StringCStr(a);
        FindDataDestruct(find);
        wxString.Destruct(empty);
        SCopyedDestruct((SCopyed*)empty);
        // After both destructions, Refs on the empty data reads -1.
        Assert.Equal(-1, Refs(empty));
    }

    [Fact]
    public void SharedStringsAreCopiedBeforeChangeAndBoundsHold()
    {
        wxString* a = Str("shared");
        var b = (wxString*)Block(4);
        wxString.CopyConstruct(b, a);
        // b shares a's data, so each change first gives the changed string its own copy; both
        // strings end with a count of 1.
        StringAppend(b, 'x');
        // A length past the end is clipped: from index 3 only "sha" is left.
        StringRemove(a, 3u, 100u);
        Assert.Equal("sharedx", Text(b));
        Assert.Equal("sha", Text(a));
        Assert.Equal(1, Refs(a));
        Assert.Equal(1, Refs(b));
        // A length beyond the text leaves it unchanged, self-assignment keeps the text, and null
        // text assigns the empty string.
        StringTruncate(a, 10u);
        Assert.Equal("sha", Text(a));
        StringAssign(a, a);
        Assert.Equal("sha", Text(a));
        StringAssignText(a, (char*)null);
        Assert.Equal("", Text(a));
    }

    [Fact]
    public void ArraysAddFindRemoveAndRelease()
    {
        var array = (wxArrayPtrVoid*)Block(12);
        ArrayPtrVoidConstruct(array);
        // A count of 2 appends the value twice; iTunesLibAdd appends to the same array, so 22
        // lands at index 2.
        ArrayPtrVoidAdd(array, (void*)11, 2u);
        iTunesLibAdd((CiTunesLib*)array, (CLibSongInfo*)22);
        Assert.Equal(3u, BaseArrayPtrVoidGetCount((wxBaseArrayPtrVoid*)array));
        Assert.Equal(22, (int)*ArrayTreeListItemsItem((wxArrayTreeListItems*)array, 2u));
        Assert.Equal(2, wxBaseArrayPtrVoid_Index((wxBaseArrayPtrVoid*)array, (void*)22, false));
        // With true the search runs from the end and finds the later 11 at index 1.
        Assert.Equal(1, wxBaseArrayPtrVoid_Index((wxBaseArrayPtrVoid*)array, (void*)11, true));
        ArrayPtrVoidDestruct(array);

        var strings = (wxArrayString*)Block(16);
        *(int*)((byte*)strings + 12) = 1;
        ArrayStringConstruct(strings);
        Assert.Equal(0, *(int*)((byte*)strings + 4) + *(int*)((byte*)strings + 12));
        foreach (var release in new System.Action<System.IntPtr>[] { p => ArrayIntDestruct((wxArrayInt*)p), p => ArrayShortDestruct((wxArrayShort*)p),
            p => ListBoxItemsArrayDestruct((wxListBoxItemsArray*)p), p => AcceleratorArrayDestruct((wxAcceleratorArray*)p) })
        {
            byte* filled = Block(12);
            BaseArrayPtrVoidAdd((wxBaseArrayPtrVoid*)filled, null, 3u);
            release((System.IntPtr)filled);
        }
    }

    [Fact]
    public void ListsInsertAfterANodeAndTearDown()
    {
        var list = (wxStringListBase*)Block(12);
        // The header holds the count, first node and last node at ints 0 to 2, and each node keeps
        // its previous and next pointers at ints 1 and 2. Inserting after null puts a node at the
        // head.
        var a = StringListInsert(list, null, (char*)1);
        var b = StringListInsert(list, a, (char*)2);
        var first = StringListInsert(list, null, (char*)3);
        var fields = (int*)list;
        Assert.Equal(3, fields[0]);
        Assert.True(fields[1] == (int)first && ((int*)first)[2] == (int)a && ((int*)a)[2] == (int)b && fields[2] == (int)b);
        // Destroying a node unlinks it from both neighbours and decrements the count.
        StringListNodeDestruct(a);
        Assert.True(((int*)first)[2] == (int)b && ((int*)b)[1] == (int)first && fields[0] == 2);
        StringListDestruct((wxStringList*)list);
        Assert.Equal(0, fields[0] + fields[1] + fields[2]);

        var objects = (wxListBase*)Block(12);
        var node = ListBaseInsert(objects, null, null);
        ObjectListNodeDestruct((wxObjectListNode*)node);
        WindowListDestruct((wxWindowList*)objects);
        Assert.Equal(0, *(int*)objects);
    }

    [Fact]
    public void CopiedSongRecordsShareTheirName()
    {
        var record = (SCopyed*)Block(4);
        SCopyedConstruct(record);
        fixed (char* name = "song.mp3") StringAssign((wxString*)record, name);
        var copyed = (CCopyed*)Block(12);
        CopyedConstruct(copyed);
        // Each add stores a copy that shares the name, so two adds plus the original give 3
        // references; destroying one copy brings the count back to 2.
        CopyedAdd(copyed, record);
        CopyedAdd(copyed, record);
        Assert.Equal(2u, CopyedGetCount(copyed));
        var copy = (SCopyed*)*ArrayTreeListItemsItem((wxArrayTreeListItems*)copyed, 1u);
        Assert.Equal("song.mp3", Text((wxString*)copy));
        Assert.Equal(3, Refs((wxString*)record));
        SCopyedDestruct(copy);
        Assert.Equal(2, Refs((wxString*)record));
    }

    [Fact]
    public void MemoryBufferIsFreedWithItsLastReference()
    {
        byte* data = Block(16);
        *(void**)data = Block(8);
        *(int*)(data + 12) = 2;
        var buffer = (wxMemoryBuffer*)Block(4);
        *(byte**)buffer = data;
        wxMemoryBuffer_dtor(buffer);
        Assert.Equal(1, *(int*)(data + 12));
        wxMemoryBuffer_dtor(buffer);
    }
}
