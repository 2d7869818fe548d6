// Stand-in for the Windows Runtime: Windows.Networking.Connectivity; there is always a connection
// (the bucket server runs on this machine).
namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel { InternetAccess = 3 }

    public static class NetworkInformation
    {
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            return new ConnectionProfile();
        }
    }

    public sealed class ConnectionProfile
    {
        public NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            return NetworkConnectivityLevel.InternetAccess;
        }
    }
}
