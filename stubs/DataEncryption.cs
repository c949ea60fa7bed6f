// Stand-in of the maker's DataEncryption. The host addresses that AuthManager keeps are hidden on
// purpose and are not decoded here: Decrypt gives the sign-in server's address on this machine,
// from the setting AUTH_HOST, whatever text it is handed.
namespace com.dev.util.SecurityHelper
{
    public class DataEncryption
    {
        public DataEncryption(string password, string salt) { }

        public string Decrypt(string text) => System.Environment.GetEnvironmentVariable("AUTH_HOST") ?? "http://127.0.0.1:8765/";
    }
}
