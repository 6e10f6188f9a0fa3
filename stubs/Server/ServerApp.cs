/*
 * Stand-in for the servers the app talks to: its own web service (getInfo, titles, DIY pictures,
 * device setting, upgrade, ping, posts), the licence server that checks serials, the video
 * service API and the cloud storage it uploads to. One ASP.NET Core program on 127.0.0.1 answers
 * every host by path; addresses it hands out keep the Host the request named. State lives in the
 * folder it is started with (seeded on first start, see Seed).
 *
 * The app service (POST forms; any host):
 *   /Ar/App/getInfo        -> {"ad_version","ad_img","qrcode_version","qrcode"} from service.json
 *   /Ar/App/getVideoTitle  -> JSON array of the 31 titles in service.json
 *   /Ar/App/getDiyList     -> JSON array of the roles that have pictures in static/diy/<role>/
 *   /Ar/App/getDiyPic      role_type -> JSON array of the addresses of that role's pictures
 *   /Ar/App/getDevice      deviceModel -> {"return_code"} from service.json "devices" ("*" = any)
 *   /Ar/App/getUpgrade     version -> the upgrade address when service.json names another version
 *   /Ar/App/ping           -> ok
 *   /Ar/App/postPic, /Ar/App/postVideo, /Ar/App/postVideoInfo: stored in posts.jsonl;
 *                          postVideo answers {"url": share address of the posted file_name}
 *   /Ar/App/checkCode      the licence check: always {"return_code":"301","msg":...}
 *   GET /static/<path>     files of static/; GET /Ar/Video/index?file_id=|file_name= the shared video
 * The video service API (Vod.cs) and cloud storage (Cos.cs) are in their own files.
 *
 * State folder: service.json (versions, image names, titles, devices, upgrade), static/ (ad.png,
 * qrcode.png, diy/<role>/*.png), keys.json (SecretId -> SecretKey), vod.json (storage app id,
 * bucket, region, classes), vod-db.json (upload sessions and video files), cos/ (stored files),
 * cos-parts/ (sliced uploads in progress), posts.jsonl (what posts sent).
 * Start: Server --state DIR --urls http://127.0.0.1:PORT [--key SECRETID=SECRETKEY]...
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;

public static class ServerApp
{
    static readonly JsonSerializerOptions Opts = new JsonSerializerOptions
        { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = false };

    // keys: "SecretId=SecretKey" pairs added to keys.json, which the signature checks read.
    public static WebApplication Create(string stateDir, string url, params string[] keys)
    {
        if (new Uri(url).Host != "127.0.0.1") throw new ArgumentException("binds to 127.0.0.1 only: " + url);
        stateDir = Path.GetFullPath(stateDir);
        Seed(stateDir);
        // The empty builder reads no settings files and watches none: only Kestrel and routing.
        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = stateDir });
        builder.WebHost.UseKestrelCore().UseUrls(url);
        builder.Services.AddRoutingCore();
        var app = builder.Build();
        var st = new State(stateDir);
        foreach (var k in keys) st.AddKey(k);
        MapService(app, st);
        Vod.Map(app, st);
        Cos.Map(app, st);
        return app;
    }

    public static void Main(string[] args)
    {
        string state = "data/server", url = "http://127.0.0.1:5080";
        var keys = new List<string>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--state") state = args[i + 1];
            else if (args[i] == "--urls") url = args[i + 1];
            else if (args[i] == "--key") keys.Add(args[i + 1]);
            else throw new ArgumentException("usage: --state DIR --urls URL [--key SECRETID=SECRETKEY]...");
        }
        var app = Create(state, url, keys.ToArray());
        app.Use(async (ctx, next) =>
        {
            await next();
            Console.WriteLine(ctx.Request.Method + " " + ctx.Request.Host + ctx.Request.Path + " -> " + ctx.Response.StatusCode);
        });
        app.Start();
        Console.WriteLine("server stand-in on " + string.Join(", ", app.Urls) + ", state in " + Path.GetFullPath(state));
        app.WaitForShutdown();
    }

    static void MapService(WebApplication app, State st)
    {
        app.MapPost("/Ar/App/getInfo", ctx =>
        {
            var s = st.Service();
            return Reply(ctx, new Dictionary<string, string> {
                ["ad_version"] = (string)s["ad_version"], ["ad_img"] = Address(ctx, (string)s["ad_img"]),
                ["qrcode_version"] = (string)s["qrcode_version"], ["qrcode"] = Address(ctx, (string)s["qrcode"]) });
        });
        app.MapPost("/Ar/App/getVideoTitle", ctx => Reply(ctx, st.Service()["titles"]));
        app.MapPost("/Ar/App/getDiyList", ctx => Reply(ctx, DiyRoles(st)));
        app.MapPost("/Ar/App/getDiyPic", async ctx =>
        {
            var f = await Form(ctx);
            string dir = Path.Combine(st.Dir, "static", "diy", int.TryParse(f["role_type"], out int role) ? role.ToString() : "none");
            var pics = Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => Address(ctx, "diy/" + Path.GetFileName(dir) + "/" + Path.GetFileName(p))).ToArray() : new string[0];
            await Reply(ctx, pics);
        });
        app.MapPost("/Ar/App/getDevice", async ctx =>
        {
            var f = await Form(ctx);
            var devices = st.Service()["devices"].AsObject();
            var code = devices[f["deviceModel"].ToString()] ?? devices["*"];
            await Reply(ctx, new { return_code = code == null ? "404" : (string)code });
        });
        app.MapPost("/Ar/App/getUpgrade", async ctx =>
        {
            var f = await Form(ctx);
            var s = st.Service();
            string addr = (string)s["upgrade_url"];
            bool newer = !string.IsNullOrEmpty(addr) && (string)s["upgrade_version"] != f["version"].ToString();
            await ctx.Response.WriteAsync(newer ? addr : string.Empty);
        });
        app.MapPost("/Ar/App/ping", async ctx => { await Form(ctx); await ctx.Response.WriteAsync("ok"); });
        app.MapPost("/Ar/App/checkCode", async ctx =>
        {
            var f = await Form(ctx);
            st.Log("licence", ctx, f);
            await Reply(ctx, new { return_code = "301", msg = "序列号无效：" + f["checkCode"] });
        });
        app.MapPost("/Ar/App/postPic", async ctx =>
        {
            var f = await Form(ctx);
            st.Log("postPic", ctx, f);
            await Reply(ctx, new { return_code = "200", url = ShareAddress(ctx, "Pic", f["file_name"]) });
        });
        app.MapPost("/Ar/App/postVideo", async ctx =>
        {
            var f = await Form(ctx);
            st.Log("postVideo", ctx, f);
            await Reply(ctx, new { return_code = "200", url = ShareAddress(ctx, "Video", f["file_name"]) });
        });
        app.MapPost("/Ar/App/postVideoInfo", async ctx =>
        {
            var f = await Form(ctx);
            st.Log("postVideoInfo", ctx, f);
            await Reply(ctx, new { return_code = "200" });
        });
        app.MapGet("/static/{**path}", (HttpContext ctx, string path) => Serve(ctx, Path.Combine(st.Dir, "static"), path));
        app.MapGet("/Ar/Video/index", ctx =>
        {
            var v = Vod.FindFile(st, ctx.Request.Query["file_id"], ctx.Request.Query["file_name"]);
            if (v == null) { ctx.Response.StatusCode = 404; return ctx.Response.WriteAsync("no such video"); }
            ctx.Response.Redirect(Vod.VideoAddress(ctx, v));
            return Task.CompletedTask;
        });
    }

    static int[] DiyRoles(State st)
    {
        string dir = Path.Combine(st.Dir, "static", "diy");
        return Directory.GetDirectories(dir).Where(d => Directory.EnumerateFiles(d).Any())
            .Select(d => int.TryParse(Path.GetFileName(d), out int r) ? r : -1).Where(r => r >= 0).OrderBy(r => r).ToArray();
    }

    static string ShareAddress(HttpContext ctx, string kind, string fileName) =>
        "http://" + ctx.Request.Host + "/Ar/" + kind + "/index?file_name=" + Uri.EscapeDataString(fileName ?? string.Empty);

    // The address of a file of static/ on the host this request named (a full address stays as it is).
    public static string Address(HttpContext ctx, string name) =>
        name == null || name.Contains("://") ? name : "http://" + ctx.Request.Host + "/static/" + name;

    public static async Task<IFormCollection> Form(HttpContext ctx) =>
        ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;

    public static Task Reply(HttpContext ctx, object o, int status = 200)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        return ctx.Response.WriteAsync(o is JsonNode n ? n.ToJsonString(Opts) : JsonSerializer.Serialize(o, Opts));
    }

    // Sends a file below root, or 404; a path that leaves root is not found either.
    public static Task Serve(HttpContext ctx, string root, string path)
    {
        string full = Path.GetFullPath(Path.Combine(root, path ?? string.Empty));
        if (!full.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(full))
        {
            ctx.Response.StatusCode = 404;
            return ctx.Response.WriteAsync("not found");
        }
        ctx.Response.ContentType = Path.GetExtension(full).ToLowerInvariant() switch
        {
            ".png" => "image/png", ".jpg" or ".jpeg" => "image/jpeg", ".mp4" => "video/mp4", _ => "application/octet-stream"
        };
        return ctx.Response.SendFileAsync(full);
    }

    // Writes what a fresh state folder needs, leaving whatever is already there.
    static void Seed(string dir)
    {
        Directory.CreateDirectory(Path.Combine(dir, "static"));
        Directory.CreateDirectory(Path.Combine(dir, "cos"));
        string service = Path.Combine(dir, "service.json");
        if (!File.Exists(service))
        {
            string stamp = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            var titles = new JsonArray();
            for (int i = 0; i < 31; i++) titles.Add("AR video " + i);
            var s = new JsonObject
            {
                ["ad_version"] = stamp, ["ad_img"] = "ad.png", ["qrcode_version"] = stamp, ["qrcode"] = "qrcode.png",
                ["titles"] = titles, ["devices"] = new JsonObject { ["*"] = "200" },
                ["upgrade_version"] = "", ["upgrade_url"] = ""
            };
            File.WriteAllText(service, s.ToJsonString(new JsonSerializerOptions(Opts) { WriteIndented = true }));
            BlankPng(Path.Combine(dir, "static", "ad.png"), 1280, 720, 200);
            BlankPng(Path.Combine(dir, "static", "qrcode.png"), 240, 240, 255);
            for (int role = 1; role <= 30; role++)
                BlankPng(Path.Combine(dir, "static", "diy", role.ToString(), "1.png"), 128, 128, 230);
        }
        Vod.Seed(dir);
    }

    static void BlankPng(string path, int w, int h, byte grey)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var px = new byte[w * h * 3];
        Array.Fill(px, grey);
        using var fs = File.Create(path);
        new StbImageWriteSharp.ImageWriter().WritePng(px, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, fs);
    }
}

// The state folder: settings files read at each request, logs appended, one lock for writers.
public class State
{
    public readonly string Dir;
    public readonly object Gate = new object();
    public State(string dir) { Dir = dir; }

    public JsonNode Service() => JsonNode.Parse(File.ReadAllText(Path.Combine(Dir, "service.json")));

    public JsonNode Read(string name, string empty)
    {
        string p = Path.Combine(Dir, name);
        return JsonNode.Parse(File.Exists(p) ? File.ReadAllText(p) : empty);
    }

    public void Write(string name, JsonNode n) => File.WriteAllText(Path.Combine(Dir, name), n.ToJsonString());

    // keys.json maps each SecretId to its SecretKey; "ID=KEY" adds or replaces one.
    public void AddKey(string idEqKey)
    {
        int eq = idEqKey.IndexOf('=');
        lock (Gate)
        {
            var keys = Read("keys.json", "{}");
            keys[idEqKey.Substring(0, eq)] = idEqKey.Substring(eq + 1);
            Write("keys.json", keys);
        }
    }

    public string Key(string secretId) => secretId == null ? null : (string)Read("keys.json", "{}")[secretId];

    public void Log(string what, HttpContext ctx, IFormCollection f)
    {
        var o = new JsonObject { ["time"] = DateTime.UtcNow.ToString("o"), ["what"] = what, ["host"] = ctx.Request.Host.ToString() };
        foreach (var kv in f) o[kv.Key] = kv.Value.ToString();
        lock (Gate) File.AppendAllText(Path.Combine(Dir, "posts.jsonl"), o.ToJsonString() + "\n");
    }
}
