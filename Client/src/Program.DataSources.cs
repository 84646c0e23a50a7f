using System;
using System.Linq;
using Client.Windows;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
    public static partial class Program
    {
        /// <summary>
        /// "DataSource NAME": edits the data source defined under NAME in the data source editor.
        /// </summary>
        private static void EditDataSource(string name)
        {
            var dataSource = DataSourceManager.DataSources.FirstOrDefault(d => d.Name == name);
            if (dataSource == null)
            {
                Console.Error.WriteLine("No data source named " + name);
                return;
            }

            try
            {
                Run(new DataSourceEditorWindow(dataSource), w => $"Name: {dataSource.Name}");
            }
            catch (NotSupportedException e)
            {
                // A data source kind without an editor view.
                UIManager.ShowErrorMessage(e.Message);
            }
        }
    }
}
