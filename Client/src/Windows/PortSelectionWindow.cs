using Client.Helpers;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// Asks for a port. Responds Apply with the chosen Port, Accept to take DefaultPort.
    /// </summary>
    public class PortSelectionWindow : BaseModalDialog
    {
        [Builder.Object] private readonly SpinButton sbPort;

        public PortSelectionWindow(int defaultPort, int port) : this(BuilderHelper.CreateBuilder("Windows." + nameof(PortSelectionWindow)))
        {
            this.DefaultPort = defaultPort;
            this.sbPort.Value = port;
        }

        private PortSelectionWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
        }

        public int DefaultPort { get; }

        public int Port => this.sbPort.ValueAsInt;
    }
}
