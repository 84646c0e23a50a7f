namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The program's built-in variables, written $NAME$ in the entries' fields.
    /// </summary>
    public static partial class VariableManager
    {
        public static readonly VariableDefinition[] Variables =
        {
            new VariableDefinition("HOST", "Host of the entry"),
            new VariableDefinition("PORT", "Port of the entry"),
            new VariableDefinition("USERNAME", "Username of the entry"),
            new VariableDefinition("PASSWORD", "Password of the entry"),
            new VariableDefinition("DOMAIN", "Domain of the entry"),
            new VariableDefinition("NAME", "Name of the entry"),
            new VariableDefinition("GROUP", "Folder of the entry"),
            new VariableDefinition("DESCRIPTION", "Description of the entry"),
            new VariableDefinition("CONNECTION_ID", "ID of the entry"),
            new VariableDefinition("DATASOURCE_NAME", "Name of the current data source"),
            new VariableDefinition("MACHINE_NAME", "Name of this machine"),
            new VariableDefinition("WINDOWS_USERNAME", "Username of the session"),
            new VariableDefinition("DATE", "Current date"),
            new VariableDefinition("TIME", "Current time"),
        };
    }

    public partial class VariableDefinition
    {
        public VariableDefinition(string name, string description)
        {
            this.Name = name;
            this.Description = description;
        }

        public string Name { get; }

        public string Description { get; }
    }
}
