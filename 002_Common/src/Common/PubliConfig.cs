/*
 * Process-wide settings that NewC.HTTP and Bilibili read on each call; the example and the tests
 * switch HttpProt to http before any request.
 */
namespace Common
{
    /// <summary>
    /// 公共配置
    /// </summary>
    public static class PubliConfig
    {
        /// <summary>B站登录Cookie，为空表示未登录</summary>
        public static string BilibiliCookie = "";
        /// <summary>B站地址使用的协议</summary>
        public static string HttpProt = "https";
        public static string Accept_Language = "zh-CN,zh;q=0.9";
        /// <summary>需要登录才能观看的视频页面中出现的文字</summary>
        public static string[] NeedLoginKeys = { "请先登录", "登录后才能观看", "该视频需要登录" };
    }
}
