// Stand-in for the Win32 API the routines call: window handles, UTF-16 to multibyte conversion and
// window messages. There is no window here, so a message reaches nothing.
internal struct HINSTANCE__ { }

internal struct HWND__ { }

internal unsafe partial class Module1
{
    // srcLen -1 converts up to and including the terminator; returns the bytes written, 0 when they
    // don't all fit in dstSize, after writing the part that does.
    internal static int WideCharToMultiByte(uint codePage, uint flags, char* src, int srcLen, sbyte* dst, int dstSize, int defaultChar, int usedDefaultChar)
    {
        if (srcLen == -1)
        {
            srcLen = (int)wxStrlen(src) + 1;
        }
        byte[] bytes = System.Text.Encoding.GetEncoding((int)codePage).GetBytes(new string(src, 0, srcLen));
        int written = System.Math.Min(bytes.Length, dstSize);
        System.Runtime.InteropServices.Marshal.Copy(bytes, 0, (System.IntPtr)dst, written);
        return written == bytes.Length ? written : 0;
    }

    internal static int SendMessageW(HWND__* hWnd, uint msg, uint wParam, int lParam)
    {
        return 0;
    }
}
