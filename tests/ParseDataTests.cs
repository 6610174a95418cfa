/*
 * Checks Data.ParseData on saved page HTML and on API JSON, then NewC.GetString and the language
 * tables. The expected values show how each field is cut out, decoded and converted, and what
 * login pages, error text and JSON without a video give.
 */
using System;
using System.Linq;
using Common;
using Dal;
using Xunit;

namespace Tests
{
    public class ParseDataTests
    {
        /// <summary>
        /// The expected values below follow from where each field's markers sit, for example the
        /// quote and trailing space kept in Description and Key.
        /// </summary>
        const string Page = @"<html><span class=""viewtype-index""  >【测试】视频 &amp; 标题:<div class=""r-con"">x</span>
<meta itemprop=""description"" content=""视频简介"" data-contrycode=""86"">
<a class=""info-sign "">UP的签名</a> ""keywords"":""标签1,标签2"" data-contrycode
<li class=""up-name"">测试UP主<span class=""role"">UP主</span> <time>2018-01-02 03:04:05</time>
<a href=""//www.bilibili.com"" rel=""nofollow"" target=""_blank"" class=""a-crumbs"">主页</span>
<a href=""//www.bilibili.com/v/douga"" rel=""nofollow"" target=""_blank"" class=""a-crumbs"">动画</span>
<a href=""//www.bilibili.com/v/douga/mad"" rel=""nofollow"" target=""_blank"" class=""a-crumbs"">MAD·AMV</span>
<img alt=""封面"" src=""i0.hdslb.com/cover.jpg"">
<a href=""//www.bilibili.com/video/av170001/index_1.html"" title=""第一P"">
<a href=""//www.bilibili.com/video/av170001/index_2.html"" title=""第二P &amp; 完"">
</html>";

        /// <summary>
        /// Same conversion as NewC.ConvertDateTimeInt: the DateTime is Unspecified and read in the
        /// local time zone, so the expected seconds follow the machine running the test.
        /// </summary>
        static int Unix(int Y, int M, int D, int h, int m, int s) => (int)new DateTimeOffset(new DateTime(Y, M, D, h, m, s)).ToUnixTimeSeconds();

        [Fact]
        public void SavedPageGivesVideoAndParts()
        {
            var Video = Data.ParseData(Page, 170001);
            Assert.Equal("【测试】视频 & 标题", Video.Title);
            Assert.Equal("\"视频简介\" ", Video.Description);
            Assert.Equal(">UP的签名", Video.UpSign);
            Assert.Equal("\"标签1,标签2\" ", Video.Key);
            Assert.Equal("测试UP主", Video.Up);
            Assert.Equal(Unix(2018, 1, 2, 3, 4, 5), Video.BilibiliTime);
            Assert.Equal(("动画", "MAD·AMV"), (Video.Sort, Video.SubSort));
            Assert.Equal("http://i0.hdslb.com/cover.jpg", Video.Img);
            // On a saved page the parts come from the index_N links, and each Cid is expected to
            // equal its part number, here 1 and 2.
            Assert.Equal(new[] { "1 1 第一P", "2 2 第二P & 完" }, Video.DownLoadData.Select(p => p.P + " " + p.Cid + " " + p.PName));
            Assert.All(Video.DownLoadData, p => Assert.Equal((170001, Video.Title), (p.Av, p.Name)));

            // Swapping the title's closing marker for a keyword em tag must give the same title,
            // so either marker ends it.
            var Keyword = Data.ParseData(Page.Replace(":<div class=\"r-con\">", "<em class=\"keyword\">"), 170001);
            Assert.Equal("【测试】视频 & 标题", Keyword.Title);
        }

        [Fact]
        public void SavedPageNeedingLoginOrHoldingAnErrorStops()
        {
            // A page holding a login key is expected to give the fixed login message as Title and
            // no parts.
            var Video = Data.ParseData("<html>" + PubliConfig.NeedLoginKeys[0] + "</html>", 1);
            Assert.Equal("视频需要使用Cookie登录后才允许观看", Video.Title);
            Assert.Empty(Video.DownLoadData);

            // Text in NewC.HTTP's failure form makes ParseData throw, with that text as the
            // message.
            var Error = Assert.Throws<Exception>(() => Data.ParseData("error*:*timed out", 1));
            Assert.Equal("error*:*timed out", Error.Message);
        }

