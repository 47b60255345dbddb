/*
 * Treats a wxString as one 4-byte character pointer with a reference-counted header 12 bytes
 * before it; copying goes through the base constructor.
 */
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct wxString
{
	public static unsafe void CopyConstruct(wxString* target, wxString* source)
	{
		Module1.wxStringBase_ctor((wxStringBase*)target, (wxStringBase*)source);
	}

	public static unsafe void Destruct(wxString* str)
	{
		// The count is the header's first int. A count of -1 is never changed; otherwise the count
		// drops by one, and at 0 the header block is freed.
		wxStringData* data = (wxStringData*)(*(int*)str - 12);
		int references = *(int*)data;
		if (references != -1)
		{
			int remaining = references - 1;
			*(int*)data = remaining;
			if (remaining == 0)
			{
				Module1.free((void*)data);
			}
		}
	}
}
