/*
 * Runs Data's network lookups against the local BilibiliApi server. The static constructor starts
 * the server once on a free loopback port and makes it the default proxy, so the expected ids and
 * cids come from its data.json.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Dal;
using Mode;
using Xunit;

namespace Tests
{
    /// <summary>经由代理设置，调用 stubs/BilibiliApi 替身</summary>
    public class ApiStandInTests
    {
        static ApiStandInTests()
        {
            // Port 0 makes the OS pick a free port, and stopping the listener frees that port for
            // the server.
            var Free = new TcpListener(IPAddress.Loopback, 0);
            Free.Start();
            int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
            Free.Stop();
            BilibiliApi.Server.Start(Port);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
            // The server only speaks http, and HttpProt is the scheme the request URLs are built
            // with.
            Common.PubliConfig.HttpProt = "http"; // 替身只说 http
        }

        [Fact]
        public void GetUpImageGivesTheUploadersFace()
        {
            var Video = new BilibiliVideo { UPID = 1001 };
            // A known UPID is expected to get the face from the card reply, while an unknown one
            // leaves UpImage as it was.
            Data.GetUpImage(ref Video);
            Assert.Equal("http://i0.hdslb.com/bfs/face/1001.jpg", Video.UpImage);

            var Unknown = new BilibiliVideo { UPID = 9, UpImage = "old" };
            Data.GetUpImage(ref Unknown);
            Assert.Equal("old", Unknown.UpImage);

            var Page = Data.ParseData("<a href=\"//space.bilibili.com/1001\"><li class=\"up-name\">测试UP主<span class=\"role\">", 170001);
            Assert.Equal((1001, "http://i0.hdslb.com/bfs/face/1001.jpg"), (Page.UPID, Page.UpImage));
        }

        [Fact]
        public void FormatCIDFindsTheEpisodesCid()
        {
            var Video = new BilibiliVideo { DownLoadData = new List<BilibiliPInfo> { new BilibiliPInfo { Cid = 7 } } };
            // Expects 3002 for episode 251 of season 33 and the single part's Cid 7 for episode
            // 999. With no season or episode keys it expects the 5 passed in.
            Assert.Equal(3002, Data.formatCID(5, Video, new Dictionary<string, object> { { "season_id", 33 }, { "ep_id", 251 } }));
            Assert.Equal(7, Data.formatCID(5, Video, new Dictionary<string, object> { { "season_id", 33 }, { "ep_id", 999 } }));
            Assert.Equal(5, Data.formatCID(5, Video, new Dictionary<string, object>()));
        }

        [Fact]
        public void PageWithoutCidGetsItThroughTheApi()
        {
            // A page without a player cid is still expected to get its part's cid and title from
            // the server.
            var Part = Assert.Single(Data.ParseData("<html><title>av170001</title></html>", 170001).DownLoadData);
            Assert.Equal((279786, "第一话 & 开始"), (Part.Cid, Part.PName));

            var Parts = Data.ParseData("<a id=\"choose_p1\">分P（1）</a><a id=\"choose_p2\">分P（2）</a>", 170001).DownLoadData;
            Assert.Equal(new[] { 279786, 279787 }, Parts.Select(p => p.Cid));
        }
    }
}
