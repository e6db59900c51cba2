/*
 * WCF service contract exposing part of the diagnostics to another process: router and
 * network-category queries, IP and Windows service repair, enabling or disabling LAN, WLAN and
 * WWAN, and setup of connectivity notifications. Each operation reports success as a bool and
 * returns its data through out parameters. NetworkDiagnostics implements this contract alongside
 * INetworkDiagnosticsAPI.
 */
using System.ServiceModel;
using NetworkDiagnosticsAPI.Entities;

namespace NetworkDiagnosticsAPI.CrossProcessCommunication
{
    [ServiceContract]
    public interface INetworkDiagnosticsServiceContract
    {
        [OperationContract]
        bool GetNetworkCategoryInfo(out NetworkCategoryInfo[] networkCategoryInfo);

        [OperationContract]
        bool GetRouterInfoSync(out RouterInfo[] routerInfo);

        /// <summary>
        /// Results are delivered later through callBack rather than through the out array.
        /// </summary>
        [OperationContract]
        bool GetRouterInfoAsync(IGetRouterInfoCallBack callBack, out RouterInfo[] routerInfo);
        #region IP Settings

        [OperationContract]
        bool IsIPAddressValid();

        [OperationContract]
        bool ReleaseIP();

        [OperationContract]
        bool RenewIP();

        [OperationContract]
        bool StartDHCPService();

        [OperationContract]
        bool StartDNSService();

        #endregion

        #region AutoFix

        #region LAN

        [OperationContract]
        bool EnableLAN();

        [OperationContract]
        bool DisableLAN();

        [OperationContract]
        bool EnableWLAN();

        [OperationContract]
        bool DisableWLAN();

        [OperationContract]
        bool EnableWWAN();

        [OperationContract]
        bool DisableWWAN();

        #endregion

        [OperationContract]
        bool InitializeConnectivityNotifications();

        [OperationContract]
        bool FinalizeConnectivityNotifications();

        #endregion
    }
}
