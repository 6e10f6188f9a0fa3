// Shared by the tests: one test at a time (the engine is static); each test gets a fresh data folder,
// a reset engine, its console output in Log, and on request the servers' stand-in on a free port.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    static readonly string[] Settings = { "UNITY_DATA", "UNITY_RESOURCES", "UNITY_SERVER", "CAMERA_FRAME", "MIC_INPUT", "PHONE_APPS", "PHONE_VOLUME" };
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly string Data;
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;
    WebApplication server;

    protected EngineTest()
    {
        foreach (string s in Settings) Environment.SetEnvironmentVariable(s, null);
        Data = Path.Combine(Root, "data");
        Environment.SetEnvironmentVariable("UNITY_DATA", Data);
        Console.SetOut(Log);
        Engine.Reset();
    }

    // Starts the servers' stand-in with its state in ServerState and points UNITY_SERVER at it; it checks
    // signatures with the key pair that the app is built with (VodConfig).
    protected string ServerState { get { return Path.Combine(Root, "server"); } }
    protected void StartServer()
    {
        server = ServerApp.Create(ServerState, "http://127.0.0.1:0", VodConfig.SecretId + "=" + VodConfig.SecretKey);
        server.Start();
        Environment.SetEnvironmentVariable("UNITY_SERVER", server.Urls.First());
    }
    protected void StopServer()
    {
        server?.StopAsync().Wait();
        server = null;
    }

    // The main scene as the host builds it, after its first frames (ARPaint_status.Start has run).
    protected ARPaint_status StartMainScene()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        Engine.Frames(2);
        return GameObject.FindWithTag("uiman").GetComponent<ARPaint_status>();
    }

    // Frames until cond holds, for up to maxFrames and 15 s of real time (web requests and scene loads take real time).
    protected void Until(Func<bool> cond, string what, int maxFrames = 100000)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(15);
        for (int i = 1; i <= maxFrames && !cond() && DateTime.UtcNow < end; i++)
        {
            Engine.Frame();
            if (i % 10 == 0) System.Threading.Thread.Sleep(1);
        }
        Assert.True(cond(), "never: " + what + "\n" + Log);
    }

    public void Dispose()
    {
        Engine.Reset();
        StopServer();
        Console.SetOut(console);
        foreach (string s in Settings) Environment.SetEnvironmentVariable(s, null);
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
