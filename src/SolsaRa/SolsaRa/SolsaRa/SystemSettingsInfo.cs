/*
 * Gives two ways to read an IP address. One is the client address of an HTTP request. The other is
 * the first IPv4 address resolved for this machine's host name, and it returns null when no
 * network is available or no IPv4 address is found.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Web;

namespace SolsaRa
{
    public static class SystemSettingsInfo
    {
        public static string GetIpAddress(HttpRequest request)
        {
            return request.UserHostAddress;
        }

        public static string GetIpAddress()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                return null;

            var host = Dns.GetHostEntry(Dns.GetHostName());
            var ipAddress = host.AddressList.FirstOrDefault(
                ip => ip.AddressFamily == AddressFamily.InterNetwork);

            if (ipAddress != null)
                return ipAddress.ToString();

            return null;
        }
    }
}
