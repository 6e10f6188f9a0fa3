/*
 * Stand-in for the cloud storage upload API: POST /files/v2/{appid}/{bucket}/{path} on any host
 * (multipart form, field op): upload (whole file, its sha1 in "sha"), upload_slice_init (filesize,
 * slice_size -> session), upload_slice_data (session, offset, "datamd5" the slice's md5),
 * upload_slice_finish (session, filesize: every byte must have come). The Authorization header is
 * Base64 of HMAC-SHA1(text) followed by the text "a=appid&k=SecretId&e=expiry&t=&r=&f=&b=bucket"
 * (k and b escaped), keyed by the SecretKey that keys.json gives for k; a, b must name this
 * appid and bucket and e must not have passed. Files are kept in cos/{appid}/{bucket}/{path} and
 * served by GET on the same address. Replies: {"code":0,"message":"SUCCESS","data":{...}}, or a
 * negative code with the reason.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

public static class Cos
{
    class Slices
    {
        public string AppId, Bucket, Path, Part;
        public long Size;
        public bool InsertOnly;
        public readonly Dictionary<long, long> Got = new Dictionary<long, long>();
    }

    static readonly ConcurrentDictionary<string, Slices> Sessions = new ConcurrentDictionary<string, Slices>();

    public static string StoredFile(State st, string appId, string bucket, string path)
    {
        string root = Path.Combine(st.Dir, "cos");
        string full = Path.GetFullPath(Path.Combine(root, appId, bucket, path.TrimStart('/')));
        return full.StartsWith(root + Path.DirectorySeparatorChar) ? full : null;
    }

    public static string Address(HttpContext ctx, string appId, string bucket, string path) =>
        "http://" + ctx.Request.Host + "/files/v2/" + appId + "/" + bucket + "/"
        + string.Join("/", path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString));

    public static void Map(WebApplication app, State st)
    {
        app.MapGet("/files/v2/{appid}/{bucket}/{**path}", (HttpContext ctx, string appid, string bucket, string path) =>
            ServerApp.Serve(ctx, Path.Combine(st.Dir, "cos"), Path.Combine(appid, bucket, path ?? "")));
        app.MapPost("/files/v2/{appid}/{bucket}/{**path}", async (HttpContext ctx, string appid, string bucket, string path) =>
        {
            string why = CheckSign(st, ctx.Request.Headers.Authorization, appid, bucket);
            if (why != null) { await Fail(ctx, 403, -101, why); return; }
            string target = StoredFile(st, appid, bucket, path ?? "");
            var p = await Parts(ctx);
            if (target == null || p == null || !p.ContainsKey("op")) { await Fail(ctx, 400, -100, "bad request"); return; }
            string op = Text(p, "op");
            if (op == "upload") await Upload(ctx, p, target, appid, bucket, path);
            else if (op == "upload_slice_init") await Init(ctx, st, p, target, appid, bucket, path);
            else if (op == "upload_slice_data") await Data(ctx, p, appid, bucket, path);
            else if (op == "upload_slice_finish") await Finish(ctx, p, target, appid, bucket, path);
            else await Fail(ctx, 400, -100, "unknown op " + op);
        });
    }

    static async Task Upload(HttpContext ctx, Dictionary<string, byte[]> p, string target, string appid, string bucket, string path)
    {
        if (!p.TryGetValue("fileContent", out byte[] data) || !p.ContainsKey("sha")) { await Fail(ctx, 400, -100, "fileContent and sha needed"); return; }
        if (Hex(SHA1.HashData(data)) != Text(p, "sha").ToLowerInvariant()) { await Fail(ctx, 400, -102, "sha mismatch"); return; }
        if (Text(p, "insertOnly") == "1" && File.Exists(target)) { await Fail(ctx, 409, -103, "file exists"); return; }
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        await File.WriteAllBytesAsync(target, data);
        await Done(ctx, appid, bucket, path);
    }

    static async Task Init(HttpContext ctx, State st, Dictionary<string, byte[]> p, string target, string appid, string bucket, string path)
    {
        if (!long.TryParse(Text(p, "filesize"), out long size) || size <= 0 || !long.TryParse(Text(p, "slice_size"), out long slice) || slice <= 0)
        { await Fail(ctx, 400, -100, "filesize and slice_size needed"); return; }
        bool insertOnly = Text(p, "insertOnly") == "1";
        if (insertOnly && File.Exists(target)) { await Fail(ctx, 409, -103, "file exists"); return; }
        string session = Guid.NewGuid().ToString("N");
        string part = Path.Combine(st.Dir, "cos-parts", session);
        Directory.CreateDirectory(Path.GetDirectoryName(part));
        using (var fs = File.Create(part)) fs.SetLength(size);
        Sessions[session] = new Slices { AppId = appid, Bucket = bucket, Path = path, Part = part, Size = size, InsertOnly = insertOnly };
        await ServerApp.Reply(ctx, new { code = 0, message = "SUCCESS", data = new { session, slice_size = slice } });
    }

    static async Task Data(HttpContext ctx, Dictionary<string, byte[]> p, string appid, string bucket, string path)
    {
        string session = Text(p, "session");
        if (session == null || !Sessions.TryGetValue(session, out var s) || s.AppId != appid || s.Bucket != bucket || s.Path != path)
        { await Fail(ctx, 404, -104, "no such session"); return; }
        if (!p.TryGetValue("fileContent", out byte[] data) || !long.TryParse(Text(p, "offset"), out long offset)
            || offset < 0 || offset + data.Length > s.Size || !p.ContainsKey("datamd5"))
        { await Fail(ctx, 400, -100, "fileContent, offset within filesize and datamd5 needed"); return; }
        if (Hex(MD5.HashData(data)) != Text(p, "datamd5").ToLowerInvariant()) { await Fail(ctx, 400, -102, "md5 mismatch"); return; }
        lock (s)
        {
            using var fs = new FileStream(s.Part, FileMode.Open, FileAccess.Write, FileShare.ReadWrite);
            fs.Position = offset;
            fs.Write(data, 0, data.Length);
            s.Got[offset] = data.Length;
        }
        await ServerApp.Reply(ctx, new { code = 0, message = "SUCCESS", data = new { session, offset } });
    }

    static async Task Finish(HttpContext ctx, Dictionary<string, byte[]> p, string target, string appid, string bucket, string path)
    {
        string session = Text(p, "session");
        if (session == null || !Sessions.TryGetValue(session, out var s) || s.AppId != appid || s.Bucket != bucket || s.Path != path)
        { await Fail(ctx, 404, -104, "no such session"); return; }
        if (Text(p, "filesize") != s.Size.ToString()) { await Fail(ctx, 400, -100, "filesize differs from the session's"); return; }
        long upTo = 0;
        lock (s) foreach (var g in s.Got.OrderBy(g => g.Key)) { if (g.Key > upTo) break; upTo = Math.Max(upTo, g.Key + g.Value); }
        if (upTo < s.Size) { await Fail(ctx, 400, -105, "slices missing from offset " + upTo); return; }
        if (s.InsertOnly && File.Exists(target)) { await Fail(ctx, 409, -103, "file exists"); return; }
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        File.Move(s.Part, target, true);
        Sessions.TryRemove(session, out _);
        await Done(ctx, appid, bucket, path);
    }

    static Task Done(HttpContext ctx, string appid, string bucket, string path)
    {
        string url = Address(ctx, appid, bucket, path);
        return ServerApp.Reply(ctx, new { code = 0, message = "SUCCESS",
            data = new { access_url = url, source_url = url, resource_path = "/" + appid + "/" + bucket + "/" + path } });
    }

    static Task Fail(HttpContext ctx, int status, int code, string message) => ServerApp.Reply(ctx, new { code, message }, status);

    static string CheckSign(State st, string auth, string appid, string bucket)
    {
        byte[] raw;
        try { raw = Convert.FromBase64String(auth ?? ""); } catch (FormatException) { return "Authorization is not Base64"; }
        if (raw.Length <= 20) return "no signature";
        var f = Encoding.UTF8.GetString(raw, 20, raw.Length - 20).Split('&').Select(kv => kv.Split('=', 2))
            .Where(kv => kv.Length == 2).ToDictionary(kv => kv[0], kv => Uri.UnescapeDataString(kv[1]));
        string key = st.Key(f.GetValueOrDefault("k"));
        if (key == null) return "unknown SecretId";
        byte[] mac = HMACSHA1.HashData(Encoding.UTF8.GetBytes(key), raw.AsSpan(20).ToArray());
        if (!mac.AsSpan().SequenceEqual(raw.AsSpan(0, 20))) return "signature mismatch";
        if (f.GetValueOrDefault("a") != appid || f.GetValueOrDefault("b") != bucket) return "signature is for another appid or bucket";
        if (!long.TryParse(f.GetValueOrDefault("e"), out long e) || e < DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return "signature expired";
        return null;
    }

    // The parts of a multipart form by name, as bytes (file contents stay binary); null if not multipart.
    static async Task<Dictionary<string, byte[]>> Parts(HttpContext ctx)
    {
        if (!MediaTypeHeaderValue.TryParse(ctx.Request.ContentType, out var type) || type.Boundary.Length == 0) return null;
        var reader = new MultipartReader(HeaderUtilities.RemoveQuotes(type.Boundary).Value, ctx.Request.Body);
        var parts = new Dictionary<string, byte[]>();
        for (var s = await reader.ReadNextSectionAsync(); s != null; s = await reader.ReadNextSectionAsync())
        {
            if (!ContentDispositionHeaderValue.TryParse(s.ContentDisposition, out var cd)) continue;
            using var ms = new MemoryStream();
            await s.Body.CopyToAsync(ms);
            parts[HeaderUtilities.RemoveQuotes(cd.Name).Value] = ms.ToArray();
        }
        return parts;
    }

    static string Text(Dictionary<string, byte[]> p, string name) => p.TryGetValue(name, out var b) ? Encoding.UTF8.GetString(b) : null;

    static string Hex(byte[] b) => Convert.ToHexString(b).ToLowerInvariant();
}
