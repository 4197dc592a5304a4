/*
 * Connection window for one host. The item constructor runs InitializeComponent first, then hands
 * the item to the ClientConnectionViewModel found in DataContext.
 */
namespace TelriNo.Views
{
	using TelriNo.TCP;
	using System.Windows;

	/// <summary>
	/// Interaction logic for ClientConnectionView.xaml
	/// </summary>
	public partial class ClientConnectionView : Window
	{
		public ClientConnectionView()
		{
			InitializeComponent();
		}

		public ClientConnectionView(NetworkItem item)
			: this()
		{
			DataModel.UpdateView(item);
		}

		public ClientConnectionViewModel DataModel => DataContext as ClientConnectionViewModel;
	}
}
