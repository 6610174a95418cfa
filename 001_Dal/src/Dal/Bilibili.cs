/*
 * Finds an episode's cid by fetching a season's episode list from the Bilibili web API, using the
 * configured protocol and cookie, and scanning that list for the episode id.
 */
using System;
using System.Collections.Generic;
using Common;

namespace Dal
{
    /// <summary>
    /// B站API查询
    /// </summary>
    public static class Bilibili
    {
        /// <summary>
        /// 根据番剧ID和剧集ID查询CID，找不到返回0
        /// </summary>
        public static int getAnimeCIDForAnimeIDAndEpisodeID(int AnimeID, int EpisodeID)
        {
            try
            {
                string TempJson = NewC.GET_HTTP(string.Format("{0}://api.bilibili.com/pgc/view/web/season?season_id={1}", PubliConfig.HttpProt, AnimeID), PubliConfig.BilibiliCookie, false);
                var Parse = JsonToDictionary.JSONToObject<Dictionary<string, object>>(TempJson);
                // Any failure ends in the empty catch and gives 0. That includes the error*:* text
                // GET_HTTP returns instead of JSON, a missing result or episodes key, or a cast
                // that does not fit.
                foreach (Dictionary<string, object> Episode in (List<object>)((Dictionary<string, object>)Parse["result"])["episodes"])
                {
                    if (Convert.ToInt32(Episode["id"]) == EpisodeID) return Convert.ToInt32(Episode["cid"]);
                }
            }
            catch { }
            return 0;
        }
    }
}
