// Encrypts the model bundles the stand-in serves the way the client's AESEncryption.AESDecrypt
// reads them: AES-256-CBC, key = SHA-256 of the UTF-8 key string (MathD.key_3D), IV before the data.
using System.Security.Cryptography;
using System.Text;

namespace HouseLayoutServer
{
    public static class ModelCipher
    {
        public const string Key = "HouseLayout3DModelKey";

        /// <summary>
        /// The IV is taken from the content, so a file is served with the same bytes every start.
        /// </summary>
        public static byte[] Encrypt(byte[] data, string key = Key)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            using (MD5 md5 = MD5.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.IV = md5.ComputeHash(data);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    byte[] result = new byte[16 + cipher.Length];
                    aes.IV.CopyTo(result, 0);
                    cipher.CopyTo(result, 16);
                    return result;
                }
            }
        }
    }
}
