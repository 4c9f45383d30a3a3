using System.Security.Cryptography;
using System.Text;

namespace LorlaRa.Client.Services
{
    /// <summary>
    /// Hashes a password on the client, so only the hash is sent to the back end and compared with
    /// the stored one. The hash has no salt: the same password always gives the same text.
    /// </summary>
    public static class PasswordHasher
    {
        /// <summary>
        /// Base64 of the SHA-256 of the UTF-8 password; a null password throws.
        /// </summary>
        public static string HashPassword(string password)
        {
            var bytes = SHA256.HashData(Encoding.UTF8.GetBytes(password));
            return System.Convert.ToBase64String(bytes);
        }
    }
}
