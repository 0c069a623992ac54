/*
 * Compile-time constants naming a product, its download location, manifest and executable files,
 * install folder, website and game server address.
 */
namespace PelveRo
{
    internal static class ProductConfig
    {
        public const string ProductName = "IxleVex";
        /// <summary>
        /// Ends with a slash, so a file name appended to it stays under this folder.
        /// </summary>
        public const string BaseUrl = "http://203.0.113.10/client/";
        public const string ManifestName = "manifest.xml";
        public const string GameExe = "game.exe";
        public const string InstallFolderName = "KiemThe";
        public const string Website = "https://portal.example/";
        public const string GameServerIp = "203.0.113.20";
    }
}
