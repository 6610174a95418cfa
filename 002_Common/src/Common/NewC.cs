/*
 * Text, time and HTTP helpers. GET_HTTP and POST_HTTP both go through one HTTP method, which sets
 * the Accept-Language and Cookie headers, sends a form body only for POST and reads the reply as
 * UTF-8. A failed request comes back as text starting with error*:* instead of an exception, so
 * callers must test for that prefix. Get302Url sends its request without following redirects and
 * reports only the target of a 3xx reply.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Common
{
    /// <summary>
    /// 通用方法
    /// </summary>
    public static class NewC
    {
        /// <summary>
        /// 取Start和End之间的文本，从Index处开始查找；Start为空表示从Index开始，End为空表示到结尾；找不到返回""
        /// </summary>
        public static string GetString(string Html, string Start, string End, bool IncludeStartAndEnd, int Index)
        {
            // The search is ordinal, so case matters: "a[" is not found in "A[B]", which gives "".
            // An empty Start is found at Index itself, so the body begins there.
            int StartIndex = Html.IndexOf(Start, Index, StringComparison.Ordinal);
            if (StartIndex < 0) return "";
            int BodyIndex = StartIndex + Start.Length;
            // For example, "a[b]c" with "[" and "]": Start is at 1, the body at 2 and End at 3,
            // giving "b", or Substring(1, 3) = "[b]" when the markers are included. An empty End
            // takes the rest of the text.
            int EndIndex = End == "" ? Html.Length : Html.IndexOf(End, BodyIndex, StringComparison.Ordinal);
            if (EndIndex < 0) return "";
            return IncludeStartAndEnd ? Html.Substring(StartIndex, EndIndex + End.Length - StartIndex) : Html.Substring(BodyIndex, EndIndex - BodyIndex);
        }

        /// <summary>
        /// 去掉文件名中不能使用的字符
        /// </summary>
        public static string FormatFileName(string FileName)
        {
            // Drops each \ / : * ? " < > | and keeps every other character.
            return Regex.Replace(FileName, "[\\\\/:*?\"<>|]", "");
        }

        /// <summary>
        /// DateTime转为Unix时间戳（秒）
        /// </summary>
        public static int ConvertDateTimeInt(DateTime Time)
        {
            // A Utc DateTime is taken as is, while a Local or Unspecified one is read in the
            // machine's time zone, so the same wall-clock time gives different seconds in
            // different zones.
            return (int)new DateTimeOffset(Time).ToUnixTimeSeconds();
        }

        /// <summary>
        /// \uXXXX转为对应的字符
        /// </summary>
        public static string ToGB2312(string Str)
        {
            return Regex.Replace(Str, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        public static string GET_HTTP(string Url, string Cookie, bool Gzip)
        {
            return HTTP(Url, null, Cookie, Gzip);
        }

        /// <summary>
        /// POST表单数据
        /// </summary>
        public static string POST_HTTP(string Url, string Data, string Cookie, bool Gzip)
        {
            return HTTP(Url, Data, Cookie, Gzip);
        }

        /// <summary>
        /// 发送请求，失败时返回 "error*:*" + 错误信息
        /// </summary>
        private static string HTTP(string Url, string Data, string Cookie, bool Gzip)
        {
            try
            {
                var Request = (HttpWebRequest)WebRequest.Create(Url);
                Request.Headers.Set("Accept-Language", PubliConfig.Accept_Language);
                if (!string.IsNullOrEmpty(Cookie)) Request.Headers.Set("Cookie", Cookie);
                if (Gzip) Request.AutomaticDecompression = DecompressionMethods.GZip;
                // Any Data that is not null, even "", turns the request into a POST with a form
                // body; GET_HTTP passes null.
                if (Data != null)
                {
                    Request.Method = "POST";
                    Request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                    byte[] Body = Encoding.UTF8.GetBytes(Data);
                    using (var Stream = Request.GetRequestStream()) Stream.Write(Body, 0, Body.Length);
                }
                using (var Response = Request.GetResponse())
                using (var Reader = new StreamReader(Response.GetResponseStream(), Encoding.UTF8))
                {
                    return Reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                return "error*:*" + ex.Message;
            }
        }

        /// <summary>
        /// 不跟随跳转，返回 "&lt;Location&gt;" + 跳转地址；不是跳转时返回""
        /// </summary>
        public static string Get302Url(string Url)
        {
            try
            {
                var Request = (HttpWebRequest)WebRequest.Create(Url);
                // With redirects not followed, a 3xx reply reaches the check below, while 4xx and
                // 5xx replies throw from GetResponse and give "".
                Request.AllowAutoRedirect = false;
                using (var Response = (HttpWebResponse)Request.GetResponse())
                {
                    int Status = (int)Response.StatusCode;
                    string Location = Response.Headers["Location"];
                    return Status >= 300 && Status < 400 && Location != null ? "<Location>" + Location : "";
                }
            }
            catch
            {
                return "";
            }
        }
    }
}
