// Stand-in for the vendor's licence service, which grades a registration serial. It refuses every
// serial: no licence is granted here, so licensed features stay locked.
namespace Daldevel.Stubs
{
    public enum LicenceLevel
    {
        None,
        Site
    }

    public static class LicenceService
    {
        public static LicenceLevel GetLevel(string serial)
        {
            return LicenceLevel.None;
        }
    }
}
