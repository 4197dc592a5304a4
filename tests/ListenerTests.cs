/*
 * Exercises the TCP listening side through MainViewModel's commands and through a raw socket pair.
 * The first test toggles the connection command on, connects two clients, repeats the send command
 * until both hold data, then toggles off and waits for each client to read a disconnect notice.
 * The second test joins a TcpListener to a TcpClient on loopback and checks the socket's
 * ReadMessage and IsConnected extension methods. Connect retries refused attempts, and Read takes
 * whatever bytes are pending, decoded as ASCII.
 */
namespace TelriNo.Tests
{
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Windows.Input;
    using TelriNo.TCP;
    using TelriNo.TCP.GardaTra;
    using Xunit;

    public class ListenerTests
    {
        /// <summary>
        /// Start, send to every client and stop, through the commands as the buttons call them.
        /// </summary>
        [Fact]
        public void ListenerSendsToEveryClientAndStops()
        {
            Sandbox.Enter();
            var model = new MainViewModel();
            ICommand connection = model.ConnectionCommand;
            ICommand send = model.SendMessageCommand;

            connection.Execute(null);
            Assert.Equal("Disconnect", model.ConnectionText);
            // The button text flips at once, but "listening" shows up in RecivedMessage only
            // later; the null-conditional covers it still being null.
            Assert.True(SpinWait.SpinUntil(() => model.RecivedMessage?.Contains("listening") ?? false, 10000));

            var clients = new[] { Connect(LocalNetworks.LocalIP), Connect(LocalNetworks.LocalIP) };

            // An empty message sends nothing, so each client's text starts with the first hello.
            send.Execute(null);
            model.SendMessage = "hello";
            // Sent again until both clients are accepted and have data.
            Assert.True(SpinWait.SpinUntil(() =>
            {
                send.Execute(null);
                Thread.Sleep(100);
                return clients.All(client => client.Available > 0);
            }, 10000));
            // Each client's text goes into a StringBuilder so the disconnect loop below appends to
            // it instead of dropping what was already read.
            var received = clients.Select(client => new StringBuilder(Read(client))).ToArray();
            Assert.All(received, text => Assert.StartsWith("hello", text.ToString()));

            connection.Execute(null);
            Assert.Equal("Connect", model.ConnectionText);
            // RecivedMessage was already set by the listening report, so no null check is needed
            // here.
            Assert.True(SpinWait.SpinUntil(() => model.RecivedMessage.Contains("Disconnected\n"), 10000));
            for (var i = 0; i < clients.Length; i++)
            {
                // Appending on every poll gathers the notice even if it arrives split across
                // several reads.
                Assert.True(SpinWait.SpinUntil(() => received[i].Append(Read(clients[i])).ToString().Contains("Disconnected from"), 10000));
                clients[i].Close();
            }
        }

        /// <summary>
        /// ReadMessage joins the chunks until nothing is pending; IsConnected follows the peer.
        /// </summary>
        [Fact]
        public void SocketReadsJoinedMessagesAndSeesThePeerClose()
        {
            // Port 0 lets the system choose a free port, which LocalEndpoint then reports.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var peer = new TcpClient();
            peer.Connect((IPEndPoint)server.LocalEndpoint);
            var socket = server.AcceptSocket();
            // Stopping the listener leaves the accepted socket open; only that one connection is
            // needed.
            server.Stop();

            Assert.True(socket.IsConnected().Result);
            var message = string.Empty;
            foreach (var chunk in new[] { "ab", "cd" })
            {
                peer.GetStream().Write(Encoding.ASCII.GetBytes(chunk), 0, chunk.Length);
                Assert.True(SpinWait.SpinUntil(() => socket.Available > 0, 5000));
                // message is passed by ref and grows across calls: the false returns come with the
                // reads of "ab" and "cd", and the next call, with nothing pending, returns true
                // holding "abcd".
                Assert.False(socket.ReadMessage(ref message));
            }
            Assert.True(socket.ReadMessage(ref message));
            Assert.Equal("abcd", message);

            peer.Close();
            Assert.True(SpinWait.SpinUntil(() => !socket.IsConnected().Result, 5000));
            socket.Close();
        }

        private static TcpClient Connect(NetworkItem host)
        {
            TcpClient client = null;
            // "listening" is reported just before the socket is bound, so a first try may be
            // refused.
            Assert.True(SpinWait.SpinUntil(() =>
            {
                try
                {
                    client = new TcpClient();
                    client.Connect(host.NetworkIP, host.Port);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }, 10000));
            // The assert guarantees this is the client from the successful attempt.
            return client;
        }

        private static string Read(TcpClient client)
        {
            // Sizing the buffer to Available reads only bytes already pending; decoding uses count
            // in case fewer arrive.
            var buffer = new byte[client.Available];
            var count = client.GetStream().Read(buffer, 0, buffer.Length);
            return Encoding.ASCII.GetString(buffer, 0, count);
        }
    }
}
