// Stand-in for the iTunes COM type library: the program only holds these objects through GCHandles.
namespace iTlibX
{
    internal class iTunesLibrary { }

    internal class Playlist { }
}
