/*
 * Hashes the UTF-8 bytes of a string with MD5 and writes the 16 bytes as 32 lowercase hex digits,
 * two per byte, e.g. 0x0A as 0a.
 */
using System.Security.Cryptography;
using System.Text;

namespace U2D.Util
{
    public static class SecurityMgr
    {
        /// <summary>
        /// 字符串UTF-8编码的MD5，32位小写十六进制。
        /// </summary>
        public static string Md5(string s)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(s));
            StringBuilder sb = new StringBuilder(32);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
