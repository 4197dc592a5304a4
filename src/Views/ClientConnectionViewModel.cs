/*
 * Window view model that drives one host's outgoing ClientSocket. The connect command toggles
 * between connecting and stopping, the send command writes the typed text, and received text is
 * appended to RecivedMessage. UpdateView must supply the host before either command runs.
 */
namespace TelriNo.Views
{
	using TelriNo.TCP;

	public class ClientConnectionViewModel : ViewModel
	{
		NetworkItem _networkItem;
		public ClientConnectionViewModel()
		{
			ConnectionText = "Connect"; 
			ConnectionCommand = new Command(executeAction: ConnectionCommandExecute);
			SendMessageCommand = new Command(executeAction: SendMessageCommandExecute);
		}

		public Command ConnectionCommand { get; set; }

		/// <summary>
		/// No close callback is passed, so ConnectionText changes only through this command, even
		/// if the peer drops.
		/// </summary>
		public void ConnectionCommandExecute(object param)
		{
			if (ConnectionText.Equals("Connect"))
			{
				ConnectionText = "Disconnect";
				_networkItem.Client.Connect(
					mesageReceived: ListnerMessage,
					socketClosed: null);

				return;
			}

			ConnectionText = "Connect";
			_networkItem.Client.Stop();
		}

		public Command SendMessageCommand { get; set; }

		public void SendMessageCommandExecute(object param)
		{
			_networkItem.Client.Send(message: SendMessage);
		}

		public void UpdateView(NetworkItem item)
		{
			_networkItem = item;
			IPAddressText = _networkItem.Name + " ";
		}

		private void ListnerMessage(string text)
		{
			// Each received message is put on its own line.
			RecivedMessage += text + "\n";
		}

		public string RecivedMessage
		{
			get => GetValue<string>();
			set => SetValue(value);
		}

		public string IPAddressText
		{
			get => GetValue<string>();
			set => SetValue(value);
		}

		public string SendMessage
		{
			get => GetValue<string>();
			set => SetValue(value);
		}

		public string ConnectionText
		{
			get => GetValue<string>();
			set => SetValue(value);
		}
	}
}
