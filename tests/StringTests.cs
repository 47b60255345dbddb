using Xunit;
using static Module1;
using static Native;

public unsafe class StringTests
{
    [Fact]
    public void StringValuesAreBuiltChangedComparedAndReleased()
    {
        var empty = (wxString*)Block(4);
        cwt(empty);
        Assert.True(cwx(empty) == wxEmptyString);
        wxString* a = Str("abc");
        var b = (wxString*)Block(4);
        wxString.CopyConstruct(b, a);
        var c = (wxString*)Block(4);
        cwt(c, a);
        Assert.Equal(3, Refs(a));
        Assert.True(cwx(b) == cwx(a) && ddp(c) == cwx(a));

        var r = (wxString*)Block(4);
        cwt(r, '-', 3u);
        Assert.Equal("---", Text(r));
        cwt(r);
        StringConstructRepeat(r, '+', 2u);
        Assert.Equal("++", Text(r));

        wxString* s = Str("xyz");
        cwy(s, a);
        Assert.Equal(4, Refs(a));
        fixed (char* hello = "hello") cxa(s, hello);
        Assert.Equal(3, Refs(a));
        cxa(s, '!');
        Assert.Equal("hello!", Text(s));
        dfh(s, 1u, 2u);
        Assert.Equal("hlo!", Text(s));
        fixed (char* same = "hlo!", other = "hlo")
        {
            Assert.True(cxc(s, same) && !cxc(s, other));
            Assert.True(cxd(other, s) && !cxd(same, s));
        }
        cwv(s);
        Assert.Equal("", Text(s));

        var song = (Song*)Block(64);
        *(char**)((byte*)song + 44) = wxEmptyString;
        fixed (char* name = "a.mp3") ddt(song, name);
        Assert.Equal("a.mp3", new string(ddu(song)));

        wxString.Destruct(b);
        cxb(c);
        Assert.Equal(1, Refs(a));
        var find = (_X_FIND_DATAA*)Block(44);
        *(char**)((byte*)find + 40) = cwx(a);
        ddk(find);
        wxString.Destruct(empty);
        dka((SCopyed*)empty);
        Assert.Equal(-1, Refs(empty));
    }

    [Fact]
    public void SharedStringsAreCopiedBeforeChangeAndBoundsHold()
    {
        wxString* a = Str("shared");
        var b = (wxString*)Block(4);
        wxString.CopyConstruct(b, a);
        cxa(b, 'x');
        dfh(a, 3u, 100u);
        Assert.Equal("sharedx", Text(b));
        Assert.Equal("sha", Text(a));
        Assert.Equal(1, Refs(a));
        Assert.Equal(1, Refs(b));
        StringTruncate(a, 10u);
        Assert.Equal("sha", Text(a));
        cwy(a, a);
        Assert.Equal("sha", Text(a));
        cxa(a, (char*)null);
        Assert.Equal("", Text(a));
    }

    [Fact]
    public void ArraysAddFindRemoveAndRelease()
    {
        var array = (wxArrayPtrVoid*)Block(12);
        cxq(array);
        ddr(array, (void*)11, 2u);
        dgq((CiTunesLib*)array, (CLibSongInfo*)22);
        Assert.Equal(3u, BaseArrayPtrVoidGetCount((wxBaseArrayPtrVoid*)array));
        Assert.Equal(22, (int)*ArrayTreeListItemsItem((wxArrayTreeListItems*)array, 2u));
        Assert.Equal(2, wxBaseArrayPtrVoid_Index((wxBaseArrayPtrVoid*)array, (void*)22, false));
        Assert.Equal(1, wxBaseArrayPtrVoid_Index((wxBaseArrayPtrVoid*)array, (void*)11, true));
        cxr(array);

        var strings = (wxArrayString*)Block(16);
        *(int*)((byte*)strings + 12) = 1;
        cxe(strings);
        Assert.Equal(0, *(int*)((byte*)strings + 4) + *(int*)((byte*)strings + 12));
        foreach (var release in new System.Action<System.IntPtr>[] { p => ArrayIntDestruct((wxArrayInt*)p), p => ArrayShortDestruct((wxArrayShort*)p),
            p => ListBoxItemsArrayDestruct((wxListBoxItemsArray*)p), p => AcceleratorArrayDestruct((wxAcceleratorArray*)p) })
        {
            byte* filled = Block(12);
            euz((wxBaseArrayPtrVoid*)filled, null, 3u);
            release((System.IntPtr)filled);
        }
    }

    [Fact]
    public void ListsInsertAfterANodeAndTearDown()
    {
        var list = (wxStringListBase*)Block(12);
        var a = StringListInsert(list, null, (char*)1);
        var b = StringListInsert(list, a, (char*)2);
        var first = StringListInsert(list, null, (char*)3);
        var fields = (int*)list;
        Assert.Equal(3, fields[0]);
        Assert.True(fields[1] == (int)first && ((int*)first)[2] == (int)a && ((int*)a)[2] == (int)b && fields[2] == (int)b);
        cxn(a);
        Assert.True(((int*)first)[2] == (int)b && ((int*)b)[1] == (int)first && fields[0] == 2);
        cxp((wxStringList*)list);
        Assert.Equal(0, fields[0] + fields[1] + fields[2]);

        var objects = (wxListBase*)Block(12);
        var node = ListBaseInsert(objects, null, null);
        cxl((wxObjectListNode*)node);
        dbk((wxWindowList*)objects);
        Assert.Equal(0, *(int*)objects);
    }

    [Fact]
    public void CopiedSongRecordsShareTheirName()
    {
        var record = (SCopyed*)Block(4);
        SCopyedConstruct(record);
        fixed (char* name = "song.mp3") cwy((wxString*)record, name);
        var copyed = (CCopyed*)Block(12);
        djq(copyed);
        dju(copyed, record);
        dju(copyed, record);
        Assert.Equal(2u, djr(copyed));
        var copy = (SCopyed*)*ArrayTreeListItemsItem((wxArrayTreeListItems*)copyed, 1u);
        Assert.Equal("song.mp3", Text((wxString*)copy));
        Assert.Equal(3, Refs((wxString*)record));
        dka(copy);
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
