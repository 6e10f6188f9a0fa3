// The video upload (VodCosUpload) and the video gallery (VodGalleryController) through the servers'
// stand-in: the video service API and cloud storage, simple and sliced uploads, a refused key.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class UploadTests : EngineTest
{
    public UploadTests()
    {
        StartServer();
    }

    static HttpResponseMessage Get(string url) { return WebRoute.Send(new HttpRequestMessage(HttpMethod.Get, url)); }
    static byte[] Fetch(string url) { return Get(url).Content.ReadAsByteArrayAsync().Result; }

    string Write(string name, int size)
    {
        byte[] b = new byte[size];
        new System.Random(size).NextBytes(b);
        Directory.CreateDirectory(Data);
        string path = Path.Combine(Data, name);
        File.WriteAllBytes(path, b);
        return path;
    }

    VodCosUpload Upload(string video, string cover)
    {
        VodCosUpload up = new GameObject("uiman").AddComponent<VodCosUpload>();
        Engine.Frame();
        up.UploadVodFile(video, cover, 1, true);
        Until(() => up.GetUploadingProgress() == 100, "upload ends", 20000);
        return up;
    }

    // the gallery's class as the video service holds it: (name, transcoded) from the oldest file on
    void SeedClass(params (string name, bool transcoded)[] files)
    {
        var list = files.Select((f, i) => new { fileId = (i + 1).ToString(), fileName = f.name, classId = "352651", size = 100,
            createTime = 1500000000 + i, appId = "10001", bucket = "vod", video = "/" + i + "/" + f.name + ".mp4", cover = (string)null, transcode = f.transcoded });
        File.WriteAllText(Path.Combine(ServerState, "vod-db.json"), JsonSerializer.Serialize(new { next = files.Length + 1, sessions = new { }, files = list }));
    }

    VodGalleryController Gallery()
    {
        PlayerPrefs.SetString("REG_ID_SAVE", "20180101");
        MainScene.Build();
        Engine.Frame();
        return GameObject.FindWithTag("uiman").GetComponent<ARPaint_status>().vod_get.GetComponent<VodGalleryController>();
    }

    [Fact]
    public void SmallVideoWithCoverIsUploadedWholeCommittedAndShared()
    {
        string video = Write("rec.mp4", 200000), cover = Write("cover.jpg", 30000);
        VodCosUpload up = Upload(video, cover);
        Assert.Contains("CosUploadFile: https://gz.file.myqcloud.com/", Log.ToString());

        Assert.Equal(File.ReadAllBytes(video), Fetch(up.GetVodVideoUrl()));
        Assert.Equal(File.ReadAllBytes(cover), Fetch(up.GetVodCoverUrl()));
        string share = up.GetVodShareUrl();
        Assert.StartsWith("http://rd.arshare.example/Ar/Video/index?file_id=", share);
        Assert.Equal(new Uri(up.GetVodVideoUrl()).PathAndQuery, Get(share).Headers.Location.PathAndQuery);
        string posts = Path.Combine(ServerState, "posts.jsonl"), id = share.Substring(share.IndexOf('=') + 1);
        Until(() => File.Exists(posts) && File.ReadAllText(posts).Contains("\"file_id\":\"" + id + "\""), "video info posted");
    }

    [Fact]
    public void VideoOverThreeMegabytesIsUploadedInSlices()
    {
        string video = Write("long.mp4", 3600000);
        VodCosUpload up = Upload(video, null);

        Assert.NotNull(up.GetVodShareUrl());
        Assert.Null(up.GetVodCoverUrl());
        Assert.Equal(File.ReadAllBytes(video), Fetch(up.GetVodVideoUrl()));
        Assert.Contains("CosSliceFinishUpload: {\"code\":0", Log.ToString());
    }

    [Fact]
    public void SlicedUploadAfterOneCutOffSendsTheNewVideosSlices()
    {
        VodCosUpload up = new GameObject("uiman").AddComponent<VodCosUpload>();
        Engine.Frame();
        up.UploadVodFile(Write("long.mp4", 3600000), null, 1, true);
        Until(() => Log.ToString().Contains("CosSliceInitUpload: {"), "slices begun");
        string server = Environment.GetEnvironmentVariable("UNITY_SERVER");
        Environment.SetEnvironmentVariable("UNITY_SERVER", null);   // the network drops during the upload
        Until(() => up.GetUploadingProgress() == 100, "upload ends", 20000);
        Assert.Null(up.GetVodShareUrl());

        Environment.SetEnvironmentVariable("UNITY_SERVER", server);
        string video = Write("other.mp4", 3200000);
        up.UploadVodFile(video, null, 1, true);
        Until(() => up.GetUploadingProgress() == 100, "upload ends", 20000);
        Assert.NotNull(up.GetVodShareUrl());
        Assert.Equal(File.ReadAllBytes(video), Fetch(up.GetVodVideoUrl()));
    }

    [Fact]
    public void RegisteredAppsGalleryGetsThePlayAddressOfEachVideoOfItsClass()
    {
        PlayerPrefs.SetString("REG_ID_SAVE", "20180101");
        MainScene.Build();
        ARPaint_status st = GameObject.FindWithTag("uiman").GetComponent<ARPaint_status>();
        VodGalleryController gallery = st.vod_get.GetComponent<VodGalleryController>();
        Engine.Frame();
        Assert.True(st.vod_get.activeSelf);

        // uploaded as public: into the class that the gallery lists
        string video = Write("rec.mp4", 5000);
        VodCosUpload up = st.GetComponent<VodCosUpload>();
        up.UploadVodFile(video, null, 1, true);
        Until(() => gallery.GetVodUrlByName(up.GetUpladFileName() ?? "") != null, "the gallery lists the upload", 20000);
        Assert.Equal(File.ReadAllBytes(video), Fetch(gallery.GetVodUrlByName(up.GetUpladFileName())));
    }

    [Fact]
    public void GalleryWithNamesAlikeOrUntranscodedFilesIsFetchedOnce()
    {
        SeedClass(("banma", true), ("banma", true), ("Lion", true), ("lion", true), ("tiger", false));
        VodGalleryController gallery = Gallery();
        Until(() => Log.ToString().Contains("CheckVodGalleryResult: Got all"), "the gallery fetched");
        Assert.EndsWith("/vod/1/banma.mp4", gallery.GetVodUrlByName("banma"));   // the newest of the two
        Assert.NotNull(gallery.GetVodUrlByName("LION"));
        Assert.Null(gallery.GetVodUrlByName("tiger"));
    }

    [Fact]
    public void GalleryStopsAskingForAPageThatStaysEmpty()
    {
        SeedClass(Enumerable.Range(0, 11).Select(i => ("v" + i, true)).ToArray());
        Gallery();
        Until(() => Log.ToString().Contains("name=Preload fileNum=11"), "the class counted");
        SeedClass(Enumerable.Range(1, 10).Select(i => ("v" + i, true)).ToArray());   // the oldest deleted: page 2 is empty
        for (DateTime end = DateTime.UtcNow.AddSeconds(3); DateTime.UtcNow < end; ) Engine.Frame();
        Environment.SetEnvironmentVariable("UNITY_SERVER", null);
        for (DateTime end = DateTime.UtcNow.AddSeconds(0.5); DateTime.UtcNow < end; ) Engine.Frame();
        Assert.DoesNotContain("\nCannot resolve destination host", Log.ToString());   // the gallery's request error
    }

    [Fact]
    public void WrongKeyIsRefusedAndNothingIsShared()
    {
        string key = VodConfig.SecretKey;
        VodConfig.SecretKey = "not-the-key";
        try
        {
            VodCosUpload up = Upload(Write("rec.mp4", 1000), null);
            Assert.Null(up.GetVodShareUrl());
            Assert.Contains("signature mismatch", Log.ToString());
            Assert.Empty(Directory.GetFiles(Path.Combine(ServerState, "cos"), "*", SearchOption.AllDirectories));
        }
        finally { VodConfig.SecretKey = key; }
    }
}
