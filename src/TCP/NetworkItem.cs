/*
 * Represents one host on port 11000. Construction starts an asynchronous ping and DNS lookup that
 * fills in the host's address and name. It then creates the host's TCPListener and outgoing
 * ClientSocket, and marks the host available if the ping succeeded. OpenCommand opens a connection
 * window for the host and shuts both sockets down when that window closes.
 */
namespace TelriNo.TCP
{
	using TelriNo.TCP.GardaTra;
	using TelriNo.Views;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Threading.Tasks;
	using System.Windows;

	public class NetworkItem : ViewModel
    {
		public TCPListener Listener { get; private set; }

		public ClientSocket Client { get; private set; }

		public NetworkItem(string ip)
		{
			Port = 11000;
			NetworkIPAddress = ip;

			GetIPAddress(NetworkIPAddress);

			OpenCommand = new Command(executeAction: OpenCommandExecute);
		}

		~NetworkItem()
		{
			Close();
		}

		public bool IsAvailable { get; private set; }

		private bool _answered;

		public IPAddress NetworkIP { get; private set; }

		public IPHostEntry HostEntry { get; private set; }

		public string NetworkIPAddress
		{
			get => GetValue<string>();
			private set => SetValue(value);
		}

		public string Name
		{
			get => GetValue<string>();
			private set => SetValue(value);
		}

		public int Port
		{
			get => GetValue<int>();
			private set => SetValue(value);
		}

		public Command OpenCommand { get; set; }

		public void OpenCommandExecute(object param)
		{
			var window = new ClientConnectionView(this)
			{
				Owner = Application.Current.MainWindow
			};

			window.Closed += (sender, e) =>
			{
				Close();
            };

            window.Show();
        }

		public void Close()
        {
            Listener.Disconnect();
            Client.Stop();
        }

        /// <summary>
        /// A null result means ip did not parse as an address, as with the local host name. DNS
        /// then supplies the address, keeping the last IPv4 entry in the address list.
        /// </summary>
        private async void GetIPAddress(string ip)
		{
			var addr = await PingAsync(ip: ip);
			if (addr == null)
			{
				HostEntry = Dns.GetHostEntry(NetworkIPAddress);
				foreach (IPAddress address in HostEntry.AddressList)
				{
					if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
					{
						addr = address;
						NetworkIPAddress = addr.ToString();

						Name = HostEntry.HostName;
					}
				}
			}

			Name = HostEntry?.HostName ?? ip;

			NetworkIP = addr;

			// Listener and Client stay null until the lookup above has finished, so an answering
			// host is listed as available only after them.
			Listener = TCPListener.Create(host: this);
			Client = ClientSocket.Create(host: this);
			IsAvailable = _answered;
		}

		private async Task<IPAddress> PingAsync(string ip)
		{
			//validate that the IP Address is Valid
			if (IPAddress.TryParse(ip, out IPAddress networkIP))
				using (var ping = new Ping())
				{
					var reply = await ping.SendPingAsync(networkIP, 1000);
					try
					{
						// Shows the ping status, such as TimedOut, until the lookup finishes.
						Name = reply.Status.ToString();

						if (reply.Status == IPStatus.Success)
						{
							_answered = true;
							NetworkIPAddress = networkIP.ToString();
							HostEntry = await Dns.GetHostEntryAsync(networkIP);
						}
					}
					catch { }
				}

			return networkIP;
		}
	}
}
