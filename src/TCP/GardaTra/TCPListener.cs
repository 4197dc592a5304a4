/*
 * Runs a TCP server on a NetworkItem's address and port, keeping one listener per item. Connect
 * starts a pool thread that binds, listens and keeps one accept pending. Each accepted IPv4 socket
 * becomes a ClientSocket whose read loop reports text through the stored callback and removes
 * itself from the client list when it ends. Disconnect clears IsConnected, stops all clients and
 * closes the socket, which completes the pending accept and lets the listening thread return.
 */
namespace TelriNo.TCP.GardaTra
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;

    public class TCPListener
    {
		/// <summary>
		/// Static, so it is shared by every listener: any accept wakes each waiting thread, which
		/// rechecks its own IsConnected and waits again.
		/// </summary>
		private static ManualResetEvent _eventStatus = new ManualResetEvent(false);
		private Socket _listener;
		private Action<string> _mesageReceived;
		private List<ClientSocket> _connectedClients = new List<ClientSocket>();
		private TCPListener(NetworkItem host)
        {
            Host = host;
        }

		public NetworkItem Host { get; }

		public bool IsConnected { get; private set; }

		private static Dictionary<NetworkItem, TCPListener> SocketListener { get; } =
            new Dictionary<NetworkItem, TCPListener>();

        public static TCPListener Create(NetworkItem host)
        {
            // One listener per NetworkItem; repeated Create calls return the same instance.
            // Locked because the scan creates its items from several pool threads.
            TCPListener listner;
            lock (SocketListener)
                if (!SocketListener.TryGetValue(host, out listner))
                    SocketListener[host] = listner = new TCPListener(host);

            return listner;
        }

        private void OnAcceptCallback(object sender, SocketAsyncEventArgs e)
        {
			_eventStatus.Set();
			Socket socket = (Socket)sender;

			// AcceptAsync returns false when it finished at once without raising Completed, so the
			// loop handles that result here; true means the callback will run later.
			do
			{
				try
				{
					if (IsConnected && e.AcceptSocket.AddressFamily == AddressFamily.InterNetwork)
					{
                        //ConnectClient
                        lock (_connectedClients)
                        {
                            _connectedClients.Add(new ClientSocket(handler: e.AcceptSocket));
                            _connectedClients.Last().Connect(mesageReceived: _mesageReceived, socketClosed: ClientSocketClosed);
                        }
					}
					else
						e.AcceptSocket.Close();
				}
				catch { }
				finally
				{
					// The same event args object is reused, and AcceptAsync needs AcceptSocket to
					// be null so it creates a new socket for the next client.
					e.AcceptSocket = null;
				}
			} while (IsConnected && !socket.AcceptAsync(e));
		}

		public void Disconnect()
		{
			IsConnected = false;

            ClientSocket[] clients;
            // Clients are copied and cleared under the lock but stopped outside it, since each
            // Stop may sleep a second and ClientSocketClosed needs the same lock.
            lock (_connectedClients)
            {
                clients = _connectedClients.ToArray();
                _connectedClients.Clear();
            }

            foreach (var client in clients)
                client.Dispose();

			_listener?.Close();
			_listener?.Dispose();
		}

		public async void Connect(Action<string> action)
		{
			IsConnected = true;
			var localEndPoint = new IPEndPoint(Host.NetworkIP, Host.Port);
			
			_mesageReceived = action;

			await Task
				.Factory
				.StartNew(() => StartListning(localEndPoint));

            _mesageReceived("Disconnected");
			
			IsConnected = false;
		}

        public void SendMessage(string message)
        {
            lock (_connectedClients)
            foreach (var client in _connectedClients)
            {
                client.Send(message: message);
            }
        }

        private void ClientSocketClosed(ClientSocket sender)
        {
            lock (_connectedClients)
            if (_connectedClients.Contains(sender))
            {
                _connectedClients.Remove(sender);
                sender.Stop();
            }
        }

        private void StartListning(IPEndPoint localEndPoint)
		{
			using (_listener = new Socket(Host.NetworkIP.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
			{
                _mesageReceived("listening");

				try
				{
					_listener.Bind(localEndPoint);
					// Up to 100 pending connections may queue before they are accepted.
					_listener.Listen(100);
					var e = new SocketAsyncEventArgs();
					e.Completed += OnAcceptCallback;

					if (!_listener.AcceptAsync(e))
						OnAcceptCallback(sender: _listener, e: e);

					// Loops until Disconnect clears IsConnected; each accept callback sets the
					// event so the flag is checked again.
					while (IsConnected)
					{
						// Set the event to nonsignaled state.
						_eventStatus.Reset();
						_eventStatus.WaitOne();
					}

					e.Completed -= OnAcceptCallback;
				}
				catch (Exception e)
				{
					_mesageReceived(e.Message);
				}
			}
		}
	}
}
