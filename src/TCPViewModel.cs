/*
 * Base view model that keeps Networks in step with the hosts LocalNetworks has found. It checks
 * whenever the UI thread goes idle, and selects the first host once any appears.
 */
namespace TelriNo
{
	using TelriNo.TCP;
	using TelriNo.TCP.GardaTra;
	using TelriNo.Views;
	using System;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Linq;
	using System.Windows;
	using System.Windows.Interop;

	public class TCPViewModel : ViewModel
	{
		public TCPViewModel()
		{
			// Skips all setup when running inside the devenv process, leaving Networks and
			// RefreshCommand null.
			if (Process.GetCurrentProcess().ProcessName == "devenv")
				return;

            ComponentDispatcher.ThreadIdle += OnIdle;

            Networks = new ObservableCollection<NetworkItem>();
            RefreshCommand = new Command(executeAction: RefreshCommandExecute);
		}

        ~TCPViewModel()
        {
            ComponentDispatcher.ThreadIdle -= OnIdle;
        }

        private void OnIdle(object sender, EventArgs e)
        {
            // Only counts are compared: with 3 hosts available and 2 listed, the list is rebuilt,
            // while equal counts keep the current collection.
            if (LocalNetworks.Context.AvailableIP.Length == Networks?.Count)
                return;

            Networks = new ObservableCollection<NetworkItem>(LocalNetworks.Context.AvailableIP);

            if (SelectedNetwork == null)
                SelectedNetwork = Networks.First();
        }

        public Command RefreshCommand { get; set; }

        public void RefreshCommandExecute(object param)
		{
            Networks = new ObservableCollection<NetworkItem>(LocalNetworks.Context.AvailableIP);
		}

		public ObservableCollection<NetworkItem> Networks
		{
			get => GetValue<ObservableCollection<NetworkItem>>();
			set => SetValue(value);
		}

		public NetworkItem SelectedNetwork
		{
			get => GetValue<NetworkItem>();
			set => SetValue(value);
		}
	}
}
