/*
 * Server panel code-behind; each text change scrolls the text box to its end so the latest message
 * stays visible.
 */
namespace TelriNo.TCP
{
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ServerCtrl.xaml
	/// </summary>
	public partial class ServerCtrl : UserControl
	{
		public ServerCtrl()
		{
			InitializeComponent();
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			(sender as TextBox).ScrollToEnd();
		}
	}
}
