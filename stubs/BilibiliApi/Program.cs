// 替身（stand-in）：代替B站的 Web API（api.bilibili.com）和视频页（www.bilibili.com/video/av号/?p=分P），只回答本项目调用的几个接口，数据来自旁边的 data.json。
// 程序通过普通的 HTTP 代理设置（http_proxy=http://127.0.0.1:端口）把请求发到这里。
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

namespace BilibiliApi
{
    public static class Server
    {
        static readonly JsonNode Data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));

        static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("BilibiliApi stand-in on port " + args[0]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>在本机端口上开始回答请求</summary>
        public static HttpListener Start(int Port)
        {
            var Listener = new HttpListener();
            // Listens on plain http only, unlike the real site, which also serves https.
            Listener.Prefixes.Add(string.Format("http://*:{0}/", Port));
            Listener.Start();
            new System.Threading.Thread(() =>
            {
                while (Listener.IsListening)
                {
                    HttpListenerContext Context;
                    try { Context = Listener.GetContext(); } catch { return; }
                    Answer(Context);
                }
            }) { IsBackground = true }.Start();
            return Listener;
        }

        static JsonNode Find(string List, string Key, string Id)
        {
            return Data[List].AsArray().FirstOrDefault(Item => Item[Key].ToString() == Id);
        }

        static void Answer(HttpListenerContext Context)
        {
            var Request = Context.Request;
            var Response = Context.Response;
            var Form = HttpUtility.ParseQueryString(new StreamReader(Request.InputStream).ReadToEnd());
            string Route = Request.HttpMethod + " " + Request.Url.AbsolutePath;
            JsonNode Json = null;
            string Html = null;
            JsonNode Video;
            switch (Route)
            {
                case "POST /x/web-interface/card":
                    var User = Find("users", "mid", Form["mid"]);
                    Json = User == null ? new JsonObject { ["code"] = -404 } : new JsonObject { ["card"] = User.DeepClone() };
                    break;
                case "GET /pgc/view/web/season":
                    var Season = Find("seasons", "season_id", Request.QueryString["season_id"]);
                    Json = Season == null ? new JsonObject { ["code"] = -404 } : new JsonObject { ["result"] = new JsonObject { ["episodes"] = Season["episodes"].DeepClone() } };
                    break;
                case "GET /x/web-interface/view":
                    Video = Find("videos", "aid", Request.QueryString["aid"]);
                    // Answers with a 302 whose Location is the bare aid, or with a 404; the real
                    // view API answers with a JSON body instead of a redirect.
                    Response.StatusCode = Video == null ? 404 : 302;
                    if (Video != null) Response.RedirectLocation = Video["aid"].ToString();
                    break;
                case "GET /x/article/viewinfo":
                    Video = Find("videos", "aid", Request.QueryString["id"]);
                    if (Video != null) Json = new JsonObject { ["data"] = new JsonObject { ["view"] = new JsonObject { ["title"] = Video["title"].DeepClone() } } };
                    break;
                case "POST /x/web-interface/view":
                    Video = Find("videos", "aid", Form["cid"]);
                    if (Video != null) Json = new JsonObject { ["data"] = new JsonObject { ["cid"] = Video["cid"].DeepClone() } };
                    break;
                default:
                    var Page = Regex.Match(Route, @"^GET /video/av(\d+)/$");
                    Video = Page.Success ? Find("videos", "aid", Page.Groups[1].Value) : null;
                    var Part = Video?["pages"].AsArray().FirstOrDefault(Item => Item["page"].ToString() == (Request.QueryString["p"] ?? "1"));
                    // Serves only a player div carrying the part's cid, where the real video page
                    // is a full HTML document.
                    if (Part != null) Html = "<div class=\"bilibili-player\" cid=\"" + Part["cid"] + "\"></div>";
                    break;
            }
            if (Json != null || Html != null)
            {
                byte[] Body = Encoding.UTF8.GetBytes(Json?.ToJsonString() ?? Html);
                Response.ContentType = Json != null ? "application/json; charset=utf-8" : "text/html; charset=utf-8";
                Response.OutputStream.Write(Body, 0, Body.Length);
            }
            else if (Response.StatusCode == 200)
            {
                Response.StatusCode = 404;
            }
            Response.Close();
        }
    }
}
