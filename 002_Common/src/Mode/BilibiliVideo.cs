/*
 * Video fields that ParseData fills from a saved page or from API JSON, with the list of parts in
 * DownLoadData.
 */
using System.Collections.Generic;

namespace Mode
{
    /// <summary>
    /// B站视频信息
    /// </summary>
    public class BilibiliVideo
    {
        public int Av { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Up { get; set; }
        public int UPID { get; set; }
        public string UpSign { get; set; }
        public string UpImage { get; set; }
        public string Img { get; set; }
        public string Key { get; set; }
        public string Sort { get; set; }
        public string SubSort { get; set; }
        /// <summary>
        /// Upload time in Unix seconds, as the tests expect from the page's time text.
        /// </summary>
        public int BilibiliTime { get; set; }
        public int Addtime { get; set; }
        public int LastUpdateTime { get; set; }
        /// <summary>分P列表</summary>
        public List<BilibiliPInfo> DownLoadData { get; set; }
    }
}
