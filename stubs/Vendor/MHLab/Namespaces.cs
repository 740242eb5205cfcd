// Stand-in for MHLab.PATCH (patcher library): namespaces the launcher imports but takes nothing from.
namespace MHLab.PATCH.Debugging
{
    internal static class MHLabDebuggingNamespaceMarker
    {
    }
}

namespace MHLab.PATCH.Downloader
{
    internal static class MHLabDownloaderNamespaceMarker
    {
    }
}

namespace MHLab.PATCH.Downloader.FTPCredentials
{
    internal static class MHLabFtpCredentialsNamespaceMarker
    {
    }
}
