/*
 * Builds the fixed list of built-in variable names once, when the type initializes, as
 * VariableDefinition objects that carry only a Name.
 */
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The program's built-in variables, written $NAME$ in the entries' fields.
    /// </summary>
    public static partial class VariableManager
    {
        /// <summary>
        /// Names are stored without the surrounding $ marks. Only the field is readonly; the array
        /// and its objects can still be changed, and every caller sees the same instances.
        /// </summary>
        public static readonly VariableDefinition[] Variables = new[]
        {
            "HOST", "PORT", "USERNAME", "PASSWORD", "DOMAIN", "NAME", "GROUP", "DESCRIPTION", "CONNECTION_ID",
            "DATASOURCE_NAME", "MACHINE_NAME", "WINDOWS_USERNAME", "DATE", "TIME"
        }.Select(name => new VariableDefinition { Name = name }).ToArray();
    }

    public partial class VariableDefinition
    {
        public string Name { get; set; }
    }
}
