/*
 * Encrypts strings with a key taken from a password. Both directions hash the UTF-8 password with
 * MD5 and use the 16-byte digest as a TripleDES key in ECB mode with PKCS7 padding. Encrypt
 * returns raw ciphertext bytes, Decrypt turns them back into a UTF-8 string, and the Base64
 * wrappers let the ciphertext travel as text. No salt or IV is stored with the output, so the same
 * password alone must be given on both sides.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MelnoLia.CosmosDb.Model.Helpers;

public static class CryptoString
{
    /// <summary>
    /// name of cryptoservice provider : TripleDESCryptoServiceProvider
    /// </summary>
    /// <param name="message"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    public static byte[] Encrypt(string message, string password)
    {
        var resultArray = new byte[] { };
        byte[] data;

        // Our UTF8 encoder.
        UTF8Encoding utf8encoder = new UTF8Encoding();

        // Create MD5 encoder.
        MD5CryptoServiceProvider md = new MD5CryptoServiceProvider();
        // The digest is always 16 bytes, so a password of any length maps to a key of the same
        // size, which TripleDES accepts as a two-part key.
        var key = md.ComputeHash(utf8encoder.GetBytes(password));


        TripleDESCryptoServiceProvider tdsalg = new TripleDESCryptoServiceProvider();

        tdsalg.Key = key;
        tdsalg.Mode = CipherMode.ECB;
        // PKCS7 always adds 1 to 8 bytes, so the output is the input length rounded up past the
        // next multiple of 8: a 5-byte message gives 8 bytes, and an 8-byte message gives 16.
        tdsalg.Padding = PaddingMode.PKCS7;
        ICryptoTransform encryptor = tdsalg.CreateEncryptor();
        try
        {
            data = utf8encoder.GetBytes(message);
            resultArray = encryptor.TransformFinalBlock(data, 0, data.Length);
        }
        finally
        {
            // Clear Algorithm and Hash objects.
            tdsalg.Clear();
            md.Clear();
        }

        return resultArray;
    }

    public static string EncryptToBase64(string message, string password)
    {
        return Convert.ToBase64String(Encrypt(message, password));
    }

    public static string Decrypt(byte[] encryptedMessage, string password)
    {
        var resultArray = new byte[] { };
        byte[] data;

        // Our UTF8 encoder.
        UTF8Encoding utf8encoder = new UTF8Encoding();

        // Create MD5 encoder.
        MD5CryptoServiceProvider md = new MD5CryptoServiceProvider();
        var key = md.ComputeHash(utf8encoder.GetBytes(password));

        TripleDESCryptoServiceProvider tdsalg = new TripleDESCryptoServiceProvider();

        tdsalg.Key = key;
        tdsalg.Mode = CipherMode.ECB;
        tdsalg.Padding = PaddingMode.PKCS7;
        ICryptoTransform encryptor = tdsalg.CreateDecryptor();
        try
        {
            data = encryptedMessage;
            // A wrong password or damaged input usually fails here with a CryptographicException
            // on the padding. The finally block still clears the algorithm objects.
            resultArray = encryptor.TransformFinalBlock(data, 0, data.Length);
        }
        finally
        {
            // Clear Algorithm and Hash objects.
            tdsalg.Clear();
            md.Clear();
        }

        return utf8encoder.GetString(resultArray);
    }

    public static string Decrypt(string base64EncryptedMessage, string password)
    {
        // Throws FormatException if the input is not valid Base64.
        byte[] encryptedMessage = Convert.FromBase64String(base64EncryptedMessage);

        return Decrypt(encryptedMessage, password);
    }
}
