using System;
using NetworkDiagnosticsAPI.Entities;
using NetworkDiagnosticsAPI.CrossProcessCommunication;
using System.ServiceProcess;
using System.ServiceModel;
using System.Security.Principal;

namespace NetworkDiagnosticsAPI
{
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

        bool GetWWANPowerState(out WWANPowerState wlanPowerState);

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
}
