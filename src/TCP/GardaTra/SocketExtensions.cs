namespace TelriNo.TCP.GardaTra
{
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    /// <summary>
    /// Simplified socket extensions
    /// </summary>
    public static class SocketExtensions
    {
        /// <summary>
        /// Verifies that a socket is still valid.
        /// </summary>
        public static Task<bool> IsConnected(this Socket socket)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Readable with nothing available means the peer closed; the 1 is the wait in
                    // microseconds.
                    if (socket?.Connected ?? false)
                        return socket.Poll(1, SelectMode.SelectRead) != true || socket.Available >= 1;
                }
                catch (SocketException) { }

                return false;
            });
        }

        /// <summary>
        /// Reads a valid message.
        /// </summary>
        /// <returns>true once no more data is pending and a message has been read</returns>
        public static bool ReadMessage(this Socket socket, ref string message)
        {
            try
            {
                // A message may arrive in several chunks; each call appends what is buffered to
                // message.
                if (socket.Available > 0)
                {
                    // One spare byte; Receive still returns only the count actually read.
                    var dataBuffer = new byte[socket.Available + 1];

                    var messageSize = socket.Receive(dataBuffer);
                    message += Encoding.ASCII.GetString(dataBuffer, 0, messageSize);

                    socket.DoEvents();
                    // False while data keeps coming; true only on a later call that finds nothing
                    // pending and a non-empty message.
                    return false;
                }
            }
            catch { }

            return !string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// short pause that lets pending dispatcher work run
        /// </summary>
        /// <remarks>Provides the .net based DoEvents() for the socket</remarks>
        public static void DoEvents(this Socket socket)
        {
            // The 100 ms pause lets the rest of a message arrive before the next check.
            Thread.Sleep(100);

            var frame = new DispatcherFrame();

            Dispatcher
                .CurrentDispatcher
                .BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);

            // Runs a nested dispatcher loop until the background-priority ExitFrame callback ends
            // it.
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }
    }
}
