namespace TelriNo.Tests
{
    using System.Linq;
    using System.Net;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// Guard for the tests that touch LocalNetworks, whose scan pings the whole /24 of the host's
    /// address.
    /// </summary>
    internal static class Sandbox
    {
        public static void Enter()
        {
            Assert.True(
                Dns.GetHostAddresses(Dns.GetHostName()).All(IPAddress.IsLoopback),
                "Run the tests in a network namespace: dotnet build tests && unshare -n sh -c 'ip link set lo up && dotnet test tests --no-build'");

            // The socket loops each hold a pool thread.
            ThreadPool.SetMinThreads(64, 64);
        }
    }
}
