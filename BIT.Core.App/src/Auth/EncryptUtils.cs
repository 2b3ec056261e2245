/*
 * Provides string encryption helpers: AES over UTF-8 text with Base64 output and its inverse, plus
 * a byte-wise XOR transform. Encrypt and Decrypt need the same key and set the same IV, and
 * Decrypt relies on both matching.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BIT.Core.App.Auth
{
    public static class EncryptUtils
    {
        public static string Encrypt(string plainText, string key)
        {
            using (Aes aesAlg = Aes.Create())
            {
                // The key's UTF-8 bytes must be 16, 24 or 32 long, or assigning Key throws.
                aesAlg.Key = Encoding.UTF8.GetBytes(key);
                aesAlg.IV = new byte[16];

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                    }

                    // ToArray is read only after the CryptoStream is disposed, because disposal
                    // writes the final padded block.
                    return Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText, string key)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(key);
                aesAlg.IV = new byte[16];

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Input that is not valid Base64 throws FormatException here.
                using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // StreamReader defaults to UTF-8, which matches the default encoding
                            // of the StreamWriter in Encrypt.
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// XORs each byte with the repeating bytes of the key string held in this method, so
        /// applying it twice gives back the input. Example: with a 3-byte key, data byte 4 uses key
        /// byte 1.
        /// </summary>
        public static byte[] EncryptKey(byte[] data, string key)
        {
            string keyE = "YOUR_XOR_KEY";
            byte[] encrypted = new byte[data.Length];
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(keyE);
            int keyIndex = 0;
            for (int i = 0; i < data.Length; i++)
            {
                if (keyIndex >= keyBytes.Length)
                {
                    keyIndex = 0; // Обработка для случая, если длина данных превышает длину ключа
                }

                encrypted[i] = (byte)(data[i] ^ keyBytes[keyIndex]);
                keyIndex++;
            }

            return encrypted;
        }

    }
}
