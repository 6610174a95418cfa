/*
 * Builds a BilibiliVideo record for one av number from a fetched string, which is either API JSON
 * or a video page's HTML. ParseData takes one of two paths. With ApiData it reads fields from a
 * parsed dictionary and maps the subcategory onto a top-level category; otherwise it scrapes the
 * HTML with marker lookups and regular expressions. Both successful paths end in GetCidList, which
 * builds one BilibiliPInfo per part and can fall back to GetCidForHtmlCodeOrUrl, which may make
 * further HTTP requests. GetUpImage fills the uploader avatar through a POST, and formatCID picks
 * a cid for entries that carry season and episode ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Web;
using System.Text.RegularExpressions;
using Common;
using Mode;
using System.Runtime.CompilerServices;

namespace Dal
{
    /// <summary>
    /// Stateless helpers; the cookie, protocol and header values they use are read from PubliConfig
    /// on each call.
    /// </summary>
    public static class Data
    {
        
        /// <summary>
        /// Always returns an object on the API path: a blocked, invalid or error reply yields a
        /// VideoInfo whose Title holds a message and whose DownLoadData is empty. On the HTML path,
        /// a login hit returns the same kind of message object, while a string starting with
        /// "error*:*" is thrown as an exception carrying that text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BilibiliVideo ParseData(string HtmlCode, int Av, bool ApiData = false)
        {
            BilibiliVideo VideoInfo = new BilibiliVideo();
            VideoInfo.Av = Av;
            if (ApiData)
            {
                // Set before the early returns, so the three message-only results carry an empty
                // list rather than no list.
                VideoInfo.DownLoadData = new List<BilibiliPInfo>();
                // Parsed before the status checks because the error check below needs the
                // dictionary's key count and keys.
                var Parse = Common.JsonToDictionary.JSONToObject<Dictionary<string, object>>(HtmlCode);
                // The -503 marker is matched on the raw text. The message depends only on whether
                // BilibiliCookie is empty: an empty cookie gives the login-required text, and any
                // other value gives the membership-required text.
                if (HtmlCode.Contains("ok\":-503"))
                {
                    VideoInfo.Title = PubliConfig.BilibiliCookie == "" ? "视频需要使用Cookie登录后才允许观看" : "本视频需要大会员才允许观看";
                    return VideoInfo;
                }
                else if (HtmlCode.Contains("ok*:*0") || HtmlCode.Contains("ok\":0"))
                {
                    // Either marker ends parsing with a fixed message as the title; no other field
                    // is filled.
                    VideoInfo.Title = "返回的JSON无效";
                    return VideoInfo;
                }
                else if (Parse.Count == 2 && Parse.Keys.Contains("error"))
                {
                    // A reply with exactly two keys, one of them "error", is treated as an error
                    // object, and its error value becomes the title.
                    VideoInfo.Title = Parse["error"].ToString();
                    return VideoInfo;
                }
                else
                {

                    // getDicValue turns a missing key into "", so a missing title becomes an empty
                    // string. The title is HTML-decoded, passed through FormatFileName, stripped
                    // of ANSI escape sequences such as "\e[1;31m" before "Red" leaving "Red", then
                    // decoded again; a failed second decode keeps the previous value.
                    VideoInfo.Title = HttpUtility.HtmlDecode(getDicValue(Parse, "title").ToString());
                    VideoInfo.Title = NewC.FormatFileName(VideoInfo.Title);
                    VideoInfo.Title = Regex.Replace(VideoInfo.Title, "\\e\\[(\\d+;)*(\\d+)?[ABCDHJKfmsu]", "");
                    try
                    {
                        VideoInfo.Title = HttpUtility.HtmlDecode(VideoInfo.Title);
                    }
                    catch { }
                    VideoInfo.Description = HttpUtility.HtmlDecode(getDicValue(Parse, "desc").ToString());
                    VideoInfo.Description = Regex.Replace(VideoInfo.Description, "\\e\\[(\\d+;)*(\\d+)?[ABCDHJKfmsu]", "");
                    // Only paragraph tags are removed; any other markup in the description stays.
                    VideoInfo.Description = VideoInfo.Description.Replace("<p>", "").Replace("</p>", "");
                    VideoInfo.Up = HttpUtility.HtmlDecode(getDicValue(Parse, "author").ToString());
                    try
                    {
                        // A missing created_at becomes "", and Convert.ToDateTime("") throws, so a
                        // missing or unparseable date stores 0 rather than the current time.
                        VideoInfo.BilibiliTime = NewC.ConvertDateTimeInt(Convert.ToDateTime(getDicValue(Parse, "created_at").ToString()));
                    }
                    catch
                    {
                        VideoInfo.BilibiliTime = 0;
                    }
                    VideoInfo.UpImage = getDicValue(Parse, "mid_photo").ToString();
                    try
                    {
                        // A missing or non-numeric mid also lands in the catch and stores 0, which
                        // later code reads as "no uploader id".
                        VideoInfo.UPID = Convert.ToInt32(getDicValue(Parse, "mid").ToString());
                    }
                    catch
                    {
                        VideoInfo.UPID = 0;
                    }
                    // Both stamps take the time of parsing, not anything from the reply.
                    VideoInfo.Addtime = NewC.ConvertDateTimeInt(DateTime.Now);
                    VideoInfo.LastUpdateTime = NewC.ConvertDateTimeInt(DateTime.Now);
                    VideoInfo.Img = getDicValue(Parse, "pic").ToString();
                    VideoInfo.SubSort = getDicValue(Parse, "subtype").ToString();
                    // Exact string match on the subtype; an unlisted or missing subtype, including
                    // "", falls to the default category. For example "手机游戏" maps to "游戏", and any
                    // subtype not listed maps to "综合".
                    switch (VideoInfo.SubSort)
                    {
                        case "综合":
                        case "鬼畜内容":
                        case "MAD·AMV相关":
                        case "踢躂舞":
                        case "番剧-前":
                        case "动画":
                        case "音MAD":
                        case "VOCALOID·UTAU":
                        case "鬼畜调教":
                        case "综合教程":
                        case "音评感想":
                        case "跳音":
                            VideoInfo.Sort = "动画";
                            break;
                        case "影视杂谈":
                        case "电影":
                        case "影视剪辑":
                        case "华语":
                        case "预告 花絮":
                        case "新闻":
                        case "影视":
                            VideoInfo.Sort = "影视";
                            break;
                        case "番剧":
                        case "国创相关":
                        case "番剧相关-后":
                        case "霹雳布袋戏":
                        case "国产动画":
                        case "鬼畜剧场":
                        case "国产原创相关":
                        case "番剧相关":
                        case "冬日计划・2018":
                            VideoInfo.Sort = "番剧";
                            break;
                        case "生活":
                        case "日常":
                        case "美食圈":
                        case "露营":
                        case "生活兴趣":
                        case "动物杂谈":
                            VideoInfo.Sort = "生活";
                            break;
                        case "舞蹈":
                        case "舞蹈教程":
                        case "动作":
                        case "小剧场":
                            VideoInfo.Sort = "舞蹈";
                            break;
                        case "手机游戏":
                        case "主机游戏":
                        case "单机游戏":
                        case "主机单机联动":
                            VideoInfo.Sort = "游戏";
                            break;
                        case "PC游戏":
                        case "科技":
                        case "机械":
                        case "新闻资讯":
                            VideoInfo.Sort = "科技";
                            break;
                        case "原创音乐":
                        case "音乐":
                        case "人力VOCALOID":
                        case "演奏":
                        case "音乐杂谈":
                        case "演唱":
                        case "唱见":
                            VideoInfo.Sort = "音乐";
                            break;
                        case "广告":
                        case "软件应用":
                        case "图文剪辑":
                            VideoInfo.Sort = "动态";
                            break;
                        case "资讯":
                        case "动物综合":
                        case "盘点":
                            VideoInfo.Sort = "鬼畜";
                            break;
                        case "数码":
                        case "数码杂谈":
                            VideoInfo.Sort = "数码";
                            break;
                        case "教程演示":
                        case "教程演示-后":
                        case "汽车":
                        case "拍摄・剪辑・后期":
                            VideoInfo.Sort = "汽车";
                            break;
                        case "纪录片":
                        case "演讲・公开課":
                            VideoInfo.Sort = "纪录片";
                            break;
                        case "电台内容":
                        case "娱乐":
                        case "杂谈":
                        case "明星综合":
                        case "搞笑":
                            VideoInfo.Sort = "娱乐";
                            break;
                        case "体育":
                            VideoInfo.Sort = "运动";
                            break;
                        default:
                            VideoInfo.Sort = "综合";
                            break;
                    }
                    // Here GetCidList receives the JSON text, so its link patterns run against
                    // JSON; when they find nothing, the single-part fallback is used.
                    VideoInfo.DownLoadData = GetCidList(HtmlCode, VideoInfo);
                    return VideoInfo;
                }
            }
            else
            {
                try
                {
                    bool CheckLogin = false;
                    // The scan stops at the first configured key found in the page.
                    foreach (var temp in PubliConfig.NeedLoginKeys)
                    {
                        if (HtmlCode.Contains(temp))
                        {
                            CheckLogin = true; break;
                        }
                    }
                    if (CheckLogin)
                    {
                        VideoInfo.Title = PubliConfig.BilibiliCookie == "" ? "视频需要使用Cookie登录后才允许观看" : "本视频需要大会员才允许观看";
                        VideoInfo.DownLoadData = new List<BilibiliPInfo>();
                        return VideoInfo;
                    }
                    else if (HtmlCode.StartsWith("error*:*"))
                    {
                        // Raised as an exception with the raw text as its message; the catch below
                        // rethrows it to the caller.
                        throw new Exception(HtmlCode);
                    }

                    // The title is found through two lookups: first from the viewtype-index span,
                    // then cut again at the keyword em marker when one is present, or otherwise at
                    // the r-con div.
                    VideoInfo.Title = NewC.GetString(HtmlCode,"<span class=\"viewtype-index\"  ","</span>",false,0);
                    if (VideoInfo.Title.Contains("<em class=\"keyword\">"))
                    {
                        VideoInfo.Title = NewC.GetString(VideoInfo.Title, "", "<em class=\"keyword\">", false, 0);
                    }
                    else
                    {
                        VideoInfo.Title = NewC.GetString(VideoInfo.Title, "", "<div class=\"r-con\">", false, 0);
                    }
                    // Line breaks and bare span tags are removed before trimming. Unlike the API
                    // path, FormatFileName runs here after the HTML decode.
                    VideoInfo.Title = VideoInfo.Title.Replace("\n", "").Replace("\r", "").Replace("<span>","").Trim();
                    VideoInfo.Title = Regex.Replace(VideoInfo.Title, "\\e\\[(\\d+;)*(\\d+)?[ABCDHJKfmsu]", "");
                    try { VideoInfo.Title = HttpUtility.HtmlDecode(VideoInfo.Title); } catch { }
                    VideoInfo.Title = NewC.FormatFileName(VideoInfo.Title); //替换文件名中的特殊符号
                    // The description tries three lookups in turn, each only when the previous one
                    // gave an empty string: the meta tag ending at data-contrycode, the same tag
                    // ending at "/>", then the info paragraph. After that the leading content="
                    // attribute text is removed.
                    VideoInfo.Description = NewC.GetString(HtmlCode, "<meta itemprop=\"description\" content=", "data-contrycode", false, 0);
                    if (VideoInfo.Description == "") VideoInfo.Description = NewC.GetString(HtmlCode, "<meta itemprop=\"description\" content=", "/>", false, 0);//备份方案
                    VideoInfo.Description = Regex.Replace(VideoInfo.Description, "\\e\\[(\\d+;)*(\\d+)?[ABCDHJKfmsu]", "");
                    VideoInfo.UpSign = NewC.GetString(HtmlCode,"<a class=\"info-sign \"","</a>" ,false,0); //UP个性签名
                    if (VideoInfo.Description ==string.Empty) VideoInfo.Description = NewC.GetString(HtmlCode, "<p class=\"info\">", "/>", false, 0);//备用方案
                    VideoInfo.Description = VideoInfo.Description.Replace("content=\"","");//去掉头部的参数
                    VideoInfo.Key = NewC.GetString(HtmlCode, "\"keywords\":", "data-contrycode", false, 0);//关键词（Tags）
                    string tempUp = NewC.GetString(HtmlCode,"\"originalAuthor\":" , "</div>", false, 0);
                    // A result that is empty or longer than 100 characters counts as a failed
                    // lookup and triggers the second marker.
                    if (tempUp == string.Empty || tempUp.Length>100) tempUp = NewC.GetString(HtmlCode, "originalAuthorhref=\"\"target=\"_blank\">", "</div>", false, 0);//用来判断是不是转载
                    VideoInfo.Up = NewC.GetString(HtmlCode,"<li class=\"up-name\">","<span class=\"role\">",false,0);
                    // Takes the digits of the first space.bilibili.com link in the page. With no
                    // match the group value is "", the conversion throws, and UPID keeps its
                    // earlier value.
                    try { VideoInfo.UPID = Convert.ToInt32(Regex.Match(HtmlCode, @"space\.bilibili\.com/(\d+)").Groups[1].Value);  } catch { }
                    // A multi-line result counts as a failed lookup, so it is replaced by the
                    // fixed placeholder below.
                    if (VideoInfo.Up.Contains("\n")) VideoInfo.Up = "";
                    if (VideoInfo.Up == string.Empty) VideoInfo.Up = "<UP主了解不多，可以问问产品汪=_=> ";
                    try
                    {
                        // Uses the first "yyyy-MM-dd HH:mm:ss" text anywhere in the page. With no
                        // match, indexing [0] throws and the current time is stored, unlike the
                        // API path, which stores 0.
                        VideoInfo.BilibiliTime = NewC.ConvertDateTimeInt(Convert.ToDateTime(Regex.Matches(HtmlCode, @"\d{4}-\d{2}-\d{2}\s\d{2}:\d{2}:\d{2}")[0].ToString()));
                    }
                    catch
                    {
                        VideoInfo.BilibiliTime = NewC.ConvertDateTimeInt( DateTime.Now);
                    }
                    VideoInfo.LastUpdateTime = NewC.ConvertDateTimeInt(DateTime.Now);

                    // Breadcrumb links: match 0 is skipped, match 1 becomes Sort and match 2
                    // becomes SubSort. With exactly two matches Sort is set, then indexing throws
                    // and SubSort is left unset; with fewer, neither is set.
                    MatchCollection Temp = Regex.Matches(HtmlCode, @"rel=""nofollow""\starget=\""_blank\""\sclass=\""a-crumbs\"">(.*?)</span>");
                    try
                    {
                        VideoInfo.Sort = Temp[1].Groups[1].ToString();
                        VideoInfo.SubSort = Temp[2].Groups[1].ToString();
                    }
                    catch { }
                    try
                    {
                        // The avatar is requested only for a positive UPID, so a page without an
                        // uploader link makes no extra request.
                        if (VideoInfo.UPID > 0)
                        {
                            GetUpImage(ref VideoInfo);
                       }
                    }
                    catch
                    {
                        VideoInfo.UpImage = VideoInfo.UpSign = "";
                    }

                    Temp = Regex.Matches(HtmlCode, "<img alt=\".*?\" src=\"(.*?)\">");
                    if (Temp.Count > 0)
                    {
                        VideoInfo.Img = "http://" + Temp[0].Groups[1].Value;
                    }
                   VideoInfo.DownLoadData = GetCidList(HtmlCode, VideoInfo);
                    return VideoInfo;

                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }

        }
        /// <summary>
        /// 获取数据时不存在返回的字符
        /// </summary>
        /// <param name="Dic"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object getDicValue(Dictionary<string,object> Dic, string key)
        {
            // Lets callers call ToString on a key that may be absent, by returning "" for a
            // missing key.
            if (Dic.ContainsKey(key))
            {
                return Dic[key];
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 获取CID列表
        /// </summary>
        /// <param name="HtmlCode"></param>
        /// <param name="VideoInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<BilibiliPInfo> GetCidList( string HtmlCode,BilibiliVideo VideoInfo)
        {
            // Tries three strategies in order and returns as soon as one matches. The first two
            // use link indexes from the page; the third resolves each cid through
            // GetCidForHtmlCodeOrUrl. P counts matches from 1 in page order.
            List<BilibiliPInfo> CidList = new List<BilibiliPInfo>();
                // For links that carry a title attribute, the index number becomes Cid and the
                // title becomes PName. For example, if the first match links index_3.html with
                // title "Intro", it gets Cid 3, P 1 and PName "Intro".
                MatchCollection temp = Regex.Matches(HtmlCode, @"<a href=""//www.bilibili.com/video/av\d+/index_(?<2>\d+).html"" title=""(?<1>.+?)"">");
                if (temp.Count > 0)
                {
                    int n = 1;
                    foreach (Match item in temp)
                    {
                        CidList.Add(new BilibiliPInfo() { Av = VideoInfo.Av, Cid = Convert.ToInt32(item.Groups[2].Value), PName = HttpUtility.HtmlDecode(item.Groups[1].Value), Name = VideoInfo.Title, P = n++ });
                    }
                    return CidList;
                }
                else
                {
                    // For links without a title, the link text is passed through ToGB2312 and
                    // prefixed with the part number; for example, the second match with text "End"
                    // gets PName "P2 End".
                    temp = Regex.Matches(HtmlCode, @"<a href=""//www.bilibili.com/video/av\d+/index_(?<3>\d+).html"">(?<2>.*?)</a>");
                    if (temp.Count > 0)
                    {
                        int n = 1;
                        foreach (Match item in temp)
                        {
                            CidList.Add(new BilibiliPInfo() { Av = VideoInfo.Av,Cid=Convert.ToInt32(item.Groups[3].Value), PName = HttpUtility.HtmlDecode( string.Format("P{0} {1}",n,NewC.ToGB2312(item.Groups[2].Value))), Name = VideoInfo.Title, P = n++ });
                        }
                        return CidList;
                    }
                    else
                    {
                        // No "choose_p" part selector means the page is treated as a single part,
                        // whose cid is looked up in the HTML already in hand with no new request.
                        temp = Regex.Matches(HtmlCode, @"choose_p\d+"">分P（(\d+)）</a>");
                        if (temp.Count == 0)
                        {
                            string PartName = "";
                            int TempCid = GetCidForHtmlCodeOrUrl(HtmlCode, VideoInfo.Av, out PartName);
                            CidList.Add(new BilibiliPInfo() { Av = VideoInfo.Av, Cid = TempCid, PName = PartName, Name = VideoInfo.Title, P = 1 });
                        }
                        else
                        {
                            int n = 1;
                            foreach (Match item in temp)
                            {
                                string PartName = "";
                                // For each selector, a page URL is built with the captured number
                                // as the p parameter. GetCidForHtmlCodeOrUrl then fetches that
                                // page, so each part costs at least one HTTP request.
                                int TempCid = GetCidForHtmlCodeOrUrl(String.Format("{0}://www.bilibili.com/video/av{1}/?p={2}", Common.PubliConfig.HttpProt, VideoInfo.Av, item.Groups[1].Value),VideoInfo.Av, out PartName);
                                CidList.Add(new BilibiliPInfo() { Av = VideoInfo.Av, Cid = TempCid, PName = PartName == "" ? NewC.ToGB2312(item.Groups[2].Value) : PartName, Name = VideoInfo.Title, P = n++ });
                            }
                        }
                        return CidList;
                    }
                }
        }
        /// <summary>
        /// 获取CID
        /// </summary>
        /// <param name="HtmlCodeOrUrl"></param>
        /// <param name="Av"></param>
        /// <param name="Title"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetCidForHtmlCodeOrUrl(string HtmlCodeOrUrl, int Av, out string Title)
        {
            // Returns 0 when every source fails, because all exceptions are caught. Title stays ""
            // unless the last-resort API route gets as far as reading the view title.
            Title = "";
            int TempCID = 0;
            try
            {
                try
                {
                    // When the og:score meta value parses to a positive number, it is returned at
                    // once with no network call; a URL string fails this step and continues.
                    TempCID =Convert.ToInt32(NewC.GetString(HtmlCodeOrUrl, "<meta property=\"og:score\" >", "",false,0));
                }
                catch { }
                if (TempCID > 0) return TempCID;
                // URL input is fetched with the configured cookie, so from here on the variable
                // always holds page text.
                if (HtmlCodeOrUrl.StartsWith("http")) 
                {
                    HtmlCodeOrUrl = NewC.GET_HTTP(HtmlCodeOrUrl, Common.PubliConfig.BilibiliCookie,false);
                }
                // The lowercased text is searched with three markers in turn. TryParse leaves 0
                // when a parse fails, which is what lets each later fallback run.
                int.TryParse(NewC.GetString(HtmlCodeOrUrl.ToLower(),"entity_id=","&amp",false,0) , out TempCID);
                if (TempCID == 0) int.TryParse(NewC.GetString(HtmlCodeOrUrl.ToLower(),"class=\"bilibili-player\" cid=\"", "\"", false,0), out TempCID);
                if (TempCID == 0) int.TryParse(NewC.GetString(HtmlCodeOrUrl.ToLower(),"cid=", "&",false,0), out TempCID);
                if (TempCID == 0)
                {
                    // Last resort: the Location value from the view API response is used as an id
                    // twice. First it is sent to the article viewinfo API, whose data.view.title
                    // becomes Title; then it is POSTed as cid to the view API, whose data.cid is
                    // returned. Any missing key or failed cast ends in the catch, which returns
                    // the cid found so far.
                    string Urls = NewC.Get302Url(String.Format("{0}://api.bilibili.com/x/web-interface/view?aid={1}", Common.PubliConfig.HttpProt, Av));
                    if (Urls != "")
                    {
                       string TempUrls = NewC.GetString(Urls, "<Location>","", false, 0 );
                       HtmlCodeOrUrl = NewC.GET_HTTP(String.Format("{0}://api.bilibili.com/x/article/viewinfo?id={1}", Common.PubliConfig.HttpProt, TempUrls),"",false);
                       Dictionary<string, object> Parse = Common.JsonToDictionary.JSONToObject<Dictionary<string, object>>(HtmlCodeOrUrl);
                       Title = ((Dictionary<string, object>)((Dictionary<string, object>)Parse["data"])["view"])["title"].ToString();
                       Title = HttpUtility.HtmlDecode(Title);
                       HtmlCodeOrUrl = NewC.POST_HTTP(string.Format("{0}://api.bilibili.com/x/web-interface/view", Common.PubliConfig.HttpProt), string.Format("cid={0}&bvid=0&aid=0", TempUrls), "", false);
                       Parse = Common.JsonToDictionary.JSONToObject<Dictionary<string, object>>(HtmlCodeOrUrl);
                       TempCID = Convert.ToInt32(((Dictionary<string, object>)Parse["data"])["cid"]);
                    }
                }
            }
            catch { }


            return TempCID;
        }
        /// <summary>
        /// 获取UP主信息
        /// </summary>
        /// <param name="VideoInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetUpImage(ref BilibiliVideo VideoInfo)
        {
            try
            {
                // Posts the form body mid=UPID as UTF-8, with the configured Accept-Language and a
                // space.bilibili.com Referer, and takes card.face from the reply as the avatar
                // URL. Any failure is swallowed and leaves UpImage unchanged.
                var Client = new WebClient();
                Client.Encoding = Encoding.UTF8;
                Client.Headers.Set("Accept-Language", PubliConfig.Accept_Language);
                Client.Headers.Set("Referer", "http://space.bilibili.com/");
                Client.Headers.Set("Content-Type", "application/x-www-form-urlencoded; charset=UTF-8");
                string TempJSon= Client.UploadString(string.Format("{0}://api.bilibili.com/x/web-interface/card", PubliConfig.HttpProt),"POST",string.Format("mid={0}", VideoInfo.UPID));
                Dictionary<string, object> Parse = Common.JsonToDictionary.JSONToObject<Dictionary<string, object>>(TempJSon);
                VideoInfo.UpImage = ((Dictionary<string, object>)Parse["card"])["face"].ToString();
            }
            catch { }
        }
        /// <summary>
        /// 动画、番剧而已信息还不全，需要自行查询下
        /// </summary>
        /// <param name="Cid"></param>
        /// <param name="VideoInfo"></param>
        /// <param name="Temp"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int formatCID(int Cid, BilibiliVideo VideoInfo,Dictionary<string,object> Temp)
        {
            // The cid is changed only when Temp holds both season_id and ep_id; otherwise the
            // input cid is returned as is. When the episode lookup gives 0, the first part's cid
            // is used, then the original. For example, a lookup of 0 with an empty DownLoadData
            // returns the input cid.
            int TempCid = Cid;
            if (Temp.ContainsKey("season_id") && Temp.ContainsKey("ep_id"))
            {
                Cid = Bilibili.getAnimeCIDForAnimeIDAndEpisodeID(Convert.ToInt32(Temp["season_id"]), Convert.ToInt32(Temp["ep_id"]));
                if (Cid == 0 && VideoInfo.DownLoadData.Count > 0)
                {
                    Cid = VideoInfo.DownLoadData[0].Cid;
                }
                if (Cid == 0) Cid = TempCid;//找不到用原来的oid
            }
            return Cid;
        }
    }

}
