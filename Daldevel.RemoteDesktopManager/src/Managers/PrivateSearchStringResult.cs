using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Entries found by name in the private vault, each with how its name matched.
    /// </summary>
    public partial class PrivateSearchStringResult
    {
        public PrivateSearchStringResult(List<(string id, PrivateSearchStringResultType type)> results)
        {
            this.Results = results;
        }

        public List<(string id, PrivateSearchStringResultType type)> Results { get; }
    }

    public enum PrivateSearchStringResultType
    {
        ExactCaseInsensitiveMatch,
        StartsWith
    }
}
