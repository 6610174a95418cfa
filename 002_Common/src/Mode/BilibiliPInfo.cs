/*
 * One part of a video: av number, cid, part number, video title and part title.
 */
namespace Mode
{
    /// <summary>
    /// B站视频的分P信息
    /// </summary>
    public class BilibiliPInfo
    {
        public int Av { get; set; }
        public int Cid { get; set; }
        public int P { get; set; }
        public string Name { get; set; }
        public string PName { get; set; }
    }
}
