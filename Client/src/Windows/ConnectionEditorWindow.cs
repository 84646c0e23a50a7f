using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Client.Helpers;
using Client.Interfaces;
using Client.Views.Connections.DataEntrySettings;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// The entry editor behind UIService.ShowConnectionEditor: one tab for each page whose
    /// [EditorForTypeDescriptor] names a descriptor of the entry (with the general page first for data
    /// entries). OK saves every page, then the entry in its data source.
    /// </summary>
    public class ConnectionEditorWindow : BaseModalDialog
    {
        [Builder.Object] private readonly Notebook nbPages;

        private readonly Connection connection;
        private readonly List<Widget> pages = new List<Widget>();

        public ConnectionEditorWindow(ConnectionEditorParameters parameters) : this(parameters, BuilderHelper.CreateBuilder("Windows." + nameof(ConnectionEditorWindow)))
        {
        }

        private ConnectionEditorWindow(ConnectionEditorParameters parameters, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = parameters.Connection;
            this.Title = this.connection.Name;

            IEnumerable<IConnectionTypeDescriptor> descriptors;
            if (this.connection.ConnectionType == ConnectionType.DataEntry)
            {
                AddPage(new DataEntryGeneralSettingsView(this.connection), this.connection.ConnectionTypeName);
                descriptors = this.connection.DataEntry.ConnectionTypeInfos.Select(info => DataEntryConnectionTypeManager.Find(info.DataEntryConnectionType, info.SubConnectionType)).ToArray();
            }
            else
            {
                descriptors = new[] { CredentialTypeManager.FindDescriptor(this.connection) };
            }

            foreach (var descriptor in descriptors)
            {
                foreach (var pageType in typeof(ConnectionEditorWindow).Assembly.GetTypes().Where(t => typeof(ISettingPage).IsAssignableFrom(t)
                    && t.GetCustomAttributes<EditorForTypeDescriptorAttribute>().Any(a => a.TypeDescriptor.IsInstanceOfType(descriptor))))
                {
                    AddPage((Widget)Activator.CreateInstance(pageType, this.connection), descriptor.Name);
                }
            }

            OptionChangeManager.Changed += OnOptionChanged;
        }

        /// <summary>
        /// Runs the editor until it is cancelled or every page saves.
        /// </summary>
        public static ConnectionEditorResult Edit(ConnectionEditorParameters parameters)
        {
            var window = new ConnectionEditorWindow(parameters);
            try
            {
                while (window.Run() == (int)ResponseType.Ok)
                {
                    if (window.Save())
                        return new ConnectionEditorResult { Edited = true };
                }

                return new ConnectionEditorResult();
            }
            finally
            {
                window.Destroy();
            }
        }

        /// <summary>
        /// Stops at the first page refusing to save. An entry the current data source does not hold
        /// (an import candidate) is left to the caller.
        /// </summary>
        public bool Save()
        {
            if (!this.pages.OfType<ISettingPage>().All(page => page.Save()))
                return false;

            var dataSource = ConnectionManager.DataSource;
            var list = dataSource?.Engine.InternalConnectionList;
            int index = list?.FindIndex(c => c.ID == this.connection.ID) ?? -1;
            if (index >= 0)
            {
                list[index] = this.connection;
                dataSource.SaveConnections(list.ToArray());
            }

            return true;
        }

        protected override void OnDestroyed()
        {
            OptionChangeManager.Changed -= OnOptionChanged;
            base.OnDestroyed();
        }

        /// <summary>
        /// Pages are wrappers made over builder.GetObject("MainWidget").Handle, so each is held (BuilderHelper.Hold).
        /// </summary>
        private void AddPage(Widget page, string title)
        {
            BuilderHelper.Hold(page.Handle);
            this.pages.Add(page);
            this.nbPages.AppendPage(page, new Label(title));
        }

        private void OnOptionChanged(object sender, string optionName, object option)
        {
            foreach (var page in this.pages.OfType<IOptionChangeAware>().Where(page => page != sender))
                page.OptionChanged(optionName, option);
        }
    }
}
