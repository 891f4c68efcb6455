/*
 * Sends HTTP requests with HttpWebRequest: form-encoded POSTs and GET downloads into memory or a
 * temp file. Every public method goes through the private Request, which writes the response body
 * into a stream the caller supplies. Request puts the numeric status code and content type into a
 * result dictionary, and the status code even when the server answers with an error status. It
 * returns false on any failure, so each wrapper can null its output. Progress goes through an
 * optional BackgroundWorker that has WorkerReportsProgress enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// HTTP 工具：POST 消息、下载文件。请求失败时返回的数据为 null；
    /// 下载返回的字典含 "StatusCode"（数字文本）和 "ContentType"。
    /// </summary>
    public class TNNetTools
    {
        /// <summary>
        /// 以 application/x-www-form-urlencoded 方式 POST（UTF-8），resp 为返回内容
        /// </summary>
        public void PostMessage(string url, string content, ref byte[] resp, Dictionary<string, string> headers = null)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // A null content becomes an empty body, and a non-null array, even an empty one,
                // makes Request use POST; the result dictionary is discarded, so callers see only
                // null or the bytes.
                bool ok = Request(url, Encoding.UTF8.GetBytes(content ?? ""), headers, ms, null, new Dictionary<string, string>());
                resp = ok ? ms.ToArray() : null;
            }
        }

        /// <summary>
        /// GET 下载到内存；worker 不为空时先报告总长度，再报告已下载的字节数
        /// </summary>
        public Dictionary<string, string> DownLoadFile(string url, ref byte[] buffer, Dictionary<string, string> headers = null, BackgroundWorker worker = null)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            using (MemoryStream ms = new MemoryStream())
            {
                bool ok = Request(url, null, headers, ms, worker, result);
                // On failure buffer is null, but result may still hold StatusCode taken from an
                // error response.
                buffer = ok ? ms.ToArray() : null;
            }
            return result;
        }

        /// <summary>
        /// GET 下载到内存，mimeType 为应答的 ContentType
        /// </summary>
        public void DownLoadFile(string url, ref byte[] buffer, Dictionary<string, string> headers, ref string mimeType)
        {
            Dictionary<string, string> result = DownLoadFile(url, ref buffer, headers);
            // TryGetValue sets mimeType to null when the request failed before any response
            // arrived.
            result.TryGetValue("ContentType", out mimeType);
        }

        /// <summary>
        /// GET 下载到临时文件，tempPath 为文件路径，失败时为 null
        /// </summary>
        public Dictionary<string, string> DownLoadFile(string url, ref string tempPath)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // GetTempFileName creates an empty file up front, which is written over and deleted
            // again if the download fails.
            string path = Path.GetTempFileName();
            bool ok = false;
            // The stream is closed by the using block before the failure check, so File.Delete can
            // remove the file.
            using (FileStream fs = File.Create(path))
            {
                ok = Request(url, null, null, fs, null, result);
            }
            if (!ok)
            {
                File.Delete(path);
                path = null;
            }
            tempPath = path;
            return result;
        }

        private bool Request(string url, byte[] postData, Dictionary<string, string> headers, Stream output, BackgroundWorker worker, Dictionary<string, string> result)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // The method is chosen by whether postData is null.
                request.Method = postData == null ? "GET" : "POST";
                if (postData != null)
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> item in headers)
                    {
                        // ContentType and Date are restricted headers on HttpWebRequest and have
                        // to be set through their properties; putting them in Headers throws. The
                        // Date text is parsed with the current culture.
                        if (item.Key == "ContentType")
                        {
                            request.ContentType = item.Value;
                        }
                        else if (item.Key == "Date")
                        {
                            request.Date = DateTime.Parse(item.Value);
                        }
                        else
                        {
                            request.Headers[item.Key] = item.Value;
                        }
                    }
                }
                if (postData != null)
                {
                    request.ContentLength = postData.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(postData, 0, postData.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    result["StatusCode"] = ((int)response.StatusCode).ToString();
                    result["ContentType"] = response.ContentType;
                    // ReportProgress throws when WorkerReportsProgress is false, so reporting is
                    // gated on it.
                    bool report = worker != null && worker.WorkerReportsProgress;
                    if (report && response.ContentLength > 0)
                    {
                        worker.ReportProgress((int)response.ContentLength);
                    }
                    using (Stream stream = response.GetResponseStream())
                    {
                        // Copies in 8 KB chunks and reports after each one.
                        byte[] buffer = new byte[8192];
                        long total = 0;
                        int count;
                        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, count);
                            total += count;
                            if (report)
                            {
                                worker.ReportProgress((int)total);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // 服务器返回错误状态时也记下状态码
                WebException webEx = ex as WebException;
                // GetResponse throws WebException for error statuses such as 404, and its Response
                // still holds the status code, which is recorded before the response is closed;
                // timeouts or name lookup failures have no HTTP response and leave StatusCode
                // unset.
                if (webEx != null && webEx.Response is HttpWebResponse)
                {
                    result["StatusCode"] = ((int)((HttpWebResponse)webEx.Response).StatusCode).ToString();
                    webEx.Response.Close();
                }
                Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
