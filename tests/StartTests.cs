// Job 1, the start: opening screen -> loading screen (advert and QR images fetched and cached by version) -> main scene.
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : EngineTest
{
    string AdFile { get { return Path.Combine(Data, "adad"); } }
    string QrFile { get { return Path.Combine(Data, "logo2"); } }

    static void Open(int scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    [Fact]
    public void OpeningScreenStartLeadsThroughLoadingToMainScene()
    {
        Open(0);
        Object.FindObjectOfType<AboutScreen>().OnStartAR();
        Engine.Frame();
        Assert.Equal(Scenes.Loading, SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<LoadingScreen>());
        Until(() => SceneManager.GetActiveScene().buildIndex == 2, "the main scene");
        Assert.Null(Object.FindObjectOfType<LoadingScreen>());
    }

    [Fact]
    public void BackOnOpeningScreenQuits()
    {
        Open(0);
        Input.PressKey(KeyCode.Escape);
        Engine.Frames(2);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void AsyncSceneLoaderLoadsNextSceneAfterItsDelay()
    {
        Open(0);
        new GameObject("loader").AddComponent<AsyncSceneLoader>().loadingDelay = 1f;
        Engine.Frames(29);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Frames(3);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LoadingScreenDownloadsShowsAndCachesAdvertAndQr()
    {
        StartServer();
        JsonNode service = JsonNode.Parse(File.ReadAllText(Path.Combine(ServerState, "service.json")));
        Open(1);
        LoadingScreen screen = Object.FindObjectOfType<LoadingScreen>();
        Until(() => PlayerPrefs.GetString("QRVERSION", "") != "", "the QR version saved");
        Assert.Equal((string)service["ad_version"], PlayerPrefs.GetString("ADVERSION"));
        Assert.Equal((string)service["qrcode_version"], PlayerPrefs.GetString("QRVERSION"));
        Texture2D shown = (Texture2D)screen.ad_mat.mainTexture;
        Assert.Equal(1280, shown.width);
        Assert.Equal(200 / 255f, shown.GetPixel(10, 10).r, 2);
        Assert.Same(screen.ad_mat, screen.bak_plane.GetComponent<Image>().material);
        Assert.True(File.Exists(AdFile) && File.Exists(QrFile));
    }

    [Fact]
    public void UnchangedVersionShowsAdvertFromCache()
    {
        StartServer();
        JsonNode service = JsonNode.Parse(File.ReadAllText(Path.Combine(ServerState, "service.json")));
        PlayerPrefs.SetString("ADVERSION", (string)service["ad_version"]);
        PlayerPrefs.SetString("QRVERSION", (string)service["qrcode_version"]);
        Texture2D cached = new Texture2D(4, 2);
        for (int x = 0; x < 4; x++) for (int y = 0; y < 2; y++) cached.SetPixel(x, y, Color.red);
        File.WriteAllBytes(AdFile, cached.EncodeToJPG());
        Open(1);
        LoadingScreen screen = Object.FindObjectOfType<LoadingScreen>();
        Until(() => screen.ad_mat.mainTexture.width == 4, "the cached advert shown");
        Assert.True(((Texture2D)screen.ad_mat.mainTexture).GetPixel(1, 1).r > 0.9f);
        Engine.Frames(5);
        Assert.False(File.Exists(QrFile));
    }

    [Fact]
    public void ImagesMissingOnTheServerAreNotCached()
    {
        StartServer();
        File.Delete(Path.Combine(ServerState, "static", "ad.png"));
        File.Delete(Path.Combine(ServerState, "static", "qrcode.png"));
        Open(1);
        Until(() => SceneManager.GetActiveScene().buildIndex == 2, "the main scene");
        Assert.Equal("", PlayerPrefs.GetString("ADVERSION", "") + PlayerPrefs.GetString("QRVERSION", ""));
        Assert.False(File.Exists(AdFile) || File.Exists(QrFile));
        // the main scene asks for the QR image again
        Until(() => File.Exists(QrFile) || Log.ToString().Split("404 Not Found").Length > 3, "the main scene's QR request");
        Assert.Equal("", PlayerPrefs.GetString("QRVERSION", ""));
        Assert.False(File.Exists(QrFile));
    }

    [Fact]
    public void NetworkFailureKeepsOldVersions()
    {
        System.Environment.SetEnvironmentVariable("UNITY_SERVER", "http://127.0.0.1:1");
        PlayerPrefs.SetString("ADVERSION", "20170101010101");
        Open(1);
        Until(() => SceneManager.GetActiveScene().buildIndex == 2, "the main scene");
        Assert.Equal("20170101010101", PlayerPrefs.GetString("ADVERSION"));
        Assert.Equal("", PlayerPrefs.GetString("QRVERSION", ""));
        Assert.False(File.Exists(AdFile) || File.Exists(QrFile));
    }
}
