// The program's own types that the routines only reach through pointers, at the offsets they read.
using System.Runtime.InteropServices;

/// <summary>
/// Each type is empty and used only through pointers. Code casts those pointers to byte* or int*
/// and reaches fields by offset, so changing an offset means changing every site that uses it.
/// </summary>
internal struct CAmdConnection { }
internal struct CCopyed { }
internal struct CLibSongInfo { }
internal struct COptionForm { }
internal struct CSysFolder { }
internal struct CVOWListCtrl { }
internal struct C_ItemList { }
internal struct CiPhoneDetectThread { }
internal struct CiPodDetectThread { }
internal struct CiTunes { }
internal struct CiTunesLib { }
internal struct CiTunesXml { }
internal struct GUIFrame { }
internal struct IntPair { }
internal struct ItemBase { }
internal struct ListBase { }
internal struct OptionDialog { }
internal struct OwnedBufferA { }
internal struct OwnedBufferB { }
internal struct OwnedBufferC { }
internal struct OwnedBufferD { }
internal struct Photo { }
internal struct PhotoAlbum { }
internal struct RegisterDlg { }
internal struct ReplaceDialog { }
internal struct SCopyed { }
internal struct Song { }
internal struct TransferThread { }
internal struct _X_FIND_DATAA { }
internal struct fa { }
internal struct fb { }
internal struct LibraryHandle { }
internal struct PlaylistHandle { }
internal struct StringHandle { }
internal struct iPlaylist { }
internal struct iCopyBotApp { }
internal struct iCopyBotFrame { }

namespace CrtImplementationDetails
{
    /// <summary>
    /// Four bytes, matching the StringHandle that LanguageSupportInitializeCore writes through a
    /// cast of the LanguageSupport pointer; ModuleStart keeps one on its stack.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport { }

    internal struct ThisModule { }
}
