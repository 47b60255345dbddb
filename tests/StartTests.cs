/*
 * Covers cleanup of song file names and path parsing, one-group Base64 and hex decoding, the key
 * hash, some C library wrappers and a full run of Main. Run pins a NUL-terminated copy of the text
 * and lets the routine edit it in place. It then returns what remains up to the first NUL, so a
 * routine that shortens the text by writing a terminator shows in the result.
 */
using Xunit;
using static Module1;

public unsafe class StartTests
{
    private static string Run(string text, System.Func<System.IntPtr, object> act, out object result)
    {
        fixed (char* p = text + "\0")
        {
            result = act((System.IntPtr)p);
            return new string(p);
        }
    }

    [Fact]
    public void SongFileNamesAreCleaned()
    {
        // The ten control and reserved characters each become an underscore, and the return value
        // is that count.
        Assert.Equal("a_b_c_d_e_f_g_h_i_j_k", Run("a\u0001b\\c/d:e*f?g\"h<i>j|k", p => MyPathCleanupSpec((char*)p), out object n));
        Assert.Equal(10, n);
        Assert.Equal(0, MyPathCleanupSpec(null));
        Assert.Equal("x_", Run("x\u007f", p => MyPathCleanupSpec((char*)p), out _));

        // Leading spaces turn into underscores and trailing ones are cut; only a dot at index 0 is
        // replaced, so "  .a" keeps its dot.
        Assert.Equal("__a", Run("  a  ", p => (System.IntPtr)Trim((char*)p), out _));
        Assert.Equal("_a", Run(".a", p => (System.IntPtr)Trim((char*)p), out _));
        Assert.Equal("__.a", Run("  .a", p => (System.IntPtr)Trim((char*)p), out _));
        Assert.Equal("", Run("", p => (System.IntPtr)Trim((char*)p), out _));

        Run("d.x\\a.b\\song.mp3", p => new string(PathFindFileName((char*)p)), out object name);
        Assert.Equal("song.mp3", name);
        Run("d.x\\a.b\\song.mp3", p => new string(PathFindExtension((char*)p)), out object ext);
        Assert.Equal(".mp3", ext);
        // A dot in a folder name does not count: with no dot after the last separator the result
        // is null, and removal leaves the path as it was.
        Run("d.x/song", p => (System.IntPtr)PathFindExtension((char*)p), out object none);
        Assert.Equal(System.IntPtr.Zero, none);
        Assert.Equal("x\\a.b", Run("x\\a.b.mp3", p => { PathRemoveExtension((char*)p); return 0; }, out _));
        Assert.Equal("d.x\\song", Run("d.x\\song", p => { PathRemoveExtension((char*)p); return 0; }, out _));
    }

    private static byte[] Decode(string group)
    {
        byte* input = (byte*)Native.Ansi(group), output = Native.Block(3);
        UnBase64(input, output);
        return new[] { output[0], output[1], output[2] };
    }

    [Fact]
    public void Base64GroupsAndHexDigitsDecode()
    {
        Assert.Equal(new byte[] { 77, 97, 110 }, Decode("TWFu"));
        Assert.Equal(new byte[] { 0xFB, 0xFF, 0xBF }, Decode("+/+/"));
        Assert.Equal(new byte[] { 0xD3, 0x5D, 0xB7 }, Decode("0123"));
        // Padding leaves the missing positions as zero bytes.
        Assert.Equal(new byte[] { 77, 0, 0 }, Decode("TQ=="));
        UnBase64(null, Native.Block(3));
        Assert.Equal(new[] { 0, 9, 10, 15, 10, 15, 0, 0 }, System.Array.ConvertAll("09afAFg/".ToCharArray(), c => (int)HexToNum(c)));
    }

    [Fact]
    public void KeyHashRunsOverUtf8Bytes()
    {
        // The expected values fit h = h*16 + byte: "AB" gives 65*16 + 66 = 1106, and an empty key
        // gives 0.
        fixed (char* a = "A\0", ab = "AB\0", empty = "\0", e = "\u00e9\0")
        {
            Assert.Equal(65u, HashKey(a));
            Assert.Equal(1106u, HashKey(ab));
            Assert.Equal(0u, HashKey(empty));
            Assert.Equal(0x0FFFF229u, HashKey(e));
        }
    }

    [Fact]
    public void CLibraryHelpersWork()
    {
        sbyte* text = Native.Ansi("hello world");
        Assert.Equal(6, (int)(strstr(text, Native.Ansi("wor")) - text));
        Assert.True(strstr(text, Native.Ansi("xyz")) == null);
        Assert.Equal(6.0, difftime(10, 4));
        Assert.Equal(-1.5e9, difftime(0, 1500000000));
        // Only the low 32 bits come back, so the 1 in bit 32 is dropped.
        long value = 0x100000005L;
        Assert.Equal(5u, wxULongLongNative_GetLo((wxULongLongNative*)&value));
    }

    [Fact]
    public void StartRunsTheApplicationAndTearsItDown()
    {
        // The 4-byte pointer check matters because these tests cast native pointers to int.
        Assert.Equal(0, Main(new[] { "--a" }));
        Assert.Equal(0, AppInstance);
        Assert.True(mainFrame == null);
        Assert.Equal(4, System.IntPtr.Size);
    }
}
