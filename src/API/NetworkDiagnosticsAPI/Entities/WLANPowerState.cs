/*
 * Power state of the WLAN radio; zero means unknown.
 */
namespace NetworkDiagnosticsAPI.Entities
{
    public enum WLANPowerState
    {
        WLANPowerStateUnknown = 0,
        WLANPowerStateOn = 1,
        WLANPowerStateOff = 2,

    }
}
