/*
 * Wraps one TCP socket that sends and receives ASCII text. The socket is either one already
 * accepted by a listener or an outgoing connection to a NetworkItem's address and port. Connect
 * starts a read loop on a pool thread that hands each complete message to a callback. Stop ends
 * that loop, sends a farewell to the peer and releases the socket.
 */
namespace TelriNo.TCP.GardaTra
{
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading.Tasks;
	using System.Windows;

	public class ClientSocket : IDisposable
	{
		public ClientSocket(Socket handler)
		{
			Handler = handler;
		}

		private ClientSocket(NetworkItem host)
		{
			Handler = new Socket(host.NetworkIP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			RemoteEndPoint = new IPEndPoint(host.NetworkIP, host.Port);
		}

		~ClientSocket()
		{
			Dispose();
		}

		public void Dispose()
		{
			Stop();
		}

		public static ClientSocket Create(NetworkItem host)
		{
			return new ClientSocket(host);
		}

		public void Stop()
        {
            IsConnected = false;
			if (Handler?.IsConnected().Result ?? false)
			{
				Send(message: "Disconnected from " + Dns.GetHostName());

				System.Threading.Thread.Sleep(1000);
				Handler.Shutdown(SocketShutdown.Both);
				Handler.Close();
			}
            Handler?.Dispose();
            Handler = null;
		}

		/// <summary>
		/// Accepted sockets have no RemoteEndPoint, so they go straight to reading. The loop exits
		/// once Stop clears IsConnected or the peer drops. Errors are shown in a message box, and
		/// socketClosed runs in either case.
		/// </summary>
		public async void Connect(Action<string> mesageReceived, Action<ClientSocket> socketClosed)
		{
			try
			{
				if (RemoteEndPoint != null)
				{
					// Stop sets Handler to null, so reconnecting after a Stop builds a fresh
					// socket.
					if (Handler == null)
						Handler = new Socket(RemoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

					Handler.Connect(remoteEP: RemoteEndPoint);
					Send(message: "Conected to " + Dns.GetHostName());
				}

				await Task.Factory.StartNew(() =>
				{
					IsConnected = true;

					var msg = string.Empty;
					while (IsConnected && Handler.IsConnected().Result)
					{
						if (Handler.ReadMessage(ref msg))
						{
							mesageReceived(obj: msg);
							msg = string.Empty;
						}
					}
				});
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "TCP Client", MessageBoxButton.OK, MessageBoxImage.Error);
			}

			socketClosed?.Invoke(this);
		}

		public void Send(string message)
		{
			if (string.IsNullOrEmpty(message) || Handler == null)
				return;

			Handler.Send(Encoding.ASCII.GetBytes(message));
		}

		private Socket Handler { get; set; }

		private bool IsConnected { get; set; }

		private IPEndPoint RemoteEndPoint { get; set; }
	}
}
