/*
 * Moves attachment files to and from a Baidu PCS netdisk folder over HTTPS, using the access token
 * from TNDataReceiveSync_Netdisk. Both transfers build the remote path from AttId and AttName,
 * send one request, and turn the outcome into an int status: 0 success, 1 failure, and other
 * values chosen from error_code in the JSON error body. RetrieveResponse and RetrieveResponse2
 * read a response body as UTF-8 text or as bytes, and UrlEncode percent-encodes the upload path.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Linq;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 网盘附件下载
    /// </summary>
    public class TNNetdiskTools
    {
        /// <summary>
        /// Placeholders: {0} is the access token and {1} is the URL-encoded remote path.
        /// </summary>
        private readonly string DOWNLOADURL = "https://pcs.baidu.com/rest/2.0/pcs/file?access_token={0}&method=download&path={1}";

        /// <summary>
        /// 下载网盘中的附件
        /// </summary>
        /// <param name="att">附件</param>
        /// <param name="netDisk">网盘令牌</param>
        /// <param name="buffer">附件数据</param>
        /// <returns>
        /// 0 下载成功
        /// 1 下载失败
        /// -1 主动上网盘
        /// 2 再次令牌
        /// </returns>
        public int DownloadAttFormNetdisk(TNDataAttachment att, TNDataReceiveSync_Netdisk netDisk,ref byte[] buffer)
        {
            try
            {
                // The remote path is /apps/synotec/att/{AttId}_{AttName}. UploadAttToNetdisk
                // builds the same path, so both formats must stay in step.
                string url = string.Format(DOWNLOADURL,
                    netDisk.ACCESS_TOKEN,HttpUtility.UrlEncode(string.Format("/apps/synotec/att/{0}_{1}",att.AttId,att.AttName)));

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // NoCacheNoStore forces a fresh download and keeps the file out of the local HTTP
                // cache.
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                // A non-success HTTP status makes GetResponse throw WebException, which is handled
                // below.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (MemoryStream fs = new MemoryStream())
                {
                    Stream datastream = response.GetResponseStream();
                    long totalBytesRead = 0;
                    // The body is copied in 10 KB chunks until Read returns 0 at end of stream;
                    // for example, a 25 KB body may arrive as 10, 10 and 5 KB, followed by 0.
                    const int bufferSize = 1024 * 10; // 10K
                    byte[] pagebuffer = new byte[bufferSize];

                    int readCount = datastream.Read(pagebuffer, 0, pagebuffer.Length);
                    while (readCount > 0)
                    {
                        totalBytesRead += readCount;
                        fs.Write(pagebuffer, 0, readCount);
                        readCount = datastream.Read(pagebuffer, 0, pagebuffer.Length);
                    }
                    // buffer is set only after the whole body is read; every failure path sets it
                    // to null.
                    buffer = fs.ToArray();
                    datastream.Close();
                }
            }
            catch (WebException eWeb)
            {
                buffer = null;
                try
                {
                    WebResponse errorResponse = eWeb.Response;
                    string strResponse = RetrieveResponse(errorResponse);
                    // If eWeb.Response is null, RetrieveResponse catches the failure and returns
                    // an empty string.
                    Dictionary<string, object> errDic = TNDataConverter.JsonConverterToTFromString<Dictionary<string, object>>(strResponse);

                    //令牌失效把错误码回传，供外层调用知道令牌已失效。
                    if (errDic!=null&&errDic.ContainsKey("error_code"))
                    {
                        // error_code 31066 maps to -1 and 110 maps to 2, so the caller can tell
                        // these cases from a plain failure (1).
                        if (errDic["error_code"].ToString().Trim().Equals("31066", StringComparison.CurrentCultureIgnoreCase))
                        {
                            return -1;
                        }
                        if (errDic["error_code"].ToString().Trim().Equals("110", StringComparison.CurrentCultureIgnoreCase))
                        {
                            return 2;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                // Any other error code, an unreadable body or a parse failure ends as 1.
                return 1;
            }
            catch (Exception ex) 
            {
                buffer = null;
                Console.WriteLine(ex.Message);
                return 1;
            }
            // Reached only when the read loop finished without throwing.
            return 0;
        }

        /// <summary>
        /// buffer must already hold a complete multipart/form-data body whose parts are separated
        /// by boundary; this method only sends it. It returns 0 when the server confirms the file
        /// or reports error_code 31061, 2 for 110, and 1 otherwise.
        /// </summary>
        public int UploadAttToNetdisk(TNDataAttachment att, TNDataReceiveSync_Netdisk netDisk, byte[] buffer,string boundary)
        {
            string url = string.Format(UPLOADURL, netDisk.ACCESS_TOKEN,
            UrlEncode(string.Format("/apps/synotec/att/{0}_{1}", att.AttId, att.AttName)));

            // A null body fails before any request is made.
            if (buffer == null)
            {
                return 1;
            }

            try
            {
                HttpWebRequest request = null;

                request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                // Turning off the Expect: 100-continue handshake sends the body straight away
                // instead of after a 100 reply.
                request.ServicePoint.Expect100Continue = false;
                request.ContentType = "multipart/form-data; boundary=" + boundary;

                using (Stream streamOut = request.GetRequestStream())
                {
                    streamOut.Write(buffer, 0, buffer.Length);
                }

                WebResponse response = request.GetResponse();
                // The parameter is reused to hold the reply bytes; the caller does not see them,
                // because buffer is not passed by ref.
                buffer = RetrieveResponse2(response);

                if (buffer != null)
                {
                    Dictionary<string, object> uploadDic =TNDataConverter.JsonConverterToTFromBuffer<Dictionary<string, object>>(buffer);
                    // Success needs both fs_id and request_id in the reply; any other JSON falls
                    // through to the final return 1.
                    if (uploadDic != null && uploadDic.ContainsKey("fs_id") && uploadDic.ContainsKey("request_id"))
                    {
                        return 0;    
                    }
                }
            }
            catch (WebException eWeb)
            {
                try
                {                
                    WebResponse errorResponse = eWeb.Response;
                    string strResponse = RetrieveResponse(errorResponse);
                    Dictionary<string, object> errDic = TNDataConverter.JsonConverterToTFromString<Dictionary<string, object>>(strResponse);

                    if (errDic!=null&&errDic.ContainsKey("error_code"))
                    {
                        if (errDic["error_code"].ToString().Trim().Equals("110", StringComparison.CurrentCultureIgnoreCase))
                        {
                            return 2;//需要重新令牌
                        }
                        // Because 31061 counts as success, uploading the same AttId and AttName
                        // twice reports 0.
                        if (errDic["error_code"].ToString().Trim().Equals("31061", StringComparison.CurrentCultureIgnoreCase))
                        {
                            return 0;//附件已存在
                        }
                    }       
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            return 1;
        }

        /// <summary>
        /// Reads the whole body as UTF-8 and closes the response; on any failure, including a null
        /// webResponse, it returns an empty string and never null.
        /// </summary>
        private string RetrieveResponse(WebResponse webResponse)
        {
            try
            {
                string strResponse = string.Empty;
                using (StreamReader sr = new StreamReader(webResponse.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    strResponse = sr.ReadToEnd();
                }
                webResponse.Close();
                return strResponse;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return "";
        }

        private byte[] RetrieveResponse2(WebResponse webResponse)
        {
            try
            {
                string strResponse = string.Empty;
                using (StreamReader sr = new StreamReader(webResponse.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    strResponse = sr.ReadToEnd();
                }
                webResponse.Close();
                // The text is decoded and then encoded again as UTF-8 bytes; null on failure,
                // which the upload treats as no confirmation.
                return Encoding.UTF8.GetBytes(strResponse);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Placeholders: {0} is the access token and {1} is the path encoded by the private
        /// UrlEncode.
        /// </summary>
        private readonly string UPLOADURL = "https://pcs.baidu.com/rest/2.0/pcs/file?method=upload&access_token={0}&path={1}";

        #region URL编码

        /// <summary>
        /// URL编码
        /// RFC标准地址http://www.faqs.org/rfcs/rfc1738.html
        /// </summary>
        /// <param name="input">原始内容</param>
        /// <returns>URL编码后的结果</returns>
        /// <remarks>
        /// 将内容进行UTF-8编码转换，除数字0-9、大小写26个英文字符及 -_.~ 外，
        /// 每个字节均编码为%加上两位16进制码
        /// </remarks>
        private string UrlEncode(string input)
        {
            //1.0 URL中可以使用的字符集
            StringBuilder builder = new StringBuilder();
            // Works per UTF-8 byte, so a character of two or three bytes becomes two or three
            // escapes; for example, a space is byte 0x20 and becomes %20, and '/' becomes %2F.
            var tmp = Encoding.UTF8.GetBytes(input);
            foreach (var b in tmp)
            {
                // Bytes 0x80 and above cast to chars outside every allowed range, so they are
                // always escaped.
                if (IsReverseChar((char)b))
                {
                    //将需要编码的字符转换为%加上对应字节的Hex码(00~FF)
                    builder.Append('%');
                    builder.Append(b.ToString("X2")); //X2表示2位的16进制字符
                }
                else
                {
                    //保留数字0~9，大小写26个英文字符及 -_.~
                    builder.Append((char)b);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// URL编码，无需编码的字符仅为数字0~9，大小写26个英文字符及 -_.~
        /// 除上述字符外的其他字符均需进行URL编码
        /// </summary>
        /// <param name="c">字符</param>
        /// <returns>true：保留字符，进行URL编码；false：非保留字符，无需进行URL编码</returns>
        private bool IsReverseChar(char c)
        {
            // Only ASCII letters, digits and - _ . ~ return false; the range checks use char
            // ordinals, so accented or other non-ASCII letters fall outside them.
            if ((c >= 'a' && c <= 'z') ||
                (c >= 'A' && c <= 'Z') ||
                (c >= '0' && c <= '9') ||
                (c == '-') || (c == '_') || (c == '.') || (c == '~'))
            {
                return false;
            }
            return true;
        }

        #endregion URL编码
    }
}
