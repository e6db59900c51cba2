/*
 * Receives the gateway list that GetRouterInfoAsync finds on a background task.
 */
namespace NetworkDiagnosticsAPI.Entities
{
    public interface IGetRouterInfoCallBack
    {
        void FindComplete(RouterInfo[] routerInfo);
    }
}
