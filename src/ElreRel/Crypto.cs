/*
 * Encrypts request text into Base64 and decrypts Base64 responses using DES in CBC mode with PKCS7
 * padding. Both directions build their cipher through _create from the same key and IV strings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ElreRel
{
    /// <summary>
    /// 接口数据加解密（des算法，CBC，Base64），密钥和向量来自 GameConfig 的 DesrgbKey / DesrgbIV
    /// </summary>
    public static class Crypto
    {
        public static string EncryptObject(string data, string key, string iv)
        {
            using (var des = _create(key, iv))
            using (var encryptor = des.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// 返回 c（状态码）、m（信息）、d（解密后的 json 文本）
        /// </summary>
        public static JObject DecryptObject(string code, string data, string key, string iv)
        {
            var result = new JObject();
            // int.Parse throws on a code that is not a whole number, before any decryption is
            // tried.
            result["c"] = int.Parse(code);
            result["m"] = "";
            // Null or empty data gives d as JSON null and skips the cipher entirely.
            if (string.IsNullOrEmpty(data))
            {
                result["d"] = null;
                return result;
            }
            using (var des = _create(key, iv))
            using (var decryptor = des.CreateDecryptor())
            {
                // FromBase64String throws on text that is not valid Base64, and a wrong key can
                // make TransformFinalBlock throw on bad padding.
                var bytes = Convert.FromBase64String(data);
                result["d"] = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
            return result;
        }

        private static DES _create(string key, string iv)
        {
            var des = DES.Create();
            // DES takes an 8-byte key and IV, so each string's UTF-8 bytes must come to exactly 8
            // or the setter throws.
            des.Key = Encoding.UTF8.GetBytes(key);
            des.IV = Encoding.UTF8.GetBytes(iv);
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }
    }
}