        [Fact]
        public void ApiAnswerGivesVideoAndPart()
        {
            const string Json = @"{""title"":""API &amp; 视频"",""desc"":""<p>简介</p>"",""author"":""UP"",""created_at"":""2018-01-02 03:04:05"",
""mid_photo"":""http://face.jpg"",""mid"":1001,""pic"":""http://pic.jpg"",""subtype"":""鬼畜调教"",""url"":""http://x/?cid=4242&aid=5""}";
            // With the third argument true the text is read as API JSON: tags in desc are
            // stripped, created_at becomes Unix seconds and the cid comes from the url's query.
            var Video = Data.ParseData(Json, 5, true);
            Assert.Equal(("API & 视频", "简介", "UP"), (Video.Title, Video.Description, Video.Up));
            Assert.Equal(Unix(2018, 1, 2, 3, 4, 5), Video.BilibiliTime);
            Assert.Equal((1001, "http://face.jpg", "http://pic.jpg"), (Video.UPID, Video.UpImage, Video.Img));
            // The subtype is expected to map to its parent section, here 鬼畜调教 to 动画, and an
            // unknown subtype gives 综合.
            Assert.Equal(("动画", "鬼畜调教"), (Video.Sort, Video.SubSort));
            var Part = Assert.Single(Video.DownLoadData);
            Assert.Equal((1, 4242, 5), (Part.P, Part.Cid, Part.Av));

            Assert.Equal("综合", Data.ParseData(Json.Replace("鬼畜调教", "没有的分区"), 5, true).Sort);
        }

        [Fact]
        public void ApiAnswerWithoutVideoGivesItsMessage()
        {
            // JSON without a video gives a message as Title: ok -503 gives the login message, an
            // error field gives its own text, and other JSON gives the invalid-JSON message. Text
            // that is not JSON throws.
            Assert.Equal("视频需要使用Cookie登录后才允许观看", Data.ParseData(@"{""ok"":-503}", 1, true).Title);
            Assert.Equal("视频不存在", Data.ParseData(@"{""error"":""视频不存在"",""code"":-404}", 1, true).Title);
            Assert.Equal("返回的JSON无效", Data.ParseData(@"{""ok"":0}", 1, true).Title);
            Assert.ThrowsAny<Exception>(() => Data.ParseData("<html>", 1, true));
        }

        [Fact]
        public void GetStringFindsTextBetweenMarkers()
        {
            // Traces NewC.GetString: a later Index skips the first pair, an empty Start begins at
            // Index and an empty End runs to the end. A missing End, a missing Start or a Start
            // with different case gives "".
            Assert.Equal("b", NewC.GetString("a[b]c", "[", "]", false, 0));
            Assert.Equal("[b]", NewC.GetString("a[b]c", "[", "]", true, 0));
            Assert.Equal("y", NewC.GetString("[x][y]", "[", "]", false, 1));
            Assert.Equal("bc", NewC.GetString("abc]d", "", "]", false, 1));
            Assert.Equal("bcd", NewC.GetString("a[bcd", "[", "", false, 0));
            Assert.Equal("", NewC.GetString("a[bcd", "[", "]", false, 0));
            Assert.Equal("", NewC.GetString("abc]", "[", "]", false, 0));
            Assert.Equal("", NewC.GetString("A[B]", "a[", "]", false, 0));
        }

        [Fact]
        public void LanguageTablesAnswer()
        {
            // Each language table is expected to answer by key, and the zh_tw table is keyed with
            // the text itself.
            Assert.Equal("File", Common.lang.En_us.Default["menu_file"]);
            Assert.Equal("保存成功", Common.lang.Zh_cn.Default["save_success"]);
            Assert.Equal("參數錯誤", Common.lang.Zh_tw.Default["參數錯誤"]);
            Assert.True(Common.lang.Ja_jp.Default.ContainsKey("Sort"));
        }
    }
}
