namespace TelriNo.TCP
{
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ClientSocketCtrl.xaml
	/// </summary>
	public partial class ClientSocketCtrl : UserControl
	{
		public ClientSocketCtrl()
		{
			// Loads the XAML layout; named elements exist only after this call.
			InitializeComponent();
		}
	}
}
