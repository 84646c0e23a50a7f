using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client.Kernel
{
    public static partial class UIService
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// The host of an entry of the current data source the user picks; null when none is picked.
        /// </summary>
        public static string SelectHost()
        {
            return ActionManager.BrowseCredentials(ConnectionManager.Connections.Where(c => !string.IsNullOrEmpty(c.Host)).ToArray())?.Host;
        }

        /// <summary>
        /// A free local port of the dynamic range other than the given ones; -1 when none is found.
        /// </summary>
        public static int GeneratePort(int[] excludedPorts)
        {
            for (int attempt = 0; attempt < 100; attempt++)
            {
                int port = random.Next(49152, 65536);
                if (excludedPorts.Contains(port))
                    continue;

                try
                {
                    var listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    listener.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
            }

            return -1;
        }
    }
}
