namespace PelveRo {
    /// <summary>One File entry of the patch server's manifest.xml.</summary>
    internal sealed class ManifestFile {
        public string Path { get; set; }
        public string Url { get; set; }
        public string Md5 { get; set; }
        public long Size { get; set; }
        public bool Preserve { get; set; }
    }
}
