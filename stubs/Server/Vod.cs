/*
 * Stand-in for the video service API: GET /v2/index.php?Action=...&SecretId&Timestamp&Nonce&...
 * &Signature on any host. Each request's Signature must be the Base64 HMAC-SHA1
 * of "GET" + host + path + "?" + its other parameters sorted by name
 * (ordinal, values unescaped) joined with &, keyed by the SecretKey that keys.json gives for its
 * SecretId; otherwise the reply is code 4100.
 * ApplyUpload gives storage settings (vod.json) and storage paths for a session, CommitUpload turns
 * the session's files, once cloud storage holds them, into a video file of the session's class;
 * DescribeAllClass, DescribeVodInfo (pages of a class's files) and GetVideoInfo (its play
 * addresses) answer from those files (vod-db.json). No transcoding is done: a file applied with
 * isTranscode=1 lists its stored video both as the source (definition 0) and as definition 10.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class Vod
{
    public static void Seed(string dir)
    {
        string p = Path.Combine(dir, "vod.json");
        if (File.Exists(p)) return;
        var cfg = new JsonObject
        {
            ["storageAppId"] = "10001", ["storageBucket"] = "vod", ["storageRegion"] = "gz",
            ["classes"] = new JsonObject { ["352651"] = "Preload", ["352652"] = "Private" }
        };
        File.WriteAllText(p, cfg.ToJsonString());
    }

    public static void Map(WebApplication app, State st)
    {
        app.MapGet("/v2/index.php", ctx =>
        {
            var q = ctx.Request.Query;
            string why = CheckSign(ctx, st);
            if (why != null) return ServerApp.Reply(ctx, new { code = 4100, message = why });
            lock (st.Gate)
            {
                var db = st.Read("vod-db.json", "{\"next\":1,\"sessions\":{},\"files\":[]}");
                var cfg = st.Read("vod.json", "{}");
                JsonNode reply = (string)q["Action"] switch
                {
                    "ApplyUpload" => Apply(q, db, cfg),
                    "CommitUpload" => Commit(ctx, st, q, db),
                    "DescribeAllClass" => Classes(db, cfg),
                    "DescribeVodInfo" => Page(ctx, q, db),
                    "GetVideoInfo" => Info(ctx, q, db),
                    _ => Error(4000, "unknown Action " + q["Action"])
                };
                if (q["Action"] == "ApplyUpload" || q["Action"] == "CommitUpload") st.Write("vod-db.json", db);
                return ServerApp.Reply(ctx, reply);
            }
        });
    }

    static string CheckSign(HttpContext ctx, State st)
    {
        var q = ctx.Request.Query;
        string key = st.Key(q["SecretId"]);
        if (key == null) return "unknown SecretId";
        string text = ctx.Request.Method + ctx.Request.Host.Host + ctx.Request.Path + "?" + string.Join("&",
            q.Keys.Where(k => k != "Signature").OrderBy(k => k, StringComparer.Ordinal).Select(k => k + "=" + q[k]));
        string want = Convert.ToBase64String(HMACSHA1.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));
        return want == q["Signature"] ? null : "signature mismatch";
    }

    static JsonNode Error(int code, string message) => new JsonObject { ["code"] = code, ["message"] = message };

    static JsonNode Apply(IQueryCollection q, JsonNode db, JsonNode cfg)
    {
        string name = q["videoName"], type = q["videoType"], cls = q["classId"];
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(type)) return Error(4000, "videoName and videoType needed");
        if (!string.IsNullOrEmpty(cls) && cfg["classes"]?[cls] == null) return Error(4000, "no class " + cls);
        string key = Guid.NewGuid().ToString("N");
        var s = new JsonObject
        {
            ["name"] = name, ["classId"] = cls ?? "", ["transcode"] = q["isTranscode"] == "1",
            ["appId"] = (string)cfg["storageAppId"], ["bucket"] = (string)cfg["storageBucket"],
            ["video"] = "/" + key + "/" + name + "." + type
        };
        var r = new JsonObject
        {
            ["code"] = 0, ["message"] = "", ["storageAppId"] = (string)cfg["storageAppId"],
            ["storageBucket"] = (string)cfg["storageBucket"], ["storageRegion"] = (string)cfg["storageRegion"],
            ["vodSessionKey"] = key, ["video"] = new JsonObject { ["storagePath"] = (string)s["video"] }
        };
        if (!string.IsNullOrEmpty(q["coverName"]))
        {
            s["cover"] = "/" + key + "/" + q["coverName"] + "." + q["coverType"];
            r["cover"] = new JsonObject { ["storagePath"] = (string)s["cover"] };
        }
        db["sessions"][key] = s;
        return r;
    }

    static JsonNode Commit(HttpContext ctx, State st, IQueryCollection q, JsonNode db)
    {
        string key = q["vodSessionKey"];
        var s = key == null ? null : db["sessions"][key];
        if (s == null) return Error(4000, "no upload session " + key);
        string video = Cos.StoredFile(st, (string)s["appId"], (string)s["bucket"], (string)s["video"]);
        if (!File.Exists(video)) return Error(4000, "video not in storage yet");
        string cover = s["cover"] == null ? null : Cos.StoredFile(st, (string)s["appId"], (string)s["bucket"], (string)s["cover"]);
        long id = (long)db["next"];
        db["next"] = id + 1;
        var f = new JsonObject
        {
            ["fileId"] = id.ToString(), ["fileName"] = (string)s["name"], ["classId"] = (string)s["classId"],
            ["size"] = new FileInfo(video).Length, ["createTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            ["appId"] = (string)s["appId"], ["bucket"] = (string)s["bucket"], ["video"] = (string)s["video"],
            ["cover"] = File.Exists(cover) ? (string)s["cover"] : null, ["transcode"] = (bool)s["transcode"]
        };
        db["files"].AsArray().Add(f);
        db["sessions"].AsObject().Remove(key);
        var r = new JsonObject { ["code"] = 0, ["message"] = "", ["fileId"] = id.ToString(),
            ["video"] = new JsonObject { ["url"] = VideoAddress(ctx, f) } };
        if (f["cover"] != null) r["cover"] = new JsonObject { ["url"] = CoverAddress(ctx, f) };
        return r;
    }

    static JsonNode Classes(JsonNode db, JsonNode cfg)
    {
        var data = new JsonArray();
        foreach (var c in cfg["classes"].AsObject())
            data.Add(new JsonObject { ["info"] = new JsonObject { ["id"] = int.Parse(c.Key), ["parent_id"] = -1,
                ["name"] = (string)c.Value, ["file_num"] = db["files"].AsArray().Count(f => (string)f["classId"] == c.Key) } });
        return new JsonObject { ["code"] = 0, ["message"] = "", ["data"] = data };
    }

    static JsonNode Page(HttpContext ctx, IQueryCollection q, JsonNode db)
    {
        if (!int.TryParse(q["pageNo"], out int no) || !int.TryParse(q["pageSize"], out int size) || no < 1 || size < 1)
            return Error(4000, "pageNo and pageSize needed");
        var all = db["files"].AsArray().Where(f => (string)f["classId"] == q["classId"]).ToList();
        var ordered = q["orderby"] == "1" ? all.OrderByDescending(f => (long)f["createTime"]).ThenByDescending(f => long.Parse((string)f["fileId"]))
            : all.OrderBy(f => (long)f["createTime"]).ThenBy(f => long.Parse((string)f["fileId"]));
        var set = new JsonArray();
        foreach (var f in ordered.Skip((no - 1) * size).Take(size))
            set.Add(new JsonObject { ["fileId"] = (string)f["fileId"], ["fileName"] = (string)f["fileName"],
                ["size"] = (long)f["size"], ["createTime"] = (long)f["createTime"], ["classId"] = (string)f["classId"],
                ["imageUrl"] = CoverAddress(ctx, f) ?? "" });
        return new JsonObject { ["code"] = 0, ["message"] = "", ["totalCount"] = all.Count, ["fileSet"] = set };
    }

    static JsonNode Info(HttpContext ctx, IQueryCollection q, JsonNode db)
    {
        var f = FindFile(db, q["fileId"], null);
        if (f == null) return Error(4000, "no file " + q["fileId"]);
        string url = VideoAddress(ctx, f);
        var list = new JsonArray { Play(url, 0, f) };
        if ((bool)f["transcode"]) list.Add(Play(url, 10, f));
        return new JsonObject
        {
            ["code"] = 0, ["message"] = "",
            ["basicInfo"] = new JsonObject { ["name"] = (string)f["fileName"], ["size"] = (long)f["size"],
                ["classificationId"] = (string)f["classId"], ["createTime"] = (long)f["createTime"],
                ["coverUrl"] = CoverAddress(ctx, f) ?? "", ["sourceVideoUrl"] = url },
            ["transcodeInfo"] = new JsonObject { ["transcodeList"] = list }
        };
    }

    static JsonNode Play(string url, int definition, JsonNode f) => new JsonObject
        { ["url"] = url, ["definition"] = definition, ["size"] = (long)f["size"], ["container"] = Path.GetExtension((string)f["video"]).TrimStart('.') };

    public static JsonNode FindFile(State st, string fileId, string fileName)
    {
        lock (st.Gate) return FindFile(st.Read("vod-db.json", "{\"files\":[]}"), fileId, fileName);
    }

    static JsonNode FindFile(JsonNode db, string fileId, string fileName) =>
        db["files"].AsArray().LastOrDefault(f => fileId != null ? (string)f["fileId"] == fileId : (string)f["fileName"] == fileName);

    public static string VideoAddress(HttpContext ctx, JsonNode f) =>
        Cos.Address(ctx, (string)f["appId"], (string)f["bucket"], (string)f["video"]);

    static string CoverAddress(HttpContext ctx, JsonNode f) =>
        f["cover"] == null ? null : Cos.Address(ctx, (string)f["appId"], (string)f["bucket"], (string)f["cover"]);
}
