namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// A candidate of an import; Tag holds the entry read.
    /// </summary>
    public partial class ImportItem
    {
        public string Name { get; set; }

        public string Group { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// Names of the existing entries with the same host.
        /// </summary>
        public string ExistList { get; set; }

        public object Tag { get; set; }
    }
}
