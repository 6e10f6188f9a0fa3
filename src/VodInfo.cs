/*
 * Holds the shared settings and data records: VodConfig gives the credentials, region and hosts
 * that the request builders read, and VodItemInfo describes one listed file with its thumbnail
 * and, for videos, a list of VodItemPlayInfo addresses, each with a definition value.
 */
using System.Security.Cryptography;
using System.Collections.Generic;

public class VodConfig
{
	public static string SecretId = "YOUR_SECRET_ID";
	public static string SecretKey = "YOUR_SECRET_KEY";
	
	public static string Region = "gz";
	public static string GetReqHost = "vod.api.qcloud.com";
	public static string GetReqPath = "/v2/index.php";
	
	/// <summary>
	/// Begins with a dot, so it forms a host name only when appended to a prefix.
	/// </summary>
	public static string CosPostHost = ".file.myqcloud.com";
	public static string CosPostPath = "/files/v2/";
}

public class VodItemInfo
{
	public string className;

	public string fileId;
	public string fileName;
	public string fileType;
	public int fileSize;
	public int fileDuration;
	public int fileStatus;
	public string fileTime;
	
	public string imageUrl;
	public bool isVideo;
	
	//for video only. url can be multi-files.
	public List<VodItemPlayInfo> playInfoList; 
	
	public override string ToString()
	{
		return "VodInfo:fileId=" + fileId + " fileName=" + fileName + " imageUrl=" + imageUrl;
	}
}

public class VodItemPlayInfo
{
	public string playUrl;
	public int definition;

	public override string ToString()
	{
		return "VodPlayInfo:url=" + playUrl + " definition=" + definition + " " ;
	}
}
