/*
 * Lets the command line edit an entry by name and import entries from an export file. Each import
 * candidate carries its deserialized connection in Tag, which Import casts back, so an ImportItem
 * that ReadImportItems did not make cannot be imported. Import changes the data source's in-memory
 * list, then saves all of it.
 */
using System;
using System.IO;
using System.Linq;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using RemoteDesktopManager.AddOn;
using LibraryUIService = Daldevel.RemoteDesktopManager.Kernel.UIService;

namespace Client
{
    public static partial class Program
    {
        /// <summary>
        /// "Entry NAME": edits the current data source's entry NAME in the entry editor.
        /// </summary>
        private static void OpenEntry(string name)
        {
            // Names are compared exactly, and with duplicate names only the first entry found is
            // edited.
            var connection = ConnectionManager.Connections.FirstOrDefault(c => c.Name == name);
            if (connection == null)
            {
                Console.Error.WriteLine("No entry named " + name);
                return;
            }

            var result = LibraryUIService.ShowConnectionEditor(new ConnectionEditorParameters { Connection = connection });
            Console.WriteLine("Edited: " + result.Edited);
        }

        /// <summary>
        /// The import candidates of an export file (the XML data source's format).
        /// </summary>
        public static ImportItem[] ReadImportItems(string fileName)
        {
            return BaseConnectionDataSource.DeserializeConnections(File.ReadAllText(fileName)).Select(connection =>
            {
                // Only the file name is kept as the source, so "/tmp/export.xml" becomes
                // "export.xml".
                connection.ImportSource = Path.GetFileName(fileName);
                // Browser entries show their URL where other entries show their host.
                return new ImportItem
                {
                    Name = connection.Name,
                    Group = connection.Group,
                    Host = connection.ConnectionType == ConnectionType.Browser ? connection.DataEntry.Url : connection.Host,
                    Tag = connection
                };
            }).ToArray();
        }

        /// <summary>
        /// Adds the chosen candidates to the current data source, with new ids when asked; an entry of
        /// the same id is replaced.
        /// </summary>
        public static void Import(ImportItem[] items, bool changeID)
        {
            var dataSource = ConnectionManager.DataSource;
            var list = dataSource.Engine.InternalConnectionList;
            foreach (var connection in items.Select(item => (Connection)item.Tag))
            {
                if (changeID)
                    connection.ID = Guid.NewGuid();
                // Removing before adding keeps one entry per ID: a matching entry is replaced, and
                // of two candidates with the same ID the later one wins. With changeID the new
                // Guid matches nothing, so every candidate is added.
                list.RemoveAll(c => c.ID == connection.ID);
                list.Add(connection);
            }

            // The whole list is saved once, after every candidate is in it.
            dataSource.SaveConnections(list.ToArray());
        }

        private static void ImportItems(string fileName)
        {
            var window = new ImportItemsWindow();
            window.LoadItems(ReadImportItems(fileName));
            // Both the summary and the import read the window's selection, so each sees the same
            // chosen items and ChangeID.
            Run(window, w => "Imported: " + string.Join(", ", w.SelectedImportItems.Select(i => i.Name)), w => Import(w.SelectedImportItems, w.ChangeID));
        }
    }
}
