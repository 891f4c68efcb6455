/*
 * Holds the details of a failed request, either by wrapping a message and an exception or by
 * parsing a response string according to a type code. Types 0 and 1 read the same three keys from
 * a URL-encoded or a JSON response. "request" goes to ErrorUrl, "error_code" to
 * WebExceptionErrorCode, and "error" is split at its first colon into ErrorCode and ErrorMessage.
 * Type 2 sets nothing, type 3 treats the string as a ready-made display message, and any other
 * code leaves every field at its default.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    public class TNSErrorArgs
    {
        #region Exception
        public static bool ReportMsg = true;
        public int WebExceptionErrorCode;
        public int ErrorCode;
        public string ErrorMessage;
        public string ErrorUrl;

        public Exception ErrorEx;
        public string ExMessage;
        public object Expand;
        #endregion

        public TNSErrorArgs()
        {
            
        }

        public TNSErrorArgs(string message, Exception ex)
        {
            this.ErrorMessage = message;
            this.ErrorEx = ex;
        }
        /// <param name="type">0:http</param>
        public TNSErrorArgs(string message, int type)
        {
            // Only 0 to 3 are handled; any other type leaves ErrorMessage, ErrorCode and the other
            // fields null or 0.
            switch (type)
            {
                case 0:
                    // A response such as "request=/a&error_code=400&error=21327:expired" yields
                    // the three keys read below.
                    NameValueCollection httpResponse = HttpUtility.ParseQueryString(message);
                    if (httpResponse != null && httpResponse.Count > 0)
                    {
                        if (httpResponse["request"] != null)
                        {
                            this.ErrorUrl = httpResponse["request"].ToString();
                        }
                        if (httpResponse["error_code"] != null)
                        {
                            // If the text is not a number, TryParse leaves WebExceptionErrorCode
                            // at 0.
                            int.TryParse(httpResponse["error_code"].ToString().Trim(), out WebExceptionErrorCode);
                        }
                        if (httpResponse["error"] != null)
                        {
                            string strError = httpResponse["error"].ToString();
                            // "21327:expired" gives ErrorCode 21327 and ErrorMessage "expired". A
                            // non-numeric prefix leaves ErrorCode 0 but still keeps the text after
                            // the colon.
                            int index = strError.IndexOf(":");
                            if (index > -1)
                            {
                                int.TryParse(strError.Substring(0, index), out ErrorCode);
                                ErrorMessage = strError.Substring(index + 1);
                            }
                            else
                            {
                                ErrorMessage = strError;
                            }
                        }
                        // The whole response is kept URL-decoded in ExMessage, while ErrorMessage
                        // holds only the "error" part.
                        this.ExMessage = HttpUtility.UrlDecode(message);
                    }
                    else
                    {
                        // When parsing yields no entries, the raw string itself becomes the
                        // message.
                        this.ErrorMessage = message;
                    }
                    break;
                case 1:
                    // If Deserialize returns null, no field is set and the constructor ends with
                    // everything at defaults.
                    System.Collections.Generic.Dictionary<string, object> jsonResponse = TNDataConverter.Deserialize(message);
                    if (jsonResponse != null)
                    {
                        if (jsonResponse.ContainsKey("request"))
                        {
                            this.ErrorUrl = jsonResponse["request"].ToString();
                        }
                        if (jsonResponse.ContainsKey("error_code"))
                        {
                            int.TryParse(jsonResponse["error_code"].ToString().Trim(), out WebExceptionErrorCode);
                        }
                        if (jsonResponse.ContainsKey("error"))
                        {
                            string strError = jsonResponse["error"].ToString();
                            int index = strError.IndexOf(":");
                            if (index > -1)
                            {
                                int.TryParse(strError.Substring(0, index), out ErrorCode);
                                ErrorMessage = strError.Substring(index + 1);
                            }
                            else
                            {
                                ErrorMessage = strError;
                            }
                        }
                        // Unlike the query-string case, the JSON text is kept as received, without
                        // URL-decoding.
                        this.ExMessage = message;
                    }
                    break;
                case 2:
                    break;
                case 3:
                    // Every leading '$' is stripped, so "$$text" becomes "text". ErrorCode is
                    // forced to -1 in this case.
                    this.ErrorMessage = message.TrimStart('$');
                    this.ErrorCode = -1;
                    break;
            }
        }
    }
}
