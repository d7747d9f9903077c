/*
 * Encrypts and decrypts text with AES in ECB mode with PKCS7 padding, keyed by the UTF-8 bytes of
 * the given key, and carries the ciphertext as Base64; AesDecrypt reverses AesEncrypt when it gets
 * the same key.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace EltaRa
{
    public class Transcoding
    {
        public static string AesEncrypt(string text, string key)
        {
            // Empty or null input maps to an empty string instead of ciphertext, and AesDecrypt
            // maps it back the same way.
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            byte[] data = Encoding.UTF8.GetBytes(text);
            RijndaelManaged rm = new RijndaelManaged();
            // The key's UTF-8 length must be a valid AES key size of 16, 24 or 32 bytes, otherwise
            // setting Key throws.
            rm.Key = Encoding.UTF8.GetBytes(key);
            rm.Mode = CipherMode.ECB;
            rm.Padding = PaddingMode.PKCS7;
            byte[] result = rm.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            return Convert.ToBase64String(result, 0, result.Length);
        }

        public static string AesDecrypt(string text, string key)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            // Input that is not valid Base64 throws FormatException here, and nothing in this
            // method catches it.
            byte[] data = Convert.FromBase64String(text);
            RijndaelManaged rm = new RijndaelManaged();
            rm.Key = Encoding.UTF8.GetBytes(key);
            rm.Mode = CipherMode.ECB;
            rm.Padding = PaddingMode.PKCS7;
            byte[] result = rm.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
            return Encoding.UTF8.GetString(result);
        }
    }
}
