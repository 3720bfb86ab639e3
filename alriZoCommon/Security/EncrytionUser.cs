/*
 * Stores the local user file as Base64 text of EncrytionFile's format under a fixed password, and
 * computes MD5 hex digests. Unlike the license and profile helpers, DecryptUsers lets failures
 * through. A missing file, bad Base64 or a damaged body throws the framework's exception, and a
 * wrong password throws CryptographicException.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace alriZo.Common.Security
{
    /// <summary>
    /// 本地用户文件的加密解密及密码摘要
    /// </summary>
    public static class EncrytionUser
    {
        private const string UserKey = "USER_KEY_PLACEHOLDER";

        /// <summary>
        /// 加密用户信息并写入文件（覆盖整个文件）
        /// </summary>
        /// <param name="plainText">用户信息明文</param>
        /// <param name="filePath">用户文件</param>
        public static void EncryptUsers(string plainText, string filePath)
        {
            // WriteAllText does not create folders, so a missing parent is created first. A bare
            // file name gives an empty directory and skips this step.
            string dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            using (MemoryStream output = new MemoryStream())
            {
                EncrytionFile.Encrypt(new MemoryStream(Encoding.UTF8.GetBytes(plainText)), output, UserKey);
                File.WriteAllText(filePath, Convert.ToBase64String(output.ToArray()), Encoding.UTF8);
            }
        }

        /// <summary>
        /// 读出并解密用户文件
        /// </summary>
        /// <param name="filePath">用户文件</param>
        /// <returns>用户信息明文</returns>
        public static string DecryptUsers(string filePath)
        {
            // Trim removes any whitespace or line break around the Base64 text before decoding.
            byte[] data = Convert.FromBase64String(File.ReadAllText(filePath, Encoding.UTF8).Trim());
            using (MemoryStream output = new MemoryStream())
            {
                if (!EncrytionFile.Decrypt(new MemoryStream(data), output, UserKey))
                    throw new CryptographicException("用户文件无法解密！");
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }

        /// <summary>
        /// 取得字符串的 MD5 摘要（十六进制小写）
        /// </summary>
        /// <param name="text">字符串</param>
        /// <returns>32 位十六进制摘要</returns>
        public static string GetMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder builder = new StringBuilder();
                // "x2" gives two lowercase hex digits per byte, so 16 hash bytes become 32
                // characters; a byte of 10 becomes "0a".
                foreach (byte b in hash)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }
    }
}
