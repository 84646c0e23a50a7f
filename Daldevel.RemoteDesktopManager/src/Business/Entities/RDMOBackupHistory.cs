using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// One stored online backup: who made it, when and what it holds.
    /// </summary>
    public partial class RDMOBackupHistory
    {
        public int ID { get; set; }

        public DateTime UtcDate { get; set; }

        public string UserName { get; set; } = string.Empty;

        public string MachineName { get; set; } = string.Empty;

        public int EntryCount { get; set; }

        public int ItemCount { get; set; }

        public bool ManualBackup { get; set; }

        public string Note { get; set; } = string.Empty;

        public bool Star { get; set; }
    }
}
