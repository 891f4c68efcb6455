/*
 * Static helpers that turn data into other forms: MD5 and SHA-256 digests, JSON conversion through
 * Newtonsoft.Json, DES encryption with hex text, and AES encryption with Base64 text. The
 * deserializing JSON overloads first turn bytes or objects into JSON text and then call the string
 * overloads, where a try block prints any exception to the console and returns null or default(T).
 * The random-prefix AES pair calls the keyed TNAESEncode/TNAESDecode pair, and those two read the
 * shared static Keys array as their IV. No instance state exists; only the static fields Keys and
 * len are shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 数据转换通用类(用实际项目的类型转换训练用)
    /// </summary>
    public class TNDataConverter
    {
        #region MD5 & SHA256 编码
        /// <summary>
        /// 获取MD5编码的字符串
        /// </summary>
        /// <param name="str">需要编码的字符串</param>
        /// <returns>MD5编码的大写字符串</returns>
        public static string GetMD5String(string str)
        {
            // FormsAuthentication returns the digest as 32 uppercase hex characters; if hashing
            // throws, for example on a null str, the digest of an empty string is returned
            // instead, so a failure looks like hashing "".
            try
            {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").Trim();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("", "MD5").Trim();
            }
        }

        /// <summary>
        /// 获得文件的MD5值
        /// </summary>
        /// <param name="FilePath">文件全路径</param>
        /// <returns>返回该文件的MD5字符串，如果文件不存在，几返回MD5(空文件)</returns>
        public static string GetFileMD5String(string FilePath)
        {
            // A missing file returns the fixed constant that the summary describes as the digest
            // of an empty file; the catch below returns the same value, so the result cannot tell
            // a missing file from an unreadable one.
            if (!File.Exists(FilePath))
            {
                return "D41D8CD98F00B204E9800998ECF8427E";
            }

            try
            {
                // FileShare.Read allows other readers, but the open fails if another handle holds
                // the file for writing; that exception lands in the catch and yields the constant.
                using (FileStream Get_file = new FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    System.Security.Cryptography.MD5CryptoServiceProvider GetMD5Hash = new System.Security.Cryptography.MD5CryptoServiceProvider();
                    byte[] retVal = GetMD5Hash.ComputeHash(Get_file);
                    // BitConverter writes uppercase byte pairs joined by dashes, such as
                    // "9E-10-7D"; removing the dashes leaves 32 hex characters, the same format
                    // GetMD5String returns.
                    string FileMD5 = BitConverter.ToString(retVal);
                    FileMD5 = FileMD5.Replace("-", "");
                    Get_file.Close();
                    Get_file.Dispose();
                    return FileMD5.Trim();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return "D41D8CD98F00B204E9800998ECF8427E";
            }
        }

        /// <summary>
        /// 获得数据的MD5值
        /// </summary>
        /// <param name="buffer">指向一段数据缓冲区</param>
        /// <returns>返回buffer的MD5字符串，如果buffer为NULL或长度为0，返回MD5(空文件)</returns>
        public static string GetFileMD5String(byte[] buffer)
        {
            // Null and zero-length buffers both return the constant without hashing.
            if ((buffer == null) || (buffer.Length == 0))
            {
                return "D41D8CD98F00B204E9800998ECF8427E";
            }

            try
            {
                System.Security.Cryptography.MD5CryptoServiceProvider GetMD5Hash = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = GetMD5Hash.ComputeHash(buffer);
                string FileMD5 = BitConverter.ToString(retVal);
                FileMD5 = FileMD5.Replace("-", "");
                return FileMD5.Trim();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return "D41D8CD98F00B204E9800998ECF8427E";
            }
        }
        #endregion

        #region 支持JSON的序列化(序列化和反序列化的类型一定要一致, public 字段)

        /// <summary>
        /// Newtonsoft serializes public members with default settings and the text is returned as
        /// UTF-8 bytes; null input or any exception, which is printed, gives null.
        /// </summary>
        public static byte[] SerializeToBuffer(object info)
        {
            if (info == null)
                return null;

            try
            {
                string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(info);
                if (strResult == null)
                    return null;

                return System.Text.Encoding.UTF8.GetBytes(strResult);
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same as SerializeToBuffer but returns the text; Deserialize(object) and
        /// JsonConverterToTFromObject pass a null result from here straight on.
        /// </summary>
        public static string SerializeToString(object info)
        {
            if (info == null)
                return null;

            try
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(info);
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 由JSON串得到字典
        /// </summary>
        /// <param name="strJsonData"></param>
        /// <returns></returns>
        public static Dictionary<string, object> Deserialize(string strJsonData)
        {
            // Null or empty text returns null rather than an empty dictionary. Newtonsoft leaves
            // nested objects as JObject, arrays as JArray and whole numbers as long, so callers
            // convert values themselves; malformed JSON or a top-level array is caught and gives
            // null.
            if (strJsonData == null || strJsonData == "")
                return null;

            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(strJsonData);
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The bytes are decoded as UTF-8, so an empty array becomes "" and also yields null.
        /// </summary>
        public static Dictionary<string, object> Deserialize(byte[] bufferJsonData)
        {
            if (bufferJsonData == null)
                return null;

            return Deserialize(Encoding.UTF8.GetString(bufferJsonData));
        }

        /// <summary>
        /// 由Object对象，先序列化成JSON文本，在生成字典
        /// </summary>
        /// <param name="obj">Object对象</param>
        /// <returns></returns>
        public static Dictionary<string, object> Deserialize(object obj)
        {
            // Round-trips obj through JSON to expose its public members as a dictionary; a null
            // obj gives null, because SerializeToString returns null and the string overload
            // rejects it.
            return TNDataConverter.Deserialize(TNDataConverter.SerializeToString(obj));
        }

        /// <summary>
        /// Copies data between types whose JSON member names match; members absent from the source
        /// keep T's defaults and extra source members are ignored.
        /// </summary>
        public static T JsonConverterToTFromObject<T>(object obj)
        {
            return JsonConverterToTFromString<T>(SerializeToString(obj));
        }

        public static T JsonConverterToTFromBuffer<T>(byte[] buffer)
        {
            // A null buffer returns default(T) before decoding: null for classes, zero for
            // numbers.
            if (buffer == null)
                return default(T);

            return JsonConverterToTFromString<T>(System.Text.Encoding.UTF8.GetString(buffer));
        }

        public static T JsonConverterToTFromString<T>(string strJsonData)
        {
            // Every failure returns default(T) after printing, so for a value type such as int a
            // failed parse returns 0, which looks the same as a real 0.
            if (strJsonData == null || strJsonData == "")
                return default(T);

            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(strJsonData);
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine(ex.Message);
                return default(T);
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
                return default(T);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return default(T);
            }
        }

        #endregion

        #region DES
        //加密  
        public static string TNDESEncrypt(string pToEncrypt, string sKey)
        {
            // Empty plaintext returns "" without encrypting; a null key throws at sKey.Length,
            // since nothing in this method is caught.
            if (pToEncrypt == "")
            {
                return "";
            }
            // The key is forced to exactly 8 characters: a short key gets the 8-character filler
            // appended and is then cut, so "abc" becomes "abcKEYPLACE" and then "abcKEYPL", and
            // "abcdefghij" becomes "abcdefgh".
            if (sKey.Length < 8)
            {
                sKey += "KEYPLACE";
            }
            if (sKey.Length > 8)
            {
                sKey = sKey.Substring(0, 8);
            }

            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
            // Encoding.Default is the machine's ANSI code page, so TNDESDecrypt only recovers the
            // text under the same code page; a key whose 8 characters encode to more than 8 bytes
            // makes the Key setter throw.
            byte[] inputByteArray = Encoding.Default.GetBytes(pToEncrypt);
            des.Key = Encoding.Default.GetBytes(sKey);// 加密码
            des.IV = Encoding.Default.GetBytes(sKey);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock writes the padded last block, so the output grows to the next
            // multiple of 8 bytes; for example, 5 input bytes give 8 cipher bytes and 16 hex
            // characters.
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // Each byte becomes two uppercase hex digits, the pairs that TNDESDecrypt parses
                // back.
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }

        //解密  
        public static Boolean TNDESDecrypt(string pToDecrypt, string sKey, out string outstr)
        {
            // Empty ciphertext counts as success with empty output, matching the "" that
            // TNDESEncrypt returns for empty input.
            if (pToDecrypt == "")
            {
                outstr = "";
                return true;
            }
            // The key must be normalized exactly as in TNDESEncrypt; otherwise the key bytes
            // differ and decryption fails.
            if (sKey.Length < 8)
            {
                sKey += "KEYPLACE";
            }
            if (sKey.Length > 8)
            {
                sKey = sKey.Substring(0, 8);
            }

            try
            {
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                // Two hex characters make one byte, so an odd-length string loses its last
                // character; a non-hex pair throws into the catch, which returns false with an
                // empty outstr.
                byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
                int i, j;
                for (i = 0; i < pToDecrypt.Length / 2; i++)
                {
                    j = Convert.ToInt32(pToDecrypt.Substring(i * 2, 2), 16);
                    inputByteArray[i] = (byte)j;
                }
                des.Key = Encoding.Default.GetBytes(sKey);
                des.IV = Encoding.Default.GetBytes(sKey);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateDecryptor(),
                    System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // A wrong key usually shows up here as a padding error, which the catch turns into
                // false.
                cs.FlushFinalBlock();
                outstr = Encoding.Default.GetString(ms.ToArray());
                return true;
            }
            catch
            {
                outstr = "";
                return false;
            }
        }
        #endregion

        #region AES 友盟的首选加密方式
        #region 自有的加密方式 只封装 可有其他库替换

        /// <summary>
        /// A 16-byte IV that both keyed AES methods share, matching AES's 128-bit block; ciphertext
        /// made with one value cannot be decoded after it changes.
        /// </summary>
        private static byte[] Keys = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08,
                                       0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };
        /// <summary>AES 加密</summary>
        /// <param name="encryptString">待加密密串</param>
        /// <param name="encryptKey">加密密钥</param>
        /// <returns>返回加密后的Base64字符串</returns>
        public static string TNAESEncode(string encryptString, string encryptKey)
        {
            // The key is padded with spaces and cut to 32 characters, which gives a 256-bit key
            // when every character is ASCII; "42xxx" becomes "42xxx" followed by 27 spaces.
            // Non-ASCII characters encode to more than 32 UTF-8 bytes, and the Key setter then
            // throws straight to the caller.
            encryptKey = encryptKey.PadRight(32, ' ');
            System.Security.Cryptography.RijndaelManaged rijndaelProvider = new System.Security.Cryptography.RijndaelManaged();
            rijndaelProvider.Key = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 32));
            rijndaelProvider.IV = Keys;
            System.Security.Cryptography.ICryptoTransform rijndaelEncrypt = rijndaelProvider.CreateEncryptor();

            byte[] inputData = Encoding.UTF8.GetBytes(encryptString);
            // TransformFinalBlock pads to whole 16-byte blocks, and Base64 of n bytes takes
            // 4·ceil(n/3) characters; 10 input bytes give 16 cipher bytes and 24 characters.
            byte[] encryptedData = rijndaelEncrypt.TransformFinalBlock(inputData, 0, inputData.Length);

            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>AES 解密</summary>
        /// <param name="decryptString">待解密密文</param>
        /// <param name="decryptKey">解密密钥</param>
        /// <returns>返回解密后的密串</returns>
        public static string TNAESDecode(string decryptString, string decryptKey)
        {
            // Bad Base64, a wrong key, bad padding or an oversized key all return "", so an empty
            // plaintext cannot be told apart from a failure.
            try
            {
                decryptKey = decryptKey.PadRight(32, ' ');
                System.Security.Cryptography.RijndaelManaged rijndaelProvider = new System.Security.Cryptography.RijndaelManaged();
                rijndaelProvider.Key = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 32));
                rijndaelProvider.IV = Keys;
                System.Security.Cryptography.ICryptoTransform rijndaelDecrypt = rijndaelProvider.CreateDecryptor();

                byte[] inputData = Convert.FromBase64String(decryptString);
                byte[] decryptedData = rijndaelDecrypt.TransformFinalBlock(inputData, 0, inputData.Length);

                return Encoding.UTF8.GetString(decryptedData);
            }
            catch
            {
                return "";
            }
        }
        #endregion

        #region TN的自加密算法
        /// <summary>
        /// Length of the random prefix that TNAESEncode(string) writes in front of the ciphertext
        /// and TNAESDecode(string) reads back; both depend on the same value.
        /// </summary>
        private static int len = 5;

        /// <summary>
        /// 使用TN的自加密算法进行AES算法加密
        /// 加密后的密文都由base64编码转换
        /// 越加密规则越麻烦的话不如不加密规则简单的程序运行的高
        /// </summary>
        public static string TNAESEncode(string encryptString)
        {
            if (encryptString == null)
                return null;

            string strRantKey;
            string strResult;
            try
            {
                // Math.Pow(10, 5) - 1 is 99999, so Next returns 0 to 99998, which is padded on the
                // right with 'x' to 5 characters; 42 becomes "42xxx". That prefix is the AES key
                // and is also encrypted in front of the text so that decoding can check it.
                strRantKey = new Random().Next((int)Math.Pow(10, len) - 1).ToString().PadRight(len, 'x');
                string str = TNAESEncode(string.Format("{0}{1}", strRantKey, encryptString), strRantKey);
                // The result is the clear prefix followed by Base64, e.g. "42xxx" plus the
                // encryption of "42xxxhello".
                strResult = string.Format("{0}{1}", strRantKey, str);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                strResult = null;
            }

            return strResult;
        }

        public static string TNAESDecode(string decryptString)
        {
            // At least 6 characters are needed: 5 for the prefix and at least one of Base64.
            if (decryptString == null || decryptString.Length < len + 1)
                return null;

            try
            {
                string strRantKey = decryptString.Substring(0, len);
                string str = decryptString.Substring(len);
                str = TNAESDecode(str, strRantKey);
                // The decrypted text must begin with the same prefix, or null is returned. A
                // result of exactly 5 characters comes from an empty original, so encoding "" and
                // decoding it returns null rather than "".
                if (str == "" || str.Length < (len + 1) || !str.StartsWith(strRantKey))
                    return null;

                return str.Substring(len);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 对字符串用SHA256编码
        /// </summary>
        /// <param name="str">需要编码的字符串</param>
        /// <returns>编码以后的字符串</returns>
        public static string SHA256(string str)
        {
            // Returns the 32-byte digest as Base64, which is always 44 characters, unlike the hex
            // MD5 methods; a null str throws because nothing is caught.
            byte[] bytValue = System.Text.Encoding.UTF8.GetBytes(str);
            System.Security.Cryptography.SHA256Managed Sha256 = new System.Security.Cryptography.SHA256Managed();
            byte[] retVal = Sha256.ComputeHash(bytValue);
            return Convert.ToBase64String(retVal);
        }

    }
}
