/*
 * Gates use of the program with two file-based checks built on one DES string cipher. checkReg
 * reads Encrypt.dat through GetMacAndDate and passes only when the first decrypted line matches
 * the encrypted CPU-plus-disk fingerprint from GetCpuID and GetDiskID, and the second line's date
 * is not earlier than the network date from GetStandardTime. createTimeCode writes the encrypted
 * local date once into a hidden file at fileinfo, and checkTimeLimit later reads it back through
 * GetRecDate and compares it with the network date. EncryptDES and DecryptDES share one key and
 * IV, and GetStandardTime caches its first successful fetch in a static field that both checks
 * read.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace RegSoft
{
    public static class MyStringSecurity
    {
        /* DES加密解密字符串的Key值 */
        private const string EncryptKey = "KEY_HERE";
        private const string fileinfo = @"D:\system.data";
        /// <summary>
        /// Passed as the IV, the second argument of CreateEncryptor and CreateDecryptor, while the
        /// UTF-8 bytes of EncryptKey form the key; DES needs both to be eight bytes, and a wrong
        /// length makes the call throw into the catch.
        /// </summary>
        private static byte[] Keys = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

        /// <summary>
        /// 对字符串进行DES解密操作
        /// </summary>
        /// <param name="decryptString">待解密的字符串</param>
        /// <returns>解密成功返回解密后的字符串，失败返源串</returns>
        public static string DecryptDES(string decryptString)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(EncryptKey);
                byte[] rgbKey = Keys;
                // Input that is not valid Base64 throws here and falls through to the catch.
                byte[] inputBuffer = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider cryptoServiceProvider = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoServiceProvider.CreateDecryptor(bytes, rgbKey), CryptoStreamMode.Write);
                cryptoStream.Write(inputBuffer, 0, inputBuffer.Length);
                // FlushFinalBlock strips the padding (PKCS7 under the provider's default CBC mode)
                // and throws when the key or data do not match.
                cryptoStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
            catch
            {
                // On failure the input comes back unchanged, so a caller cannot tell a failed
                // decryption from success; the file readers pass such lines on as they are.
                return decryptString;
            }
        }

        /// <summary>
        /// 对字符串进行DES加密操作
        /// </summary>
        /// <param name="encryptString">待加密的字符串</param>
        /// <returns>加密成功返回加密后的字符串，失败返源串</returns>
        public static string EncryptDES(string encryptString)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(EncryptKey);
                byte[] rgbKey = Keys;
                byte[] bytes2 = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider cryptoServiceProvider = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoServiceProvider.CreateEncryptor(bytes, rgbKey), CryptoStreamMode.Write);
                cryptoStream.Write(bytes2, 0, bytes2.Length);
                cryptoStream.FlushFinalBlock();
                // Base64 output has no line breaks, so each encrypted value fits on one line of
                // the files read by GetMacAndDate and GetRecDate.
                return Convert.ToBase64String(memoryStream.ToArray());
            }
            catch
            {
                return encryptString;
            }
        }

        public static bool checkReg()
        {
            bool result = false;
            // A relative path, so it resolves against the process's current working directory; a
            // missing file gives false without reading anything.
            if (File.Exists("Encrypt.dat"))
            {
                ArrayList macAndDate = GetMacAndDate();
                // GetMacAndDate never returns null, so the count check is what rejects a file with
                // fewer than two lines.
                if (macAndDate != null && macAndDate.Count >= 2)
                {
                    // A null disk model from GetDiskID adds nothing to the concatenation.
                    string b = GetCpuID() + GetDiskID();
                    // The decrypted first line is compared with the encrypted fingerprint, so that
                    // line only matches if it was encrypted twice.
                    if (MyStringSecurity.EncryptDES(b).Trim() == macAndDate[0].ToString().Trim())
                    {
                        string text = MyStringSecurity.GetStandardTime().ToString("yyyy-MM-dd").Trim();
                        // A second line shorter than ten characters makes Substring throw, and
                        // nothing here catches it.
                        string t = macAndDate[1].ToString().Trim().Substring(0, 10);
                        // Both sides are whole dates, so the comparison is inclusive: the expiry
                        // day itself still passes.
                        if (Convert.ToDateTime(text) <= Convert.ToDateTime(t))
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        public static ArrayList GetMacAndDate()
        {
            ArrayList arrayList = new ArrayList(2);
            // FileMode.Open throws if the file is absent; checkReg tests File.Exists before
            // calling.
            FileStream fileStream = new FileStream("Encrypt.dat", FileMode.Open);
            StreamReader streamReader = new StreamReader(fileStream);
            int num = 0;
            while (!streamReader.EndOfStream)
            {
                // Only the first two lines are decrypted; later lines are ignored and a shorter
                // file yields a shorter list.
                if (num < 2)
                {
                    arrayList.Add(MyStringSecurity.DecryptDES(streamReader.ReadLine()));
                    num++;
                }
                else
                {
                    break;
                }
            }
            streamReader.Close();
            fileStream.Close();
            return arrayList;
        }

        public static string GetCpuID()
        {
            string result;
            try
            {
                string text = "";
                ManagementClass managementClass = new ManagementClass("Win32_Processor");
                ManagementObjectCollection instances = managementClass.GetInstances();
                foreach (ManagementObject managementObject in instances)
                {
                    // Each pass overwrites text, so the result is the last processor enumerated;
                    // zero processors yields an empty string, and a null ProcessorId throws into
                    // the catch.
                    text = managementObject.Properties["ProcessorId"].Value.ToString();
                }
                instances = null;
                managementClass = null;
                result = text;
            }
            catch
            {
                // Any failure substitutes this fixed string, so the fingerprint then depends on it
                // rather than on the hardware.
                result = "20140912";
            }
            finally
            {
            }
            return result;
        }

        public static string GetDiskID()
        {
            string result;
            try
            {
                string text = "";
                ManagementClass managementClass = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection instances = managementClass.GetInstances();
                foreach (ManagementObject managementObject in instances)
                {
                    // Keeps the last drive's Model; the cast yields null when the property is
                    // null.
                    text = (string)managementObject.Properties["Model"].Value;
                }
                instances = null;
                managementClass = null;
                result = text;
            }
            catch
            {
                result = "20550215";
            }
            finally
            {
            }
            return result;
        }

        /// <summary>
        /// Sentinel meaning no time has been fetched yet; GetStandardTime compares against the same
        /// parsed value.
        /// </summary>
        private static DateTime netDatatime = DateTime.Parse("2000-1-1");

        /// <summary>
        /// 获取网络标准时间
        /// </summary>
        /// <returns></returns>
        public static DateTime GetStandardTime()
        {
            DateTime result;
            WebRequest webRequest = null;
            WebResponse webResponse = null;
            try
            {
                // Only while the sentinel remains does a call contact the server; after one
                // success, every later call in the process returns the cached value.
                if (MyStringSecurity.netDatatime == DateTime.Parse("2000-1-1"))
                {
                    // The URL comes from the StandardTimeUrl app setting; a missing key passes
                    // null, which makes Create throw into the handlers below.
                    webRequest = WebRequest.Create(ConfigurationManager.AppSettings["StandardTimeUrl"]);
                    webRequest.Credentials = CredentialCache.DefaultCredentials;
                    webResponse = webRequest.GetResponse();
                    StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
                    string text = streamReader.ReadToEnd();
                    streamReader.Close();
                    webResponse.Close();
                    // Each start is the opening tag's index plus its length: "<year>" found at
                    // index 10 gives start 16, and the value's length is the index of "</year>"
                    // minus 16. A missing tag makes IndexOf return -1, which usually makes
                    // Substring throw.
                    int num = text.IndexOf("<year>") + 6;
                    int num2 = text.IndexOf("<month>") + 7;
                    int num3 = text.IndexOf("<day>") + 5;
                    int num4 = text.IndexOf("<hour>") + 6;
                    int num5 = text.IndexOf("<minite>") + 8;
                    int num6 = text.IndexOf("<second>") + 8;
                    string arg = text.Substring(num, text.IndexOf("</year>") - num);
                    string arg2 = text.Substring(num2, text.IndexOf("</month>") - num2);
                    string arg3 = text.Substring(num3, text.IndexOf("</day>") - num3);
                    string arg4 = text.Substring(num4, text.IndexOf("</hour>") - num4);
                    string arg5 = text.Substring(num5, text.IndexOf("</minite>") - num5);
                    string arg6 = text.Substring(num6, text.IndexOf("</second>") - num6);
                    // The assembled text is parsed under the current culture.
                    result = DateTime.Parse(arg + "-" + arg2 + "-" + arg3 + " " + arg4 + ":" + arg5 + ":" + arg6);
                    MyStringSecurity.netDatatime = result;
                }
                else
                {
                    result = MyStringSecurity.netDatatime;
                }
            }
            
            catch (WebException)
            {
                // Failures return the cached value, which is still the 2000-01-01 sentinel if no
                // fetch has succeeded, so both date checks then compare against that date.
                result = MyStringSecurity.netDatatime;
            }
            catch (Exception)
            {
                result = MyStringSecurity.netDatatime;
            }
            finally
            {
                // Releases the request and response when an exception struck before the Close
                // calls inside the try.
                if (webResponse != null)
                    webResponse.Close();
                if (webRequest != null)
                    webRequest.Abort();
            }
            return result;
        }

        /// <summary>
        /// 创建时间文件
        /// </summary>
        public static void createTimeCode()
        {
            // Only the first call writes; an existing file is never rewritten, so the recorded
            // date stays that of the first run.
            if (!File.Exists(fileinfo))
            {
                FileStream fileStream = new FileStream(fileinfo, FileMode.Create);
                var writer = new StreamWriter(fileStream);
                // Uses the local machine clock, while the checks compare against network time.
                writer.WriteLine(EncryptDES(DateTime.Now.ToString("yyyy-MM-dd").Trim()));
                writer.Flush();
                fileStream.Flush();
                writer.Close();
                fileStream.Close();
                FileInfo fileinfos = new FileInfo(fileinfo);
                // ORs Hidden into the existing attributes, keeping any that were already set.
                fileinfos.Attributes = FileAttributes.Hidden | fileinfos.Attributes;
            }
        }

        /// <summary>
        /// 验证10天试用期限
        /// </summary>
        /// <returns></returns>
        public static bool checkTimeLimit()
        {
            try
            {
                bool result = false;
                // A missing file gives false.
                if (File.Exists(fileinfo))
                {
                    ArrayList recDate = GetRecDate(fileinfo);
                    if (recDate != null)
                    {
                        string text = MyStringSecurity.GetStandardTime().ToString("yyyy-MM-dd").Trim();
                        string t = recDate[0].ToString().Trim().Substring(0, 10);
                        // True only after more than ten days: eleven days past the recorded date
                        // gives true, exactly ten gives false.
                        if (Convert.ToDateTime(text).AddDays(-10) > Convert.ToDateTime(t))
                        {
                            result = true;
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                // Any exception, including an empty file where recDate[0] is out of range or a
                // first line under ten characters, gives false.
                return false;
            }
        }

        /// <summary>
        /// 获取文件时间内容
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static ArrayList GetRecDate(string filepath)
        {
            // Reads at most one line; an empty file gives an empty list, never null.
            ArrayList arrayList = new ArrayList(1);
            FileStream fileStream = new FileStream(filepath, FileMode.Open);
            StreamReader streamReader = new StreamReader(fileStream);
            int num = 0;
            while (!streamReader.EndOfStream)
            {
                if (num < 1)
                {
                    arrayList.Add(MyStringSecurity.DecryptDES(streamReader.ReadLine()));
                    num++;
                }
                else
                {
                    break;
                }
            }
            streamReader.Close();
            fileStream.Close();
            return arrayList;
        }
    }
}
