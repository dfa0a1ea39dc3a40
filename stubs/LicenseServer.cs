// Stand-in for the maker's licence server, which cannot be reached from here. It refuses every
// request: no right is ever granted.
namespace Fragenlernsoftware.License
{
    internal static class LicenseServer
    {
        internal static LicenseRights[] RequestGrantedRights()
        {
            return new LicenseRights[0];
        }
    }
}
