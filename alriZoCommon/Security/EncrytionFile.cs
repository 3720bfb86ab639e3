/*
 * Provides password-based encryption of files and streams, shared by the license, profile and user
 * helpers. Encrypt takes one PBKDF2 run over the password and a fresh salt, and uses its output as
 * both the AES key and a check value stored in the header. Decrypt and CheckDecryptFile re-derive
 * both from the stored salt and accept the password only when the check value matches. A wrong
 * password is therefore refused before any plaintext is written.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace alriZo.Common.Security
{
    /// <summary>
    /// 资料文件（*.alrizo）加密解密。
    /// 格式：盐(16) + 密钥校验值(32) + IV(16) + AES-CBC 密文；密钥由调用方给出的密码经 PBKDF2 派生。
    /// </summary>
    public static class EncrytionFile
    {
        private const int SaltSize = 16;
        private const int CheckSize = 32;
        private const int IvSize = 16;
        /// <summary>
        /// Changing the iteration count, the sizes or the order of derivation changes the derived
        /// key, and existing files can no longer be read.
        /// </summary>
        private const int Iterations = 1000;

        /// <summary>
        /// 加密文件（不删除源文件）
        /// </summary>
        /// <param name="src">源文件</param>
        /// <param name="dst">加密后的文件</param>
        /// <param name="key">密码</param>
        public static void EncryptFile(string src, string dst, string key)
        {
            using (FileStream input = new FileStream(src, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (FileStream output = new FileStream(dst, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Encrypt(input, output, key);
            }
        }

        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="src">加密文件</param>
        /// <param name="dst">解密后的文件</param>
        /// <param name="key">密码</param>
        /// <returns>成功时返回解密后的文件路径；失败返回空字符串</returns>
        public static string DecryptFile(string src, string dst, string key)
        {
            bool flag = false;
            try
            {
                using (FileStream input = new FileStream(src, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (FileStream output = new FileStream(dst, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // If the header is rejected, Decrypt returns false; exceptions such as a
                    // padding error from a damaged body are caught. In both cases the partly
                    // written output is deleted and an empty string is returned. The output file
                    // has already been truncated by then.
                    flag = Decrypt(input, output, key);
                }
            }
            catch
            {
                flag = false;
            }
            if (!flag)
            {
                try { if (File.Exists(dst)) File.Delete(dst); } catch { }
                return string.Empty;
            }
            return dst;
        }

        /// <summary>
        /// 检查文件能否用该密码解密
        /// </summary>
        /// <param name="path">加密文件</param>
        /// <param name="key">密码</param>
        /// <returns>T:能解密；F:不能</returns>
        public static bool CheckDecryptFile(string path, string key)
        {
            try
            {
                using (FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Only the 48-byte salt and check header is read, so success proves the
                    // password but not that the body is intact.
                    return ReadKey(input, key) != null;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 加密数据流
        /// </summary>
        internal static void Encrypt(Stream input, Stream output, string key)
        {
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[IvSize];
            // A new salt and IV on every call make two encryptions of the same input differ.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
                rng.GetBytes(iv);
            }
            byte[] aesKey, check;
            DeriveKey(key, salt, out aesKey, out check);
            output.Write(salt, 0, salt.Length);
            output.Write(check, 0, check.Length);
            output.Write(iv, 0, iv.Length);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(aesKey, iv))
            {
                // FlushFinalBlock writes the last padded block. The CryptoStream is left
                // undisposed, so output stays open for the caller.
                CryptoStream cs = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
                input.CopyTo(cs);
                cs.FlushFinalBlock();
            }
        }

        /// <summary>
        /// 解密数据流；密码不符时返回 false 且不写出任何内容
        /// </summary>
        internal static bool Decrypt(Stream input, Stream output, string key)
        {
            byte[] aesKey = ReadKey(input, key);
            if (aesKey == null)
                return false;
            byte[] iv = new byte[IvSize];
            // A stream that ends inside the IV is rejected.
            if (ReadFull(input, iv) != IvSize)
                return false;
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(aesKey, iv))
            {
                // A body of wrong length or with bad padding throws CryptographicException out of
                // this method, possibly after some output has been written. Callers catch it.
                CryptoStream cs = new CryptoStream(input, decryptor, CryptoStreamMode.Read);
                cs.CopyTo(output);
            }
            return true;
        }

        /// <summary>
        /// 读出文件头并校验密码，成功时返回 AES 密钥
        /// </summary>
        private static byte[] ReadKey(Stream input, string key)
        {
            byte[] salt = new byte[SaltSize];
            byte[] stored = new byte[CheckSize];
            if (ReadFull(input, salt) != SaltSize || ReadFull(input, stored) != CheckSize)
                return null;
            byte[] aesKey, check;
            DeriveKey(key, salt, out aesKey, out check);
            int diff = 0;
            // All 32 bytes are always compared; any differing byte leaves diff nonzero.
            for (int i = 0; i < CheckSize; i++)
                diff |= stored[i] ^ check[i];
            return diff == 0 ? aesKey : null;
        }

        private static void DeriveKey(string key, byte[] salt, out byte[] aesKey, out byte[] check)
        {
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(key, salt, Iterations))
            {
                // Successive GetBytes calls continue one PBKDF2 output: the first 32 bytes form
                // the AES-256 key and the next 32 the check value.
                aesKey = pbkdf2.GetBytes(32);
                check = pbkdf2.GetBytes(CheckSize);
            }
        }

        private static int ReadFull(Stream input, byte[] buffer)
        {
            int total = 0;
            int n;
            // Read may return fewer bytes than asked, so the loop continues until the buffer is
            // full or the stream ends. A short total tells the caller the data ran out.
            while (total < buffer.Length && (n = input.Read(buffer, total, buffer.Length - total)) > 0)
                total += n;
            return total;
        }
    }
}
