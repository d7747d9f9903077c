/*
 * Converts between strings, byte arrays and Base64 text with static helpers. The string
 * conversions first turn text into bytes with a named code page, GBK unless another is passed, so
 * encoding and decoding must use the same one. The byte conversions skip that step. Encoding sizes
 * its own output array before calling Convert.ToBase64CharArray. Decoding passes the whole char
 * array to Convert.FromBase64CharArray.
 */
using System;
using System.Text;

namespace TransKernel
{
    class CommonBase64
    {
        #region Base64加密解密

        /// <summary>
        /// 字符串转为Base64(如加密和解密用的中文charset不同,则会出现乱码)
        /// </summary>
        /// <param name="value">需要转换的字符串</param>
        /// <returns>Base64字符串</returns>
        public static string StringToBase64String(string value, string charset = "GBK")
        {

            //指定编码编码格式的字符串
            byte[] binBuffer = Encoding.GetEncoding(charset).GetBytes(value);

            //解密字符转换后的字符长度
            int inArrayLen = (int)Math.Ceiling(binBuffer.Length / 3.0d) * 4;

            // The array gets the exact padded Base64 length, 4 chars for each started 3-byte
            // group: 5 bytes give ceil(5/3) = 2 groups, so 8 chars ending in one '='. An empty
            // input gives an empty string.
            char[] charBuffer = new char[inArrayLen];

            //转换成Base64
            Convert.ToBase64CharArray(binBuffer, 0, binBuffer.Length, charBuffer, 0);

            return (new string(charBuffer));
        }

        /// <summary>
        /// BASE64字符串还原成想要的字符串类型
        /// </summary>
        /// <param name="base64">Base64字符串</param>
        /// <returns>解码后的字符串</returns>
        public static string Base64StringToString(string base64, string charset = "GBK")
        {
            char[] charBuffer = base64.ToCharArray();

            // Text that is not valid Base64, such as a stray character or bad padding, makes this
            // throw FormatException; a null string throws earlier, on ToCharArray.
            byte[] bytes = Convert.FromBase64CharArray(charBuffer, 0, charBuffer.Length);

            //按照传进来的的编码解析成字符串
            return Encoding.GetEncoding(charset).GetString(bytes);
        }

        /// <summary>
        /// BASE64还原成流类型
        /// </summary>
        /// <param name="base64">Base64字符串</param>
        /// <returns>解码后的字节数组</returns>
        public static byte[] Base64StringTobytes(string base64)
        {
            char[] charBuffer = base64.ToCharArray();

            return Convert.FromBase64CharArray(charBuffer, 0, charBuffer.Length);
        }

        #endregion

        #region byte[] 与 Base64 相互转换

        /// <summary>
        /// 将byte[]转换为Base64格式的字符串
        /// </summary>
        /// <param name="binBuffer">需要转换的数组</param>
        /// <returns>Base64字符串</returns>
        public static string ToBase64(byte[] binBuffer)
        {
            //解密字符转换后的字符长度
            int inArrayLen = (int)Math.Ceiling(binBuffer.Length / 3.0d) * 4;

            // The sizing is the same as in StringToBase64String.
            char[] charBuffer = new char[inArrayLen];

            //转换成Base64
            Convert.ToBase64CharArray(binBuffer, 0, binBuffer.Length, charBuffer, 0);

            return (new string(charBuffer));
        }

        /// <summary>
        /// 64位格式的还原
        /// </summary>
        /// <param name="base64">Base64字符串</param>
        /// <returns>解码后的字节数组</returns>
        public static byte[] Base64ToBytes(string base64)
        {
            // Behaves the same as Base64StringTobytes.
            char[] charBuffer = base64.ToCharArray();

            return Convert.FromBase64CharArray(charBuffer, 0, charBuffer.Length);
        }

        #endregion
    }
}
