namespace TelriNo.TCP
{
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for TCPNetworkCtrl.xaml
	/// </summary>
	public partial class TCPNetworkCtrl : UserControl
	{
		public TCPNetworkCtrl()
		{
			// Loads the XAML layout; named elements exist only after this call.
			InitializeComponent();
		}
	}
}
