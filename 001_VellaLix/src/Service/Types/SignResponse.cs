/*
 * Holds a reply status and its data, both as strings.
 */
namespace VellaLix.Service.Types
{
    public class SignResponse
    {
        public string status;
        public string data;
    }
}
