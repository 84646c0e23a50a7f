using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The data source definitions (DataSources.xml), the user settings (UserSettings.xml) and the current
    /// data source, all in the data folder.
    /// </summary>
    public static partial class DataSourceManager
    {
        private const string DataSourcesFileName = "DataSources.xml";
        private const string UserSettingsFileName = "UserSettings.xml";

        private static List<BaseConnectionDataSource> dataSources;
        private static UserSettings userSettings;

        public static UserSettings UserSettings => userSettings ??= XmlFileHelper.Load<UserSettings>(UserSettingsFileName);

        public static List<BaseConnectionDataSource> DataSources => dataSources ??= XmlFileHelper.Load<List<BaseConnectionDataSource>>(DataSourcesFileName);

        public static void SaveUserSettings()
        {
            XmlFileHelper.Save(UserSettingsFileName, UserSettings);
        }

        public static void SaveDataSources()
        {
            XmlFileHelper.Save(DataSourcesFileName, DataSources);
        }

        /// <summary>
        /// The current data source; on first call opens the one of the user settings (else the first defined,
        /// else a new local one), logs in and loads its entries.
        /// </summary>
        public static BaseConnectionDataSource GetCurrentDataSource()
        {
            if (ConnectionManager.DataSource != null)
                return ConnectionManager.DataSource;

            var dataSource = DataSources.FirstOrDefault(d => d.ID == UserSettings.CurrentDataSourceID) ?? DataSources.FirstOrDefault();

            if (dataSource == null)
            {
                dataSource = new XmlConnectionDataSource { Name = "Local" };
                DataSources.Add(dataSource);
                SaveDataSources();
            }

            ConnectionManager.DataSource = dataSource;

            try
            {
                dataSource.Login();

                if (dataSource.IsLogged || dataSource.IsOffline)
                {
                    ConnectionManager.LoadConnections(dataSource);
                    dataSource.Engine.IsLoaded = true;
                }
            }
            catch (Exception e) when (ErrorManager.HandleError(e))
            {
                // A refused sign-in or a store that cannot be read leaves the data source open without its entries.
                UIService.ShowErrorMessage(e.Message);
            }

            return dataSource;
        }

        public static void SaveDataSourceSettings(BaseConnectionDataSource dataSource, DataSourceSettings settings)
        {
            dataSource.SetDataSourceSettings(settings);
        }
    }
}
