/*
 * Cellular radio technology of a WWAN device; NONE is the zero default.
 */
namespace NetworkDiagnosticsAPI.Entities
{
    public enum CellularDeviceType
    {
        NONE = 0,
        GSM = 1,
        CDMA = 2,
    }
}
