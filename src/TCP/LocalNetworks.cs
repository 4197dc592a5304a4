/*
 * Finds hosts on the local /24 network. It resolves this machine's name into LocalIP, then creates
 * a NetworkItem for each address .1 to .254 that shares its first three octets. Each of those
 * items pings and resolves itself. AvailableIP lists the items that answered.
 */
namespace TelriNo.TCP
{
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;


    public class LocalNetworks
    {
        public ConcurrentDictionary<string, NetworkItem> NetworkItems { get; } = new ConcurrentDictionary<string, NetworkItem>();

        public LocalNetworks()
        {
            LocalIP = new NetworkItem(ip: Dns.GetHostName());
            GetAvailableClientAsync();
        }

        private async void GetAvailableClientAsync()
        {
            var arry = LocalIP.NetworkIPAddress.Split('.');
            var ipBase = arry[0] + "." + arry[1] + "." + arry[2] + ".";

            await Task.Factory.StartNew(() =>
            {
                for (uint i = 1; i < 255; i++)
                {
                    var ip = ipBase + i.ToString();
                    NetworkItems[ip] = new NetworkItem(ip);
                }
            });
        }

        public string LocalName => LocalIP?.Name ?? "Not Found"; 

        public static NetworkItem LocalIP { get; private set; }

        public NetworkItem[] AvailableIP => NetworkItems.Values.Where(x => x.IsAvailable).ToArray();

		public static LocalNetworks Context { get; } = new LocalNetworks();
    }
}
