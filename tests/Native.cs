using System;
using System.Runtime.InteropServices;

// Native test data in C runtime memory, and a wxString made from text.
internal static unsafe class Native
{
    internal static byte* Block(int size) => (byte*)Module1.calloc((uint)size, 1u);

    internal static wxString* String(string text)
    {
        var s = (wxString*)Block(4);
        fixed (char* p = text + "\0") Module1.cwt(s, '\0', 0u);
        fixed (char* p = text) Module1.cxa(s, text.Length == 0 ? null : p);
        return s;
    }

    internal static string Text(wxString* s) => new string(Module1.cwx(s));

    internal static int Refs(wxString* s) => ((int*)Module1.cwx(s))[-3];
}
