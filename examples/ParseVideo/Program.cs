// 用法: ParseVideo <保存的页面文件> <av号> [--api] [--http]（--http: B站地址用 http，如经由 stubs/BilibiliApi 替身）
using System;
using System.IO;
using System.Linq;
using Dal;

// --api makes ParseData read the file as API JSON instead of as a saved page.
bool ApiData = args.Contains("--api");
if (args.Contains("--http")) Common.PubliConfig.HttpProt = "http";
// Flags may stand anywhere. The first remaining argument is the file and the second the av number,
// and fewer than two throw.
string[] Values = args.Where(a => !a.StartsWith("--")).ToArray();
var Video = Data.ParseData(File.ReadAllText(Values[0]), int.Parse(Values[1]), ApiData);

Console.WriteLine("Title: " + Video.Title);
Console.WriteLine("Up: " + Video.Up + " (UPID " + Video.UPID + ")");
Console.WriteLine("UpSign: " + Video.UpSign);
Console.WriteLine("Description: " + Video.Description);
Console.WriteLine("Key: " + Video.Key);
Console.WriteLine("Sort: " + Video.Sort + " / " + Video.SubSort);
Console.WriteLine("BilibiliTime: " + Video.BilibiliTime);
Console.WriteLine("Img: " + Video.Img);
Console.WriteLine("UpImage: " + Video.UpImage);
// A page that needs login gives an empty part list, so nothing prints here.
foreach (var Part in Video.DownLoadData)
{
    Console.WriteLine("P" + Part.P + ": Cid " + Part.Cid + " " + Part.PName);
}
