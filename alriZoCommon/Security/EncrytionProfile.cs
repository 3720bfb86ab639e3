/*
 * Encrypts and decrypts single strings from the settings file as Base64 of EncrytionFile's format
 * under its own fixed password. Each call uses a new salt and IV, so the same address encrypts
 * differently each time; compare decrypted values, not ciphertexts. Decrypt maps every failure to
 * an empty string, and Encrypt throws on null.
 */
using System;
using System.IO;
using System.Text;

namespace alriZo.Common.Security
{
    /// <summary>
    /// 设置文件中远程地址的加密解密
    /// </summary>
    public static class EncrytionProfile
    {
        private const string ProfileKey = "PROFILE_KEY_PLACEHOLDER";

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="text">明文</param>
        /// <returns>密文（Base64）</returns>
        public static string Encrypt(string text)
        {
            using (MemoryStream output = new MemoryStream())
            {
                EncrytionFile.Encrypt(new MemoryStream(Encoding.UTF8.GetBytes(text)), output, ProfileKey);
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="text">密文（Base64）</param>
        /// <returns>明文；无法解密时返回空字符串</returns>
        public static string Decrypt(string text)
        {
            try
            {
                using (MemoryStream output = new MemoryStream())
                {
                    if (!EncrytionFile.Decrypt(new MemoryStream(Convert.FromBase64String(text)), output, ProfileKey))
                        return string.Empty;
                    return Encoding.UTF8.GetString(output.ToArray());
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
