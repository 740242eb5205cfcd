// Stand-in for MHLab.PATCH (patcher library): text encryption of the patch and repair indexes.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MHLab.PATCH.Utilities
{
    /// <summary>
    /// AES (Rijndael, 128-bit block) in CBC mode with PKCS7 padding. The 256-bit key is derived from the
    /// password with PBKDF2 (HMAC-SHA1, 10000 rounds) and a random 16-byte salt.
    /// Cipher text = Base64(salt[16] + iv[16] + encrypted UTF-8 bytes).
    /// </summary>
    public static class Rijndael
    {
        private const int SaltSize = 16;
        private const int Rounds = 10000;

        public static string Encrypt(string plainText, string password)
        {
            byte[] salt = new byte[SaltSize];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            using (Aes aes = CreateAes(password, salt))
            {
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(salt, 0, salt.Length);
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText, string password)
        {
            byte[] data = Convert.FromBase64String(cipherText.Trim());
            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            using (Aes aes = CreateAes(password, salt))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(data, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                int offset = SaltSize + iv.Length;
                using (var input = new MemoryStream(data, offset, data.Length - offset))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static Aes CreateAes(string password, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var kdf = new Rfc2898DeriveBytes(password ?? "", salt, Rounds))
            {
                aes.Key = kdf.GetBytes(32);
            }
            return aes;
        }
    }
}
