// Stands in for the cloud storage SDK's client (QCloud.CosApi.Api.CosCloud): uploads a local file
// to the storage service with its signed form posts, through WebRoute (so to UNITY_SERVER).
//
// Address: http://{region}.file.myqcloud.com/files/v2/{appId}/{bucket}{path}, region "gz", path
// escaped segment by segment with a leading "/" (as VodUtil.EncodeRemotePath does).
// Authorization header, the same scheme as src/VodUtil.cs GetCosSign:
//   text = "a={appId}&k={escaped secretId}&e={expiry, unix s}&t={now, unix s}&r={0..999999}&f=&b={escaped bucket}"
//   Authorization = Base64(HMAC-SHA1(UTF-8 secretKey, UTF-8 text) ++ UTF-8 text)
// Bodies are multipart/form-data; the caller's parameters (biz_attr, insertOnly) go with the first post.
//   file under 3 MB: op=upload, sha (SHA-1 of the file, lowercase hex), fileContent
//   otherwise, in 1 MB slices: op=upload_slice_init (filesize, slice_size) answering data.session;
//   op=upload_slice_data (session, offset, datamd5 = lowercase hex MD5 of the slice, fileContent)
//   for each slice in order; op=upload_slice_finish (session, filesize).
// UploadFile returns the service's JSON text of the last answer (code 0, message "SUCCESS",
// data.source_url / access_url), a failing answer as it came, or {"code":-1,"message":...} when no
// answer came.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using QCloud.CosApi.Common;
using UnityEngine.Networking;

namespace QCloud.CosApi.Api
{
    public class CosCloud
    {
        const string Region = "gz";
        readonly int appId;
        readonly string secretId, secretKey;
        readonly int timeOut;

        public CosCloud(int appId, string secretId, string secretKey, int timeOut)
        {
            this.appId = appId;
            this.secretId = secretId;
            this.secretKey = secretKey;
            this.timeOut = timeOut;
        }

        public string UploadFile(string bucketName, string remotePath, string localPath, Dictionary<string, string> parameters)
        {
            try
            {
                string url = "http://" + Region + ".file.myqcloud.com/files/v2/" + appId + "/" + bucketName + EncodePath(remotePath);
                byte[] file = File.ReadAllBytes(localPath);
                var fields = new Dictionary<string, string>(parameters);
                if (!fields.ContainsKey("insertOnly")) fields["insertOnly"] = InsertOnly.INSERTONLY_0;
                if (file.Length < SLICE_SIZE.SLIZE_SIZE_3M)
                {
                    fields["op"] = "upload";
                    fields["sha"] = Convert.ToHexString(SHA1.HashData(file)).ToLower();
                    return Post(url, bucketName, fields, file, Path.GetFileName(localPath));
                }
                int sliceSize = SLICE_SIZE.SLIZE_SIZE_1M;
                fields["op"] = "upload_slice_init";
                fields["filesize"] = file.Length.ToString();
                fields["slice_size"] = sliceSize.ToString();
                string answer = Post(url, bucketName, fields, null, null);
                if (Code(answer) != 0) return answer;
                string session = JsonDocument.Parse(answer).RootElement.GetProperty("data").GetProperty("session").GetString();
                for (int offset = 0; offset < file.Length; offset += sliceSize)
                {
                    byte[] slice = new ReadOnlySpan<byte>(file, offset, Math.Min(sliceSize, file.Length - offset)).ToArray();
                    answer = Post(url, bucketName, new Dictionary<string, string> {
                        { "op", "upload_slice_data" }, { "session", session }, { "offset", offset.ToString() },
                        { "datamd5", Convert.ToHexString(MD5.HashData(slice)).ToLower() } }, slice, Path.GetFileName(localPath));
                    if (Code(answer) != 0) return answer;
                }
                return Post(url, bucketName, new Dictionary<string, string> {
                    { "op", "upload_slice_finish" }, { "session", session }, { "filesize", file.Length.ToString() } }, null, null);
            }
            catch (Exception e)
            {
                return JsonSerializer.Serialize(new Dictionary<string, object> { { "code", -1 }, { "message", e.Message } });
            }
        }

        string Post(string url, string bucketName, Dictionary<string, string> fields, byte[] content, string fileName)
        {
            var form = new MultipartFormDataContent();
            foreach (var f in fields) form.Add(new StringContent(f.Value ?? ""), f.Key);
            if (content != null) form.Add(new ByteArrayContent(content), "fileContent", fileName);
            var req = new HttpRequestMessage(System.Net.Http.HttpMethod.Post, url) { Content = form };
            req.Headers.TryAddWithoutValidation("Authorization", Sign(bucketName));
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeOut)))
            using (HttpResponseMessage resp = WebRoute.Send(req, cts.Token))
                return resp.Content.ReadAsStringAsync().Result;
        }

        static int Code(string answer)
        {
            try { return JsonDocument.Parse(answer).RootElement.GetProperty("code").GetInt32(); }
            catch (Exception) { return -1; }
        }

        string Sign(string bucketName)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string text = "a=" + appId + "&k=" + Uri.EscapeDataString(secretId) + "&e=" + (now + 180L + timeOut)
                + "&t=" + now + "&r=" + Random.Shared.Next(0, 1000000) + "&f=&b=" + Uri.EscapeDataString(bucketName);
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] hash = HMACSHA1.HashData(Encoding.UTF8.GetBytes(secretKey), plain);
            byte[] all = new byte[hash.Length + plain.Length];
            hash.CopyTo(all, 0);
            plain.CopyTo(all, hash.Length);
            return Convert.ToBase64String(all);
        }

        static string EncodePath(string remotePath)
        {
            var parts = new List<string>();
            foreach (string p in remotePath.Split('/'))
                if (p != "") parts.Add(Uri.EscapeDataString(p));
            return "/" + string.Join("/", parts);
        }
    }
}
