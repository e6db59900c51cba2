/*
 * Tests the NetworkDiagnostics API against a simulated network, with shell commands run inside the
 * $NETWORK_STATE directory to set up conditions for each case. Service states are plain files
 * named after the services, holding RUNNING or STOPPED. The test class also acts as the
 * router-info callback, and a TaskCompletionSource turns that callback into a task the test can
 * wait on.
 */
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.Win32;
using NetworkDiagnosticsAPI;
using NetworkDiagnosticsAPI.CrossProcessCommunication;
using NetworkDiagnosticsAPI.Entities;
using Xunit;
using static NetworkDiagnosticsAPI.Entities.ErrorCode;

public class Tests : IGetRouterInfoCallBack
{
    readonly NetworkDiagnostics api = new NetworkDiagnostics();
    readonly TaskCompletionSource<RouterInfo[]> found = new TaskCompletionSource<RouterInfo[]>();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with both service files set
    /// to RUNNING.
    /// </summary>
    public Tests() => Shell("echo RUNNING >Dhcp; echo RUNNING >Dnscache");

    void IGetRouterInfoCallBack.FindComplete(RouterInfo[] routerInfo) => found.SetResult(routerInfo);

    /// <summary>
    /// Blocks until the shell exits, so the state changes are in place before the next assertion
    /// runs.
    /// </summary>
    static void Shell(string command) => Process.Start("sh", $"-c \"cd $NETWORK_STATE; {command}\"").WaitForExit();

    [Fact]
    public void Internet() => Assert.True(api.IsConnectedToInternet());

    [Fact]
    public void Router()
    {
        // The single & makes all three router calls run even if one returns false; the async
        // lookup must then call FindComplete within 9 seconds.
        Assert.True(api.IsConnectedToRouter() & api.GetRouterInfoSync(out var routers) & api.GetRouterInfoAsync(this, out _) && found.Task.Wait(9000));
        // The unescaped dots in the IP pattern match any character, and the MAC must be six
        // two-character groups joined by colons.
        Assert.Matches("^Ethernet 10.99.0.1 ..(:..){5}$", $"{routers[0].ConnectionName} {routers[0].IpAddress} {routers[0].MacAddress}");
        Assert.Equal(routers[0].MacAddress, found.Task.Result[0].MacAddress);
    }

    [Fact]
    public void Adapters() => Assert.True(api.GetNetworkAdpterInfo(out var adapters) && adapters[0].IPv4Address == "10.99.0.2" && adapters[0].ConnectionState);

    [Fact]
    public void Proxy()
    {
        var settings = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings");
        settings.SetValue("ProxyServer", "proxy:80");
        settings.CreateSubKey("Connections").SetValue("DefaultConnectionSettings", new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 8 });
        Assert.True(api.EnableProxySettings() && api.IsProxySettingsEnabled() && api.IsProxyAddressSet() && api.CheckProxySettingsAutoDetect());
        // This passes if disabling fails or if the proxy reads as disabled afterwards.
        Assert.False(api.DisableProxySettings() && api.IsProxySettingsEnabled());
    }

    [Fact]
    public void IP() => Assert.True(api.IsIPAddressValid() && api.ReleaseIP() && api.RenewIP() && api.FlushDNSCache());

    [Fact]
    public void DiagnosticsUI() => Assert.True(api.LaunchWindowsNDUI());

    [Fact]
    public void Services()
    {
        Shell("echo STOPPED >Dhcp");
        Assert.True(!api.IsServiceRunning("Dhcp") && api.StartDHCPService() && api.IsServiceRunning("Dhcp"));
    }

    [Fact]
    public void LAN()
    {
        Assert.True(api.IsLANExist() && api.DisableLAN() && !api.IsLANEnabled());
        Assert.True(api.AutoFixLAN() == ConnectToInternetSuccess && api.IsLANEnabled());
        // ip -n runs the command in the $ROUTER network namespace, and the two-second sleep lets
        // the link change take effect.
        Shell("ip -n $ROUTER link set eth0 down; sleep 2");
        Assert.Equal(CableNotPlugIn, api.AutoFixLAN());
        Shell("ip -n $ROUTER link set eth0 up; sleep 2");
    }

    [Fact]
    public void Repair()
    {
        // Ignoring ICMP echo and deleting the Dhcp file makes auto-repair fail at the DHCP start
        // step.
        Shell("sysctl -qw net.ipv4.icmp_echo_ignore_all=1; rm Dhcp");
        Assert.Equal(StartDHCPServiceFailed, api.AutoFixNetworkIssues());
        Shell("sysctl -qw net.ipv4.icmp_echo_ignore_all=0");
    }

    [Fact]
    public void CrossProcess()
    {
        var address = new EndpointAddress("net.tcp://localhost:8733/NetworkDiagnostics");
        var host = new ServiceHost(typeof(NetworkDiagnostics));
        host.AddServiceEndpoint(typeof(INetworkDiagnosticsServiceContract), new NetTcpBinding(), address.Uri);
        host.Open();
        // The call travels over net.tcp through a generated proxy to the hosted NetworkDiagnostics
        // instance.
        Assert.True(ChannelFactory<INetworkDiagnosticsServiceContract>.CreateChannel(new NetTcpBinding(), address).IsIPAddressValid());
    }
}
