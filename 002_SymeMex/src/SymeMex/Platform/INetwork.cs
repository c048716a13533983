/*
 * Connection checks, general or against one URL, plus an IP address lookup.
 */
namespace SymeMex.Platform
{
    public interface INetwork
    {
        bool CheckConnection();
        bool CheckConnection(string url);
        string GetIPAddress();
    }
}
