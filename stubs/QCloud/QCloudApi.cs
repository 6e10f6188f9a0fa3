// Stands in for the cloud API SDK (QCloudAPI_SDK): QCloudAPIModuleCenter(module, config)
// .Call(action, parameters) gives the signed request address of the module's API, which the
// caller then requests; VodGet is the video service's module.
//
// Signature, the same scheme as src/VodUtil.cs GetReqSign / GetReqUrl: the parameters plus
// Action, Region (config DefaultRegion), SecretId, Timestamp (unix s) and Nonce (0..999999), keys
// sorted ordinally; text = RequestMethod + host + path + "?" + "k=v" joined by "&" with the values
// unescaped; Signature = Base64(HMAC-SHA1(UTF-8 SecretKey, UTF-8 text)). The address is
// https://{host}{path}?k=escaped(v)&...&Signature=escaped(Signature).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace QCloudAPI_SDK.Module
{
    public class VodGet
    {
        public string host = "vod.api.qcloud.com";
        public string path = "/v2/index.php";
    }
}

namespace QCloudAPI_SDK.Center
{
    public class QCloudAPIModuleCenter
    {
        readonly Module.VodGet module;
        readonly SortedDictionary<string, object> config;

        public QCloudAPIModuleCenter(Module.VodGet module, SortedDictionary<string, object> config)
        {
            this.module = module;
            this.config = config;
        }

        public string Call(string actionName, SortedDictionary<string, object> requestParams)
        {
            var pars = new SortedDictionary<string, object>(requestParams, StringComparer.Ordinal);
            pars["Action"] = actionName;
            pars["Region"] = config["DefaultRegion"];
            pars["SecretId"] = config["SecretId"];
            pars["Timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            pars["Nonce"] = Random.Shared.Next(0, 1000000);
            var plain = new List<string>();
            var escaped = new List<string>();
            foreach (var p in pars)
            {
                plain.Add(p.Key + "=" + p.Value);
                escaped.Add(p.Key + "=" + Uri.EscapeDataString(p.Value.ToString()));
            }
            string text = config["RequestMethod"] + module.host + module.path + "?" + string.Join("&", plain);
            byte[] hash = HMACSHA1.HashData(Encoding.UTF8.GetBytes((string)config["SecretKey"]), Encoding.UTF8.GetBytes(text));
            return "https://" + module.host + module.path + "?" + string.Join("&", escaped)
                + "&Signature=" + Uri.EscapeDataString(Convert.ToBase64String(hash));
        }
    }
}
