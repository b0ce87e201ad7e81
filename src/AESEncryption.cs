using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Decrypts downloaded model and texture bundles: AES-256-CBC, the key is the SHA-256 of the UTF-8
/// key string and the 16-byte IV leads the data.
/// </summary>
public class AESEncryption
{
    /// <summary>
    /// Null when the data is too short or does not decrypt with the key, so the caller skips the
    /// bundle.
    /// </summary>
    public static byte[] AESDecrypt(byte[] encryptedData, string key)
    {
        if (encryptedData == null || encryptedData.Length < 32 || string.IsNullOrEmpty(key))
        {
            return null;
        }
        try
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                byte[] iv = new byte[16];
                Array.Copy(encryptedData, iv, 16);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(encryptedData, 16, encryptedData.Length - 16);
                }
            }
        }
        catch (CryptographicException)
        {
            return null;
        }
    }
}
