// Stand-in for the billing of the online backup subscription: unpaid, so backups are expired. Only a
// test sets it paid.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Daldevel.Stubs
{
    public static class OnlineBackupSubscription
    {
        public static bool IsPaid { get; internal set; }
    }
}
