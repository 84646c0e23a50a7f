using System;
using Client.Helpers;
using Client.Interfaces;
using Client.Views.DataSourceSettings.ApplicationDataSourceSettings;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// The shared settings of a data source, a page each. OK saves every page; a page that does not save
    /// is shown and keeps the window open.
    /// </summary>
    public class DataSourceSettingsWindow : BaseModalDialog
    {
        [Builder.Object] private readonly Notebook nbPages;

        private readonly ISettingPage[] pages;

        public DataSourceSettingsWindow(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder("Windows." + nameof(DataSourceSettingsWindow)))
        {
        }

        private DataSourceSettingsWindow(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetObject(nameof(DataSourceSettingsWindow)).Handle)
        {
            builder.Autoconnect(this);

            this.pages = new ISettingPage[]
            {
                new ApplicationsDataSourceSettingsView(dataSource),
                new CustomVariablesDataSourceSettingsView(dataSource),
                new OfflineDataSourceSettingsView(dataSource),
                new PathsDataSourceSettingsView(dataSource)
            };
            string[] titles = { "Application", "Custom Variables", "Offline", "Paths" };
            string[] names = { "gbApplication", "gbCustomVariables", "gbOffline", "gbPaths" };

            for (int i = 0; i < this.pages.Length; i++)
            {
                this.nbPages.AppendPage((Widget)this.pages[i], new Label { Text = titles[i], Name = names[i] });
            }

            // Translated after the pages are in, so their tab labels are translated too.
            BuilderHelper.Translate(this);
        }

        private void OnOk(object sender, EventArgs args)
        {
            for (int i = 0; i < this.pages.Length; i++)
            {
                if (!this.pages[i].Save())
                {
                    this.nbPages.Page = i;
                    return;
                }
            }

            this.Respond(ResponseType.Ok);
        }
    }
}
