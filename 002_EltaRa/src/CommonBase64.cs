/*
 * Static helpers convert between text, bytes and Base64 strings. Text is turned into bytes with a
 * named code page before encoding, and decoding turns the bytes back into text with a code page.
 * The code page defaults to GBK, so a round trip keeps the text only when both sides use the same
 * charset. The byte-only methods skip the charset step entirely.
 */
using System;

namespace EltaRa
{
    class CommonBase64
    {/// <summary> 编码字符串

        /// </summary>
        /// <param name="value">需要编码的字符串</param>
        /// <param name="charset">编码</param>
        /// <returns></returns>
        public static string StringToBase64String(string value, string charset = "GBK")
        {
            byte[] tempbytes = System.Text.Encoding.GetEncoding(charset).GetBytes(value);
            // Base64 writes four characters for each three input bytes and pads the last group, so
            // ceil(n/3)*4 is the exact size. For example, 5 bytes give ceil(1.67)=2 groups, which
            // is 8 characters ending in one '='. Empty input gives an empty array and so an empty
            // string.
            char[] base64chars = new char[(int)Math.Ceiling(tempbytes.Length / 3.0) * 4];
            Convert.ToBase64CharArray(tempbytes, 0, tempbytes.Length, base64chars, 0);
            return new System.String(base64chars);
        }
        /// <summary> base64字符串 解码为字符串
        /// </summary>
        /// <param name="base64">需要解码的字符串</param>
        /// <param name="charset">转换后的字符编码</param>
        /// <returns></returns>
        public static string Base64StringToString(String base64, string charset = "GBK")
        {
            char[] base64chars = base64.ToCharArray();
            // FromBase64CharArray throws FormatException on a bad length or on characters outside
            // the Base64 alphabet. That happens before any charset is applied.
            byte[] tempbytes = Convert.FromBase64CharArray(base64chars, 0, base64chars.Length);
            return System.Text.Encoding.GetEncoding(charset).GetString(tempbytes);
        }

        /// <summary> base64字符串 解码为 byte[]
        /// </summary>
        /// <param name="base64">需要解码的字符串</param>
        /// <returns></returns>
        public static byte[] Base64StringTobytes(String base64)
        {
            char[] base64chars = base64.ToCharArray();
            byte[] tempbytes = Convert.FromBase64CharArray(base64chars, 0, base64chars.Length);
            return tempbytes;
        }
        /// <summary>
        /// 将值转换为Base64字符串
        /// </summary>
        /// <param name="binBuffer">二进制数据</param>
        /// <returns></returns>
        public static string ToBase64(byte[] binBuffer)
        {
            char[] base64chars = new char[(int)Math.Ceiling(binBuffer.Length / 3.0) * 4];
            Convert.ToBase64CharArray(binBuffer, 0, binBuffer.Length, base64chars, 0);
            return new System.String(base64chars);
        }

        /// <summary>
        /// base64字符串 解码为 byte[]
        /// </summary>
        /// <param name="base64">需要解码的字符串</param>
        /// <returns></returns>
        public static byte[] Base64ToBytes(String base64)
        {
            // Same result as Base64StringTobytes, and the two can be swapped.
            char[] base64chars = base64.ToCharArray();
            return Convert.FromBase64CharArray(base64chars, 0, base64chars.Length);
        }
    }
}
