/*
 * Main window view model that adds control of the local machine's own TCPListener to the host list
 * from its base. The connect command toggles between starting and stopping that listener. The send
 * command broadcasts the typed text to every client the listener holds. Each text the listener
 * reports is appended to RecivedMessage.
 */
namespace TelriNo
{
    using TelriNo.TCP;

    public class MainViewModel : TCPViewModel
    {
        public MainViewModel()
        {
            IPAddressText = LocalNetworks.Context.LocalName + " ";
            ConnectionText = "Connect";

            ConnectionCommand = new Command(executeAction: ConnectionCommandExecute);
            SendMessageCommand = new Command(executeAction: SendMessageCommandExecute);
        }

        public Command ConnectionCommand { get; set; }

        /// <summary>
        /// ConnectionText doubles as the state: "Connect" means idle, so a click starts listening,
        /// and any other value stops it. Connect returns at once while listening runs on a pool
        /// thread.
        /// </summary>
        public void ConnectionCommandExecute(object param)
        {
            if (ConnectionText.Equals("Connect"))
            {
                ConnectionText = "Disconnect";
                LocalNetworks.LocalIP.Listener.Connect(
                    action: ListnerMessage);

                return;
            }

            ConnectionText = "Connect";
            LocalNetworks.LocalIP.Listener.Disconnect();
        }

        public Command SendMessageCommand { get; set; }

        public void SendMessageCommandExecute(object param)
        {
            LocalNetworks.LocalIP.Listener.SendMessage(message: SendMessage);
        }

        /// <summary>
        /// RecivedMessage starts null, and string concatenation treats null as empty, so the first
        /// report becomes that text followed by one newline.
        /// </summary>
        private void ListnerMessage(string text)
        {
            RecivedMessage += text + "\n";
        }

        public string IPAddressText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string ConnectionText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string RecivedMessage
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string SendMessage
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
    }
}
