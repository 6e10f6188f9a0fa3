/*
 * Builds signed requests and hashes for the service. A request dictionary is filled by
 * InitRestComm plus the caller's parameters, signed by GetReqSign, then turned into an address by
 * GetReqUrl. Both sort keys the same ordinal way and skip any Signature entry, so the signed text
 * and the sent query list parameters in the same order. GetCosSign makes a separate upload
 * signature, and the remaining helpers hash streams or files and escape upload paths.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System;
using System.Collections.Generic;

public class VodUtil
{
	/// <summary>
	/// Returns the Base64 of the HMAC-SHA1 of the text, with both the text and the key taken as
	/// UTF-8.
	/// </summary>
	public static string hash_hmac(string signatureString, string secretKey)
	{
		Encoding encoder = Encoding.UTF8;
		HMACSHA1 hmac = new HMACSHA1(encoder.GetBytes(secretKey));
		hmac.Initialize();
		byte[] buffer = encoder.GetBytes(signatureString);
		return System.Convert.ToBase64String(hmac.ComputeHash(buffer)); 
		
	}
	
	public static string GetTimeStamp()
	{
		// Convert.ToInt64 rounds the fractional seconds to the nearest whole second rather than
		// truncating them.
		return System.Convert.ToInt64((DateTime.UtcNow - new DateTime(1970,1,1,0,0,0,0)).TotalSeconds).ToString();
	}
	
	public static long GetUtcTime()
	{
		return System.Convert.ToInt64((DateTime.UtcNow - new DateTime(1970,1,1,0,0,0,0)).TotalSeconds);
	}

	public static void InitRestComm(Dictionary<string, object> dicVals)
	{
		dicVals ["Region"] = VodConfig.Region;
		dicVals ["SecretId"] = VodConfig.SecretId;
		dicVals ["Timestamp"] = GetTimeStamp();
		// Each call sets a fresh Timestamp and a Nonce in 0..999999, so a filled dictionary is
		// signed after this call and not before.
		dicVals ["Nonce"] = (new System.Random()).Next(0,1000000).ToString();
	}
	
	public static string GetReqSign(Dictionary<string, object> dicVals)
	{
		List<string> sortKeys = new List<string>(dicVals.Keys);
		sortKeys.Remove("Signature");

		// Values enter the signed text unescaped, while GetReqUrl escapes them; e.g. {Action=X,
		// Nonce=5} gives GETvod.api.qcloud.com/v2/index.php?Action=X&Nonce=5.
		sortKeys.Sort(StringComparer.Ordinal);

		if (sortKeys.Count <= 0) {
			return string.Empty;		
		}
		
		string strSign = string.Empty;
		strSign += "GET" + VodConfig.GetReqHost + VodConfig.GetReqPath + "?";
		
		// Every pair but the last is followed by &, so the text never ends with a separator.
		for (int i = 0; i < sortKeys.Count - 1; i++) {
			strSign += sortKeys [i];
			strSign += "=";
			strSign += dicVals [sortKeys [i]];
			strSign += "&";
		}
		
		strSign += sortKeys [sortKeys.Count - 1];
		strSign += "=";
		strSign += dicVals [sortKeys [sortKeys.Count - 1]];
		
		return hash_hmac(strSign, VodConfig.SecretKey);
	}
	
	public static string GetReqUrl(Dictionary<string, object> mapVals, string strSign)
	{
		List<string> lsKeys = new List<string>(mapVals.Keys);
		lsKeys.Remove("Signature");
		lsKeys.Sort(StringComparer.Ordinal);
		string strReqUrl = string.Empty;
	
		foreach (var val in lsKeys) {
			if (strReqUrl == string.Empty)  {	
				strReqUrl += '?';
				
			} else {
				strReqUrl += '&';
			}
			
			strReqUrl += val + '=' + Uri.EscapeDataString(mapVals [val].ToString());
			
		}

		// Signature is appended last and escaped, since Base64 may contain +, / and =.
		strReqUrl += "&Signature=" + Uri.EscapeDataString(strSign);
		
		return "https://" + VodConfig.GetReqHost + VodConfig.GetReqPath + strReqUrl;
	}
	
	public static string GetCosSign(string appId, long expired, string bucketName, string fileId = "")
	{
		long curTime = GetUtcTime();
		int rand = (new System.Random()).Next(0, 1000000);
		string strSign = string.Empty;
		strSign += "a=" + appId;
		strSign += "&k=" + Uri.EscapeDataString(VodConfig.SecretId);
		strSign += "&e=" + expired;
		strSign += "&t=" + curTime;
		strSign += "&r=" + rand;
		strSign += "&f=" + fileId;
		strSign += "&b=" + Uri.EscapeDataString(bucketName);
		
		// The result is the 20-byte HMAC-SHA1 followed by the bytes of the plain signed text, all
		// Base64 encoded.
		using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(VodConfig.SecretKey))) {
			byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(strSign));
			byte[] concatenatedBytes = Encoding.UTF8.GetBytes(strSign);
			byte[] rv = new byte[hash.Length + concatenatedBytes.Length];
			Array.Copy (hash, 0, rv, 0, hash.Length);
			Array.Copy (concatenatedBytes, 0, rv, hash.Length, concatenatedBytes.Length);
			return Convert.ToBase64String (rv);
		}
   }
	
	public static string calStreamShaMd5(Stream stream) 
	{
		var provider = MD5.Create();
		byte[] toArray = provider.ComputeHash(stream);
		// Gives the MD5 as 32 uppercase hex digits; the stream is read from its current position
		// and left open.
		return BitConverter.ToString(toArray).Replace("-", string.Empty);
	}
	
	public static string CalFileSha(string strFilePath)
	{
		FileStream fs = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
		
		HashAlgorithm sha1 = SHA1.Create();
		byte[] arrayRet = sha1.ComputeHash(fs);
		fs.Close();
		// Gives 40 lowercase hex digits.
		return BitConverter.ToString(arrayRet).Replace("-", string.Empty).ToLower();
	}
	
	public static string EncodeRemotePath(string remotePath)
	{		
		if (remotePath == "/") {
			return remotePath;
		}
		bool isEndWith = remotePath.EndsWith("/");//远程文件最后的目录结构必须保持
		string[] strArr = remotePath.Split('/');
		remotePath = string.Empty;
		// Empty segments are dropped, so repeated slashes collapse; e.g. "//a b//c/" becomes
		// "/a%20b/c/".
		foreach (string val in strArr) {
			if (val != string.Empty) {
				if (remotePath != string.Empty) {
					remotePath += "/";
				}
				remotePath += Uri.EscapeDataString(val).Replace("+", "%20");
			}
		}
		remotePath = (remotePath.StartsWith("/") ? string.Empty : "/") + remotePath + (isEndWith ? "/" : string.Empty);
		return remotePath;
	}
}
