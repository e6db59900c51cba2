/*
 * Numeric result codes returned by the AutoFix methods, grouped by leading digit: 1xxxx for the
 * overall internet result, 2xxxx for LAN, 3xxxx for WLAN, 4xxxx for WWAN and 5xxxx for service, IP
 * and DNS steps.
 */
using System;

namespace NetworkDiagnosticsAPI.Entities
{
    public class ErrorCode
    {
        #region General Error Code
        /// <summary>
        /// The AutoFix chains end with one of these two codes when no earlier step fails.
        /// </summary>
        public static Int64 ConnectToInternetSuccess = 10000;
        public static Int64 ConnectToInternetFailed = 10001;
        #endregion

        #region LAN Error Code
        public static Int64 EnableLANFailed = 20000;
        public static Int64 CableNotPlugIn = 20001;
        #endregion

        #region WLAN Error Code
        public static Int64 EnableWLANFailed = 30000;
        public static Int64 GetWLANPowerStateFailed = 30001;
        public static Int64 TurnOnWLANPowerFailed = 30002;
        public static Int64 ConnectToWLANNetworkFailed = 30003;
        public static Int64 TurnOnWLANSoftwareSwitchFailed = 30004;
        #endregion

        #region WWAN Error Code
        public static Int64 EnableWWANFailed = 40000;
        public static Int64 GetWWANPowerStateFailed = 40001;
        public static Int64 TurnOnWWANPowerFailed = 40002;
        public static Int64 WWANDeviceIsNotActived = 40003;
        public static Int64 ConnectToWWANNetworkFailed = 40004;
        #endregion

        #region Others
        /// <summary>
        /// Codes for the service, DNS and IP steps that AutoFixNetworkIssues runs before it hands
        /// off to AutoFixLAN.
        /// </summary>
        public static Int64 StartDHCPServiceFailed = 50000;
        public static Int64 RenewIPFailed = 50001;
        public static Int64 StartDNSServiceFailed = 50002;
        public static Int64 FlushDNSCacheFailed = 50003;
        #endregion
    }
}
