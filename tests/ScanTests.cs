namespace TelriNo.Tests
{
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;
    using TelriNo.TCP;
    using Xunit;

    public class ScanTests
    {
        /// <summary>
        /// The scan lists the own address as an answering host, and Refresh shows every such host.
        /// </summary>
        [Fact]
        public void ScanListsTheOwnHostAndRefreshShowsIt()
        {
            Sandbox.Enter();
            var model = new MainViewModel();
            Assert.Equal(LocalNetworks.Context.LocalName + " ", model.IPAddressText);

            var address = LocalNetworks.LocalIP.NetworkIPAddress;
            NetworkItem item = null;
            Assert.True(SpinWait.SpinUntil(() =>
            {
                // A host is listed only once its client and listener exist.
                var listed = LocalNetworks.Context.AvailableIP;
                Assert.All(listed, x => Assert.NotNull(x.Client));
                item = listed.FirstOrDefault(x => x.NetworkIPAddress == address);
                return item != null;
            }, 30000));
            Assert.False(string.IsNullOrEmpty(item.Name));
            Assert.NotNull(item.Listener);

            var available = LocalNetworks.Context.AvailableIP;
            ((ICommand)model.RefreshCommand).Execute(null);
            Assert.All(available, x => Assert.Contains(x, model.Networks));
        }
    }
}
