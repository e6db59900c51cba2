/*
 * Pairs a connection name with its network category; Unknown is the zero default.
 */
namespace NetworkDiagnosticsAPI.Entities
{
    public class NetworkCategoryInfo
    {
        public string ConnectionName { get; set; }
        public NetworkCategory Category { get; set; }
    }

    public enum NetworkCategory
    {
         Unknown = 0,
        Public=1,
        Home=2,
        Work =3,
        Private=4
    }
  
}
