using System;
using System.Security.Cryptography;
using System.Text;

// AES-256-CBC with a fixed key and IV, so the same Facebook token always gives the same player key.
public static class SimplerAES
{
    // Placeholder, like Settings.KEY_VALUE_STORAGE_SECRET_KEY; the real key is not in the source.
    private const string secret = "YOUR_SIMPLER_AES_KEY";

    public static string fasteCrypte(string text)
    {
        byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes(secret));
        byte[] iv = new byte[16];
        Array.Copy(SHA256.HashData(key), iv, iv.Length);
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv));
        }
    }
}
