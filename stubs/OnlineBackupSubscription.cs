// Stand-in for the billing of the online backup subscription: unpaid, so backups are expired. Only a
// test sets it paid.
namespace Daldevel.Stubs
{
    public static class OnlineBackupSubscription
    {
        public static bool IsPaid { get; set; }
    }
}
