/*
 * Diagnoses and repairs networking on the local machine by running netsh, ipconfig, sc and arp,
 * pinging hosts, reading NetworkInterface data and editing the current user's Internet Settings
 * registry key. NetworkDiagnostics serves both the in-process INetworkDiagnosticsAPI and the WCF
 * contract. Most checks go through Run, where null marks a non-zero exit, and through Adapters,
 * which enumerates interfaces again on each access. The AutoFix methods chain these checks in a
 * fixed order and return the first ErrorCode value that applies.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Win32;
using NetworkDiagnosticsAPI.Entities;
using NetworkDiagnosticsAPI.CrossProcessCommunication;
using System.ServiceProcess;
using System.ServiceModel;
using System.Security.Principal;
using static NetworkDiagnosticsAPI.Entities.ErrorCode;

namespace NetworkDiagnosticsAPI
{
    /// <summary>
    /// In-process diagnostic surface: bool methods report success or a check result, data comes
    /// back in out parameters, and AutoFix methods return ErrorCode values.
    /// </summary>
    public interface INetworkDiagnosticsAPI
    {
        bool IsConnectedToInternet();

        bool GetNetworkCategoryInfo(out NetworkCategoryInfo[] networkCategoryInfo);

        bool IsConnectedToRouter();

        bool GetNetworkAdpterInfo(out AdapterInfo[] adapterInfoList);

        bool GetRouterInfoSync(out RouterInfo[] routerInfo);

        bool GetRouterInfoAsync(IGetRouterInfoCallBack callBack, out RouterInfo[] routerInfo);

        bool CheckProxySettingsAutoDetect();

        bool IsProxySettingsEnabled();

        bool IsProxyAddressSet();

        bool EnableProxySettings();

        bool DisableProxySettings();

        bool IsIPAddressValid();

        bool ReleaseIP();

        bool RenewIP();
        
        bool FlushDNSCache();

        bool LaunchWindowsNDUI();

        bool StartDHCPService();

        bool StartDNSService();

        bool IsServiceRunning(string serviceName);

        bool IsCablePlugIn();

        event EventHandler<WHSwitchStateArgs> RegistryChangeEvent;

        #region Common

        Int64 AutoFixNetworkIssues();

        #endregion

        #region LAN

        bool IsLANExist();

        bool IsLANEnabled();

        bool EnableLAN();

        bool DisableLAN();

        Int64 AutoFixLAN();

        #endregion

        #region WLAN

        bool IsWLANExist();

        bool IsWLANEnabled();

        bool EnableWLAN();

        bool DisableWLAN();

        bool GetWLANPowerState(out WLANPowerState wlanPowerState);

        bool TurnOnWLANPower();

        bool TurnOffWLANPower();

        bool ConnectToWLANNetwork(out string profileName);

        bool DisconnectToWLANNetwork();

        Int64 AutoFixWLAN();

        #endregion

        #region WWAN

        bool IsWWANExist();

        bool IsWWANEnabled();

        bool EnableWWAN();

        bool DisableWWAN();

        bool GetWWANPowerState(out WWANPowerState wwanPowerState);

        bool TurnOnWWANPower();

        bool TurnOffWWANPower();

        bool ConnectToWWANNetwork();

        bool DisconnectToWWANNetwork();

        bool GetCellularDeviceType(out CellularDeviceType cellularDevType);

        bool IsWWANActivated();

        Int64 AutoFixWWAN();

        #endregion

        bool IsWirelessHardwareSwitchOn();

        bool InitializeConnectivityNotifications();

        bool FinalizeConnectivityNotifications();

        event EventHandler<ConnectivityChangedArgs> InternetConnectivityChanged;

        event EventHandler<ConnectivityChangedArgs> RouterConnectivityChanged;

    }

    /// <summary>
    /// Every helper and cache is static, so all instances share the cached LAN name.
    /// </summary>
    public class NetworkDiagnostics : INetworkDiagnosticsAPI, INetworkDiagnosticsServiceContract
    {
        public event EventHandler<WHSwitchStateArgs> RegistryChangeEvent;

        public event EventHandler<ConnectivityChangedArgs> InternetConnectivityChanged;

        public event EventHandler<ConnectivityChangedArgs> RouterConnectivityChanged;

        /// <summary>
        /// Enumerated again on every access, so each call sees the current adapters; loopback is
        /// excluded from adapter lists and gateway pings.
        /// </summary>
        static NetworkInterface[] Adapters => NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToArray();

        /// <summary>
        /// First Ethernet adapter in enumeration order, or null when there is none; any other
        /// Ethernet adapters are ignored.
        /// </summary>
        static NetworkInterface Lan => Adapters.FirstOrDefault(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet);

        static string _lanName;

        /// <summary>
        /// Stores the current name when an Ethernet adapter is found and keeps the previous value
        /// when Lan is null. Once an adapter has been seen, IsLANExist stays true and EnableLAN
        /// still has a name to pass to netsh. The value starts as null.
        /// </summary>
        static string LanName => _lanName = Lan?.Name ?? _lanName;

        /// <summary>
        /// CreateSubKey opens the key with write access, creating it if it is absent, and returns a
        /// new RegistryKey on each access.
        /// </summary>
        static RegistryKey Settings => Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings");

        /// <summary>
        /// Returns the tool's standard output, or null when the exit code is non-zero; callers
        /// treat null as failure. Reading all output before WaitForExit keeps the child process
        /// from blocking on a full pipe. Standard error is not captured.
        /// </summary>
        static string Run(string file, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode == 0 ? output : null;
        }

        /// <summary>
        /// Sends one ping with a 1000 ms timeout; exceptions, such as for an unresolvable host,
        /// become false.
        /// </summary>
        static bool Reply(string host)
        {
            try
            {
                return new Ping().Send(host, 1000).Status == IPStatus.Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first unicast address of the given family as text, or null when the adapter
        /// has none.
        /// </summary>
        static string Address(NetworkInterface adapter, AddressFamily family) => adapter.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == family)?.Address.ToString();

        /// <summary>
        /// Builds one RouterInfo per gateway per adapter and takes the MAC from arp output for that
        /// gateway. Appending "" turns a failed arp run (null) into an empty string, and when
        /// nothing matches, MacAddress stays empty. The pattern needs six two-character groups
        /// joined by - or :, for example 00-1a-2b-3c-4d-5e.
        /// </summary>
        static RouterInfo[] Routers() => Adapters.SelectMany(n => n.GetIPProperties().GatewayAddresses.Select(g => new RouterInfo
        {
            ConnectionName = n.Name,
            IpAddress = g.Address.ToString(),
            MacAddress = Regex.Match(Run("arp", "-a " + g.Address) + "", @"\w\w([-:]\w\w){5}").Value
        })).ToArray();

        /// <summary>
        /// Searches netsh's report for the text Enabled; a failed run gives null, and the == true
        /// test turns that into false.
        /// </summary>
        static bool IsEnabled(string name) => Run("netsh", $"interface show interface name=\"{name}\"")?.Contains("Enabled") == true;

        /// <summary>
        /// state is passed through as netsh's admin= value; success means netsh exited with code 0.
        /// </summary>
        static bool SetAdmin(string name, string state) => Run("netsh", $"interface set interface name=\"{name}\" admin={state}") != null;

        /// <summary>
        /// Writes ProxyEnable as a DWORD of 1 or 0 and returns true; a registry error throws
        /// instead of returning false.
        /// </summary>
        static bool SetProxy(int enable)
        {
            Settings.SetValue("ProxyEnable", enable, RegistryValueKind.DWord);
            return true;
        }

        /// <summary>
        /// Skips sc start when the service already reports RUNNING; otherwise success means sc
        /// exited with code 0.
        /// </summary>
        bool StartService(string serviceName) => IsServiceRunning(serviceName) || Run("sc", "start " + serviceName) != null;

        Int64 Internet() => IsConnectedToInternet() ? ConnectToInternetSuccess : ConnectToInternetFailed;

        /// <summary>
        /// Pings the host named by the InternetHost app setting, or a built-in host name when that
        /// setting is absent.
        /// </summary>
        public bool IsConnectedToInternet() => Reply(ConfigurationManager.AppSettings["InternetHost"] ?? "www.msftncsi.com");

        public bool GetNetworkCategoryInfo(out NetworkCategoryInfo[] networkCategoryInfo) => throw new NotImplementedException();

        /// <summary>
        /// Pings gateways one at a time and stops at the first reply; with no gateways the result
        /// is false, and each silent gateway can take up to a second.
        /// </summary>
        public bool IsConnectedToRouter() => Adapters.SelectMany(n => n.GetIPProperties().GatewayAddresses).Any(g => Reply(g.Address.ToString()));

        /// <summary>
        /// ToArray never yields null, so this returns true whenever enumeration succeeds, even with
        /// an empty array. MacAddress is PhysicalAddress text: hex digits with no separators.
        /// </summary>
        public bool GetNetworkAdpterInfo(out AdapterInfo[] adapterInfoList) => (adapterInfoList = Adapters.Select(n => new AdapterInfo
        {
            ConnectionName = n.Name,
            AdapterName = n.Description,
            MacAddress = n.GetPhysicalAddress().ToString(),
            IPv4Address = Address(n, AddressFamily.InterNetwork),
            IPv6Address = Address(n, AddressFamily.InterNetworkV6),
            ConnectionState = n.OperationalStatus == OperationalStatus.Up,
            ConnectionType = n.NetworkInterfaceType.ToString()
        }).ToArray()) != null;

        /// <summary>
        /// Returns false when no gateway is found, but still hands back the empty array.
        /// </summary>
        public bool GetRouterInfoSync(out RouterInfo[] routerInfo) => (routerInfo = Routers()).Length > 0;

        /// <summary>
        /// The out array is null and the results arrive through callBack.FindComplete on a
        /// thread-pool task. True is returned before the lookup runs, and exceptions from the
        /// lookup or the callback stay inside that task.
        /// </summary>
        public bool GetRouterInfoAsync(IGetRouterInfoCallBack callBack, out RouterInfo[] routerInfo)
        {
            routerInfo = null;
            Task.Run(() => callBack.FindComplete(Routers()));
            return true;
        }

        /// <summary>
        /// True only when the Connections subkey holds DefaultConnectionSettings as a byte array
        /// whose byte at index 8 has bit value 8 set; a missing subkey or value gives false.
        /// </summary>
        public bool CheckProxySettingsAutoDetect() => Settings.OpenSubKey("Connections")?.GetValue("DefaultConnectionSettings") is byte[] settings && (settings[8] & 8) > 0;

        /// <summary>
        /// Equals compares boxed values, so only an int 1, which is how a DWORD reads back, counts;
        /// a missing value is null and gives false.
        /// </summary>
        public bool IsProxySettingsEnabled() => Equals(Settings.GetValue("ProxyEnable"), 1);

        /// <summary>
        /// Appending "" turns a missing value into an empty string, so an absent ProxyServer and an
        /// empty one both count as not set.
        /// </summary>
        public bool IsProxyAddressSet() => Settings.GetValue("ProxyServer") + "" != "";

        public bool EnableProxySettings() => SetProxy(1);

        public bool DisableProxySettings() => SetProxy(0);

        public bool IsIPAddressValid() => Adapters.Any(n => n.OperationalStatus == OperationalStatus.Up && Address(n, AddressFamily.InterNetwork)?.StartsWith("169.254.") == false);

        /// <summary>
        /// ipconfig without an adapter name acts on every adapter; success means it exited with
        /// code 0.
        /// </summary>
        public bool ReleaseIP() => Run("ipconfig", "/release") != null;

        public bool RenewIP() => Run("ipconfig", "/renew") != null;

        public bool FlushDNSCache() => Run("ipconfig", "/flushdns") != null;

        /// <summary>
        /// Returns as soon as the process starts and does not wait for the diagnostic window.
        /// </summary>
        public bool LaunchWindowsNDUI() => Process.Start("rundll32.exe", "ndfapi,NdfRunDllDiagnoseIncident") != null;

        public bool StartDHCPService() => StartService("Dhcp");

        public bool StartDNSService() => StartService("Dnscache");

        /// <summary>
        /// Matches text in sc query output; a failed query (null) or any state other than RUNNING
        /// gives false.
        /// </summary>
        public bool IsServiceRunning(string serviceName) => Run("sc", "query " + serviceName)?.Contains("RUNNING") == true;

        /// <summary>
        /// With no Ethernet adapter the null-conditional gives null, which is not Up, so the result
        /// is false.
        /// </summary>
        public bool IsCablePlugIn() => Lan?.OperationalStatus == OperationalStatus.Up;

        public Int64 AutoFixNetworkIssues() => IsConnectedToInternet() ? ConnectToInternetSuccess
            : !StartDHCPService() ? StartDHCPServiceFailed
            : !StartDNSService() ? StartDNSServiceFailed
            : !FlushDNSCache() ? FlushDNSCacheFailed
            : !IsIPAddressValid() && !RenewIP() ? RenewIPFailed
            : AutoFixLAN();

        public bool IsLANExist() => LanName != null;

        public bool IsLANEnabled() => IsEnabled(LanName);

        public bool EnableLAN() => SetAdmin(LanName, "enabled");

        public bool DisableLAN() => SetAdmin(LanName, "disabled");

        /// <summary>
        /// Runs EnableLAN, then the cable check, then a fresh internet check. Example: the enable
        /// succeeds but the adapter is not Up, so the result is CableNotPlugIn (20001).
        /// </summary>
        public Int64 AutoFixLAN() => !EnableLAN() ? EnableLANFailed : !IsCablePlugIn() ? CableNotPlugIn : Internet();

        public bool IsWLANExist() => throw new NotImplementedException();

        public bool IsWLANEnabled() => throw new NotImplementedException();

        public bool EnableWLAN() => throw new NotImplementedException();

        public bool DisableWLAN() => throw new NotImplementedException();

        public bool GetWLANPowerState(out WLANPowerState wlanPowerState) => throw new NotImplementedException();

        public bool TurnOnWLANPower() => throw new NotImplementedException();

        public bool TurnOffWLANPower() => throw new NotImplementedException();

        public bool ConnectToWLANNetwork(out string profileName) => throw new NotImplementedException();

        public bool DisconnectToWLANNetwork() => throw new NotImplementedException();

        public Int64 AutoFixWLAN() => throw new NotImplementedException();

        public bool IsWWANExist() => throw new NotImplementedException();

        public bool IsWWANEnabled() => throw new NotImplementedException();

        public bool EnableWWAN() => throw new NotImplementedException();

        public bool DisableWWAN() => throw new NotImplementedException();

        public bool GetWWANPowerState(out WWANPowerState wwanPowerState) => throw new NotImplementedException();

        public bool TurnOnWWANPower() => throw new NotImplementedException();

        public bool TurnOffWWANPower() => throw new NotImplementedException();

        public bool ConnectToWWANNetwork() => throw new NotImplementedException();

        public bool DisconnectToWWANNetwork() => throw new NotImplementedException();

        public bool GetCellularDeviceType(out CellularDeviceType cellularDevType) => throw new NotImplementedException();

        public bool IsWWANActivated() => throw new NotImplementedException();

        public Int64 AutoFixWWAN() => throw new NotImplementedException();

        public bool IsWirelessHardwareSwitchOn() => throw new NotImplementedException();

        public bool InitializeConnectivityNotifications() => throw new NotImplementedException();

        public bool FinalizeConnectivityNotifications() => throw new NotImplementedException();
    }
}
