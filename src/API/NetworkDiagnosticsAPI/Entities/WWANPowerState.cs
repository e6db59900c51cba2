/*
 * Power state of the WWAN radio; zero means unknown.
 */
namespace NetworkDiagnosticsAPI.Entities
{
    public enum WWANPowerState
    {
        WWANPowerStateUnknown = 0,
        WWANPowerStateOn = 1,
        WWANPowerStateOff = 2,

    }
}
