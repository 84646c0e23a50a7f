/*
 * Lets a text search match a connection by its version: the constructor tags the descriptor as a
 * version search, and GetText supplies the connection's version string.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public class SearchVersionDescriptor : SearchTextDescriptor
    {
        public SearchVersionDescriptor()
        {
            SearchItemType = Daldevel.RemoteDesktopManager.SearchItemType.Version;
        }

        protected override string GetText(Connection connection)
        {
            return connection.MetaInformation.Version;
        }
    }
}
