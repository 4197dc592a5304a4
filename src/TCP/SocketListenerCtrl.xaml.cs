/*
 * Listener panel code-behind that keeps its text box scrolled to the end as received text is
 * appended.
 */
namespace TelriNo.TCP
{
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for SocketListenerCtrl.xaml
	/// </summary>
	public partial class SocketListenerCtrl : UserControl
	{
		public SocketListenerCtrl()
		{
			InitializeComponent();
		}
		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			(sender as TextBox).ScrollToEnd();
		}
	}
}
