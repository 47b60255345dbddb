/*
 * Allocates zero-filled C runtime memory with calloc and builds the wide strings, byte strings and
 * int blocks that the tests pass to the native routines.
 */
using static Module1;

// Native test data in C runtime memory.
internal static unsafe class Native
{
    internal static byte* Block(int size) => (byte*)calloc((uint)size, 1u);

    internal static wxString* Str(string text)
    {
        var s = (wxString*)Block(4);
        StringConstruct(s);
        fixed (char* p = text) StringAssign(s, p);
        return s;
    }

    internal static string Text(wxString* s) => new string(StringCStr(s));

    /// <summary>
    /// Reads the int 12 bytes before the first character, which the tests treat as the string's
    /// reference count.
    /// </summary>
    internal static int Refs(wxString* s) => ((int*)StringCStr(s))[-3];

    internal static sbyte* Ansi(string text)
    {
        // The zeroed extra byte ends the string.
        var p = (sbyte*)Block(text.Length + 1);
        for (int i = 0; i < text.Length; i++) p[i] = (sbyte)text[i];
        return p;
    }

    // A block of ints, each at its 4-byte slot.
    internal static int* Ints(params int[] values)
    {
        var p = (int*)Block(values.Length * 4);
        for (int i = 0; i < values.Length; i++) p[i] = values[i];
        return p;
    }
}
