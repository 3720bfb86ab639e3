/*
 * Converts license text to and from Base64 of EncrytionFile's format under a fixed built-in
 * password. EncryptString encodes the text as UTF-8 and throws on null. DecryptString turns
 * invalid Base64, a wrong password and a damaged body alike into an empty string, the same result
 * as an empty license.
 */
using System;
using System.IO;
using System.Text;

namespace alriZo.Common.Security
{
    /// <summary>
    /// 授权文件内容的加密解密
    /// </summary>
    public static class EncrytionLicense
    {
        private const string LicenseKey = "LICENSE_KEY_PLACEHOLDER";

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="text">明文</param>
        /// <returns>密文（Base64）</returns>
        public static string EncryptString(string text)
        {
            using (MemoryStream output = new MemoryStream())
            {
                EncrytionFile.Encrypt(new MemoryStream(Encoding.UTF8.GetBytes(text)), output, LicenseKey);
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="text">密文（Base64）</param>
        /// <returns>明文；无法解密时返回空字符串</returns>
        public static string DecryptString(string text)
        {
            try
            {
                using (MemoryStream output = new MemoryStream())
                {
                    if (!EncrytionFile.Decrypt(new MemoryStream(Convert.FromBase64String(text)), output, LicenseKey))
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
