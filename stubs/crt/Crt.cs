// Stand-in for the parts of the Microsoft C runtime that have no C library counterpart here:
// the native at-exit teardown and pointer encoding with a per-process cookie.
internal unsafe partial class Module1
{
    private static readonly int pointerCookie = new System.Random().Next() | 1;

    // Runs the native at-exit work; this program registers none with the C runtime.
    internal static void _cexit()
    {
    }

    internal static void* _encode_pointer(void* pointer)
    {
        return (void*)((int)pointer ^ pointerCookie);
    }

    internal static void* _decode_pointer(void* pointer)
    {
        return (void*)((int)pointer ^ pointerCookie);
    }
}
