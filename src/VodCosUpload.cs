/*
 * Uploads a local video, and optionally a cover image, to cloud storage in three phases chained
 * through m_CosEvent. A signed ApplyUpload request returns the storage location and a session key.
 * The file bytes are then posted to the storage service, and a CommitUpload request returns the
 * file id and playback URLs. Each phase reports a type code and a success flag to
 * CosRequstFinished, which starts the next step, so Start must run before UploadVodFile. Videos
 * below m_SliceUploadFileSize go up in one multipart request; larger ones use an init request,
 * parallel slice requests and a finish request. Callers poll GetUploadingProgress, which becomes
 * 100 on success or failure.
 */
using UnityEngine;

using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Net;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SimpleJSON;
using QCloud.CosApi.Common;

public class VodCosUpload : MonoBehaviour
{
    /// <summary>
    /// Its text is sent as the version field by push_title_server.
    /// </summary>
    [SerializeField]
    private Text my_version;

	/// <summary>
	/// Carries a step type code (SIMPLE_VIDEO to APPLY_UPLOAD) and whether that step succeeded.
	/// CosRequstFinished is its only listener, added in Start.
	/// </summary>
	internal class VodCosEvent : UnityEvent<int, bool>
	{
	}

	/// <summary>
	/// One slice of the video for the sliced upload. GenerateSliceInfo fills offset and dataSize,
	/// CosUploadSlice sets isSend to 1 once the server accepts the slice, and CosSliceDataUpload
	/// counts those flags to decide between finishing and failing.
	/// </summary>
	internal class FileSliceInfo
	{
		public long offset;
		public long dataSize;
		/// <summary>
		/// 0 while pending and 1 once uploaded; no other value is assigned.
		/// </summary>
		public int isSend;
	}

    /// <summary>
    /// Its activeSelf selects the test URLs over the production ones in push_title_server and
    /// GetVodShareUrl. It is read on each call, so toggling it affects the next request.
    /// </summary>
    [SerializeField]
    private GameObject test_server_flag;

    /// <summary>
    /// Set by UploadVodFile. Any non-zero value makes VodCommitUpload post the title info through
    /// push_title_server; 0 skips that post.
    /// </summary>
    int share_type = 1;


    private string put_version_str = "version";

	private string m_ShareUrlPrefix = "http://ar.arshare.example/Ar/Video/index?file_id=";
    private string test_ShareUrlPrefix = "http://rd.arshare.example/Ar/Video/index?file_id=";
    private string m_CheckcodePrefix = "&check_code=";

	/// <summary>
	/// Step codes sent through m_CosEvent, which CosRequstFinished switches on to start the next
	/// phase. SLICE_FINISH is handled the same way as SIMPLE_VIDEO.
	/// </summary>
	private const int SIMPLE_VIDEO = 1;
	private const int SIMPLE_COVER = 2;
	private const int SLICE_INIT = 3;
	private const int SLICE_FINISH = 4;
	private const int APPLY_UPLOAD = 5;

	//设定最大文件长度：3M，如果文件大于这个长度将用断点续传
	private int m_SliceUploadFileSize = SLICE_SIZE.SLIZE_SIZE_3M;

	//设置协商验证的过期时间，单位（秒）
	private int m_ExpiredTime = 180;

	//断点续传每块片大小
	private int m_SliceSize = SLICE_SIZE.SLIZE_SIZE_512K;

    //文件上传到的目录(私有文件)
    private int m_UploadClassIdPriv = 352652;
    //文件上传到的目录(公有文件)
    private int m_UploadClassIdPub = 352651;

    private string video_title_url = "http://ar.arshare.example/Ar/App/postVideoInfo";
    private string test_video_title_url = "http://rd.arshare.example/Ar/App/postVideoInfo";

	/// <summary>
	/// Registration id read from PlayerPrefs in UploadVodFile, with "0000" as the fallback. It
	/// prefixes the upload file names and is sent as check_code.
	/// </summary>
	private string m_VodPrefix = "0000";

    private const string video_title_sav = "VIDEOTITLESAVE";
    /// <summary>
    /// Loaded from PlayerPrefs on each upload and sent as role_type.
    /// </summary>
    private int video_title_num = 0;

    private const string public_prefix = "pub";

    /// <summary>
    /// Posts the file id, version text, check code and role type as a form to the endpoint chosen
    /// by test_server_flag. It is tried once and errors are only logged, so a failure here changes
    /// neither the progress nor m_FileId.
    /// </summary>
    IEnumerator push_title_server(string file_id)
    {
        string tmp_url = null;

        WWWForm form1 = new WWWForm();
        form1.AddField(put_version_str, my_version.text);
        form1.AddField("file_id", file_id);
        form1.AddField("check_code", this.m_VodPrefix);
        form1.AddField("role_type", video_title_num);

        if(!test_server_flag.activeSelf)
        {
            tmp_url = video_title_url;
        }
        else
        {
            tmp_url = test_video_title_url;
        }

        UnityWebRequest web_rq = UnityWebRequest.Post(tmp_url, form1);
        yield return web_rq.Send();

        if (web_rq.isError)
        {
            Debug.Log(web_rq.error);
        }

        web_rq.Dispose();
        web_rq = null;

        yield break;
    }

	public void UploadVodFile(string videoPath)
	{
		// Video-only shortcut: no cover, share_type 1 (the title is posted after commit) and the
		// public class id.
		this.UploadVodFile(videoPath, null, 1, true);
	}

    /// <summary>
    /// Resets the per-upload state so the getters do not return the previous upload's file name or
    /// file id, then starts VodApplyUpload. m_CosEvent must already exist, which means Start has
    /// run.
    /// </summary>
    public void UploadVodFile(string videoPath, string coverPath, int _share_type, bool is_pub)
    {
        this.share_type = _share_type;

        m_CanUpladToCOS = false;

        m_FileId = null;

        m_UploadFileName = null;

        m_UploadingProgress = 0;

        if (File.Exists(videoPath))
        {
            m_LocalVideoPath = videoPath;

			m_LocalCoverPath = coverPath;

            // Read on every upload rather than cached, so a registration id saved since the last
            // upload is used.
            this.m_VodPrefix = PlayerPrefs.GetString("REG_ID_SAVE", "0000");

            this.video_title_num = PlayerPrefs.GetInt(VodCosUpload.video_title_sav, 0);

            StartCoroutine(VodApplyUpload(videoPath, coverPath, is_pub));
        }
        else
        {
            Debug.Log("UploadVodFile: Video not exsits " + videoPath);
            // A missing video ends the upload at once: progress is 100 and m_FileId is null, which
            // callers see as a failed upload.
            m_UploadingProgress = 100;
            return;
        }
	}

	/// <summary>
	/// Only 0 (in progress) or 100 (finished either way) is ever stored. Check GetVodShareUrl for
	/// null to tell success from failure.
	/// </summary>
	public int GetUploadingProgress()
	{
		return m_UploadingProgress;
	}

	/// <summary>
	/// Null until VodApplyUpload builds the name for the current upload.
	/// </summary>
	public string GetUpladFileName()
	{
		return m_UploadFileName;
	}

	/// <summary>
	/// Null until VodCommitUpload stores a file id. Otherwise returns the production or test
	/// prefix, chosen by test_server_flag, followed by the file id.
	/// </summary>
	public string GetVodShareUrl()
	{
		if (string.IsNullOrEmpty(this.m_FileId))
		{
			return null;
		}

        if (!test_server_flag.activeSelf)
        {
            return m_ShareUrlPrefix + m_FileId;
        }
        else
        {
            return test_ShareUrlPrefix + m_FileId;
        }
	}

	/// <summary>
	/// Set only when a commit response carries a cover block.
	/// </summary>
	public string GetVodCoverUrl()
	{
		return m_CoverUrl;
	}

	public string GetVodVideoUrl()
	{
		return m_VideoUrl;
	}

    /// <summary>
    /// Final phase: a signed GET CommitUpload carrying the session key from VodApplyUpload, tried
    /// up to 3 times 1 s apart. Success stores the file id and URLs and starts push_title_server.
    /// Progress becomes 100 after the loop whatever the result, so on failure m_FileId stays null
    /// from the reset in UploadVodFile.
    /// </summary>
    private IEnumerator VodCommitUpload()
    {
        int retryTimes = 3;
        JSONNode json_ret = null;
        bool suc = false;
        Dictionary<string, object> pars = new Dictionary<string, object>();
        pars.Add("vodSessionKey", m_VodSessionKey);
        string url = GenerateVodGetUrl("CommitUpload", pars);

        retryTimes = 3;

        while (retryTimes > 0)
        {
            if (suc)
            {
                break;
            }

            UnityWebRequest web_rq = UnityWebRequest.Get(url);
            yield return web_rq.Send();

            string result;

            if (web_rq.isError)
            {
                Debug.Log(web_rq.error);
                result = null;
            }
            else
            {
                result = web_rq.downloadHandler.text;
                Debug.Log("VodCommitUpload:" + result);
            }

            web_rq.Dispose();
            web_rq = null;

            if (result != null)
            {
                try
                {
                    json_ret = JSON.Parse(result);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e.ToString());
                }
            }

            if (json_ret != null)
            {
                int code = json_ret["code"].AsInt;

                if (code == 0)
                {
                    suc = true;
                    m_FileId = (string)json_ret["fileId"];
                    m_VideoUrl = (string)json_ret["video"]["url"];

                    if (json_ret["cover"] != null)
                    {
                        m_CoverUrl = (string)json_ret["cover"]["url"];
                    }

                    if (this.share_type != 0)
                    {
                        StartCoroutine(push_title_server(m_FileId));
                    }

                    break;
                }
            }

            if (suc)
            {
                break;
            }

            // Waits 1 s before the next try. After 3 failed tries the loop ends with m_FileId
            // still null.
            yield return new WaitForSeconds(1.0f);

            retryTimes--;
        }

        m_UploadingProgress = 100;

        Debug.Log("VodCommitUpload:" + m_FileId);

        yield break;
    }

	/// <summary>
	/// Entry point to the commit phase. CosRequstFinished reaches it once the video, and the cover
	/// if there is one, are stored.
	/// </summary>
	private void FinishUpload()
	{
		StartCoroutine(VodCommitUpload());
	}

	/// <summary>
	/// First phase: requests a storage location for the video and the optional cover, with up to 3
	/// tries 0.5 s apart. On code 0 it stores the app id, bucket, region, session key and storage
	/// paths that every later request needs. It then reports APPLY_UPLOAD with m_CanUpladToCOS.
	/// </summary>
	private IEnumerator VodApplyUpload(string videoPath, string coverPath, bool is_pub)
	{
		int retryTimes = 3;
		JSONNode json_ret = null;
		bool suc = false;
		bool hasCover = false;
		// The extension without its dot; for example, "clip.mp4" gives "mp4".
		string videoType = System.IO.Path.GetExtension(videoPath).Substring(1);

		System.DateTime nowTime = DateTime.Now;

		// The name is the prefix, a dash and the local time formatted as yy-MM-dd--HH-mm-ss.
		// nowTime is captured once, so the cover name carries the same timestamp.
		m_UploadFileName = m_VodPrefix + "-" + string.Format("{0:yy-MM-dd--HH-mm-ss}", nowTime);

		Dictionary<string, object> pars = new Dictionary<string, object>();
		pars.Add("videoType", videoType);
		pars.Add("videoName", m_UploadFileName);

		// A cover path that is set but missing on disk is ignored. hasCover then also keeps the
		// code from reading cover.storagePath from the reply.
		if (!string.IsNullOrEmpty(coverPath))
		{
			hasCover = File.Exists(coverPath);

			if (hasCover)
			{
				string cover_name = "cover-" + m_VodPrefix + "-" + string.Format("{0:yy-MM-dd--HH-mm-ss}", nowTime);
				string coverType = System.IO.Path.GetExtension(coverPath).Substring(1);
				pars.Add("coverType", coverType);
				pars.Add("coverName", cover_name);
			}
		}

        // is_pub selects the public class id; otherwise the private one is used.
        if (is_pub)
        {
            pars.Add("classId", m_UploadClassIdPub);
        }
        else
        {
            pars.Add("classId", m_UploadClassIdPriv);
        }
        
		pars.Add("isTranscode", 1);

		string url = GenerateVodGetUrl("ApplyUpload", pars);

		retryTimes = 3;

		while (retryTimes > 0)
		{
			if (suc)
			{
				break;
			}

			UnityWebRequest web_rq = UnityWebRequest.Get(url);
			yield return web_rq.Send();
			string result;

			if (web_rq.isError)
			{
				Debug.Log(web_rq.error);
				result = null;
			}
			else
			{
				result = web_rq.downloadHandler.text;
                Debug.Log("tmuser:VodApplyUpload:" + result);
			}

            web_rq.Abort();
            web_rq.Dispose();
            web_rq = null;

            if (result != null)
			{
                try
                {
                    json_ret = JSON.Parse(result);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e.ToString());
                }
			}

			if (json_ret != null)
			{
				int code = json_ret["code"].AsInt;
				if (code == 0)
				{
					m_StorageAppId = (string)json_ret["storageAppId"];
					m_StorageBucket = (string)json_ret["storageBucket"];
					m_StorageRegion = (string)json_ret["storageRegion"];
					m_VodSessionKey = (string)json_ret["vodSessionKey"];

					m_VideoStoragePath = (string)json_ret["video"]["storagePath"];

					// The cover storage path is read only when the request included cover fields.
					if (hasCover)
					{
						m_CoverStoragePath = (string)json_ret["cover"]["storagePath"];
					}

					suc = true;
					m_CanUpladToCOS = true;
				}
			}

			if (suc)
			{
				break;
			}

			yield return new WaitForSeconds(0.5f);

			retryTimes--;
		}

		// Reported whether or not the tries succeeded. A false value makes CosRequstFinished set
		// progress to 100 and stop the chain.
		m_CosEvent.Invoke(APPLY_UPLOAD, this.m_CanUpladToCOS);

		yield break;
	}


    /// <summary>
    /// Uploads the whole video or cover in a single request. The type code tells CosRequstFinished
    /// which file finished. The signature expires m_ExpiredTime seconds (180) from now, and the
    /// file's SHA is sent among the form fields.
    /// </summary>
    private void CosUploadFile(string filePath, bool isVideo)
    {
        int type = SIMPLE_VIDEO;
		string url;
		if (isVideo)
        {
			url = GenerateCosPostUrl(m_StorageBucket, m_VideoStoragePath);
        }
        else
        {
			type = SIMPLE_COVER;
			url = GenerateCosPostUrl(m_StorageBucket, m_CoverStoragePath);
        }

        Debug.Log("CosUploadFile: " + url);

        string sha = VodUtil.CalFileSha(filePath);
		Dictionary<string, string> data = new Dictionary<string, string>
        {
            { "op", "upload" },
            { "sha", sha},
            { "biz_attr", string.Empty },
            { "insertOnly", "0" }
        };

        long expiration = getExpiredTime();
        string sign = VodUtil.GetCosSign(m_StorageAppId, expiration, m_StorageBucket, string.Empty);
		var coroutine = CosRequest(url, filePath, 0, data, sign, type);
        StartCoroutine(coroutine);
	}

    /// <summary>
    /// Central dispatcher for m_CosEvent. APPLY_UPLOAD chooses a simple or sliced video upload.
    /// SLICE_INIT builds the slice list and sends it. A finished video moves on to the cover or the
    /// commit, and a finished cover goes to the commit. Any failure ends the upload with progress
    /// 100 and no file id.
    /// </summary>
    private void CosRequstFinished(int type, bool result)
    {
        
        Debug.Log("tmuser: CosRequstFinished:" + type + " result=" + result);

        if (result)
        {
            switch (type)
            {
                case SIMPLE_VIDEO:
                case SLICE_FINISH:
                    bool hasCover = false;
			        // The cover is checked on disk again here, so a cover deleted after
			        // ApplyUpload is skipped and the commit follows directly.
			        if (m_LocalCoverPath != null && File.Exists(m_LocalCoverPath))
			        {
				        hasCover = true;
			        }

			        if (hasCover)
			        {
				        CosUploadFile(m_LocalCoverPath, false);
			        }
			        else
			        {
				        FinishUpload();
			        }
                    break;
                case SIMPLE_COVER:
                    FinishUpload();
                    break;
                case SLICE_INIT:
                    GenerateSliceInfo();
                    StartCoroutine(CosSliceDataUpload());
                    break;
                case APPLY_UPLOAD:
                    long fileSize = new FileInfo(m_LocalVideoPath).Length;
                    // A file strictly below the threshold uses one request. A file of exactly
                    // m_SliceUploadFileSize bytes or more is sliced.
                    if (fileSize < m_SliceUploadFileSize)
                    {
                        CosUploadFile(m_LocalVideoPath, true);
                    }
                    else
                    {
                        CosSliceUploadFile();
                    }
                    break;
            }
        }
        else
        {
            m_UploadingProgress = 100;
            m_FileId = null;
        }
    }

    /*
	 *  断点续传部分逻辑
	 */
    private void CosSliceUploadFile()
    {
        StartCoroutine(CosSliceInitUpload());
    }

    /// <summary>
    /// Opens a sliced upload session: posts the file size and slice size, stores the session id
    /// from data.session, and reports SLICE_INIT. The signature made here is kept in m_SliceSign
    /// and reused by every slice request and the finish request, so its lifetime grows with the
    /// slice count.
    /// </summary>
    private IEnumerator CosSliceInitUpload()
    {
        int code = -1;
        int retryTimes = 3;

        long fileSize = new FileInfo(m_LocalVideoPath).Length;

		string url = GenerateCosPostUrl(m_StorageBucket, m_VideoStoragePath);

        // Ceiling division. A 1300-byte file with 512-byte slices gives 2 here, and since 2*512 =
        // 1024 < 1300 the count becomes 3.
        int sliceCount = (int)fileSize / m_SliceSize;
        if (sliceCount * m_SliceSize < fileSize)
        {
            sliceCount = sliceCount + 1;
        }

        // With m_ExpiredTime at 180 and 3 slices, the signature stays valid for 540 seconds from
        // now.
        long expiration = VodUtil.GetUtcTime() + (m_ExpiredTime * sliceCount);
        string sign = VodUtil.GetCosSign(m_StorageAppId, expiration, m_StorageBucket, string.Empty);
        m_SliceSign = sign;

        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { "op", "upload_slice_init" },
            { "filesize", fileSize.ToString() },
            { "slice_size", m_SliceSize.ToString() },
            { "biz_attr", string.Empty },
            { "insertOnly", "0" }
        };

        while (true)
        {
            MemoryStream memStream = new MemoryStream();//实例化MemoryStream对象
            // A fresh boundary for each try, taken from the current tick count in hex and declared
            // in the Content-Type header below.
            string boundary = "---------------------" + DateTime.Now.Ticks.ToString("x");
            byte[] endBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            //组织数据结构
            StringBuilder postStr = new StringBuilder();
            // Each field is written as CRLF, --boundary, CRLF, a Content-Disposition header with
            // the field name, a blank line, then the value. The closing boundary ends the body.
            foreach (string key in data.Keys)
            {
                postStr.Append("\r\n--" + boundary + "\r\n");
                postStr.Append("Content-Disposition: form-data; name=\"" + key + "\"\r\n\r\n");
                postStr.Append(data[key]);
            }

            byte[] paramsByte = System.Text.Encoding.GetEncoding("utf-8").GetBytes(postStr.ToString());
            memStream.Write(paramsByte, 0, paramsByte.Length);
            memStream.Write(endBoundary, 0, endBoundary.Length);

            memStream.Position = 0;
            byte[] tempBuffer = new byte[memStream.Length];//实例化byte对象，长度是MemoryStream对象的长度
            memStream.Read(tempBuffer, 0, tempBuffer.Length);
            memStream.Close();

            Debug.Log("CosSliceInitUpload:" + url);
            // Put wraps the raw byte array as the upload body. Switching the method to POST sends
            // the hand-built multipart body unchanged.
            UnityWebRequest www = UnityWebRequest.Put(url, tempBuffer);
            www.method = "POST";
            www.SetRequestHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
            // The signature travels in the Authorization header, not in the form.
            www.SetRequestHeader("Authorization", sign);

            yield return www.Send();
            string response = www.downloadHandler.text;
            www.Dispose();
            www = null;

            tempBuffer = null;

            Debug.Log("CosSliceInitUpload: " + response);

            JSONNode json_ret = null;

            try
            {
                json_ret = JSON.Parse(response);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
            }

            if (json_ret != null)
            {
                //获取返回码
                code = json_ret["code"].AsInt;

                if (code == 0)
                {
                    m_SliceSession = (string)json_ret["data"]["session"];
                    break;
                }
            }

            // Up to 3 tries, 1 s apart. code stays non-zero after the last failure, so SLICE_INIT
            // reports false.
            retryTimes--;

            yield return new WaitForSeconds(1.0f);

            if (retryTimes <= 0)
            {
                break;
            }
        }

        m_CosEvent.Invoke(SLICE_INIT, code == 0 ? true : false);

        yield break;
    }

    /// <summary>
    /// Rebuilds m_FileSliceInfoList from the current file size: full slices of m_SliceSize, then
    /// one shorter tail slice if bytes remain. For example, 1300 bytes at 512 gives offsets 0, 512
    /// and 1024 with sizes 512, 512 and 276. Returns the slice count, which its caller does not
    /// use.
    /// </summary>
    private int GenerateSliceInfo()
    {
        //分片数量
        long fileSize = new FileInfo(m_LocalVideoPath).Length;
        long sliceCount = fileSize / m_SliceSize;

        // Clearing drops the slices of an earlier upload, so every entry starts with isSend 0.
        m_FileSliceInfoList.Clear();

        for (int i = 0; i < sliceCount; i++)
        {
            FileSliceInfo item = new FileSliceInfo();
            item.dataSize = m_SliceSize;
            item.isSend = 0;
            item.offset = m_SliceSize * i;
            m_FileSliceInfoList.Add(item);
        }

        if (sliceCount * m_SliceSize < fileSize)
        {
            FileSliceInfo tmp = new FileSliceInfo();
            tmp.dataSize = fileSize - sliceCount * m_SliceSize;
            tmp.isSend = 0;
            tmp.offset = sliceCount * m_SliceSize;
            m_FileSliceInfoList.Add(tmp);

            sliceCount = sliceCount + 1;
        }

        return (int)sliceCount;
    }
    
    /// <summary>
    /// The concurrency cap and the number of slice coroutines still running. CosUploadSlice
    /// decrements the count on both of its exit paths.
    /// </summary>
    int m_MaxCoroutineNum = 4;
    int m_StartedCorutineNum = 0;


    //发送数据
    private IEnumerator CosSliceDataUpload()
    {
        // Sends the pending slices as parallel CosUploadSlice coroutines, at most
        // m_MaxCoroutineNum at a time. It then waits for all of them and either starts
        // CosSliceFinishUpload or reports failure.
        string url = GenerateCosPostUrl(m_StorageBucket, m_VideoStoragePath);

        m_StartedCorutineNum = 0;

        for (int index = 0; index < m_FileSliceInfoList.Count; index++)
        {
            FileSliceInfo sInfo = m_FileSliceInfoList[index];

            // Slices already marked as sent are skipped.
            if (sInfo.isSend == 1)
            {
                continue;
            }

            if (m_StartedCorutineNum < m_MaxCoroutineNum)
            {
                m_StartedCorutineNum++;

                var coroutine = CosUploadSlice(url, sInfo);
                StartCoroutine(coroutine);
            }
            else
            {
                // When the cap is reached, this waits for the whole batch to drain to 0, not for
                // one free slot; index-- then revisits the slice that could not start. With 10
                // slices, 0-3 start, the loop waits, 4-7 start, it waits again, then 8-9 start and
                // the wait after the loop covers them.
                yield return new WaitUntil(delegate ()
                {
                    if (m_StartedCorutineNum == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });

                index--;
            }
        }

        if (m_StartedCorutineNum > 0)
        {
            yield return new WaitUntil(delegate ()
            {
                if (m_StartedCorutineNum == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });
        }

        int totalSend = 0;

        for (int index = 0; index < m_FileSliceInfoList.Count; index++)
        {
            FileSliceInfo sInfo = m_FileSliceInfoList[index];

            if (sInfo.isSend == 1)
            {
                totalSend++;
            }
        }

        // Every slice must be marked as sent. A slice that failed all its tries leaves the count
        // short, and SLICE_FINISH is reported as false without calling finish.
        if (totalSend == m_FileSliceInfoList.Count)
        {
            StartCoroutine(CosSliceFinishUpload());
        }
        else
        {
            Debug.Log("CosSliceDataUpload: slice upload failed");
            m_CosEvent.Invoke(SLICE_FINISH, false);
        }

        yield break;
    }

    /// <summary>
    /// Reads its slice from the video file, hashes it, and posts it with the session id, offset and
    /// lowercase hash as a multipart request, retrying up to 3 times 1 s apart. Success sets
    /// isSend. m_StartedCorutineNum is decremented on every exit so the waits in CosSliceDataUpload
    /// end. Coroutines run on Unity's main thread, so the counter needs no locking.
    /// </summary>
    private IEnumerator CosUploadSlice(string url, FileSliceInfo slice)
    {
        int code = -1;
        int retryTimes = 3;
        FileStream stFile = new FileStream(m_LocalVideoPath, FileMode.Open, FileAccess.Read);
        stFile.Seek(slice.offset, SeekOrigin.Begin);
        byte[] buf = new byte[slice.dataSize];
        int ret = stFile.Read(buf, 0, (int)slice.dataSize);
        stFile.Close();

        // A read of zero bytes leaves the slice unsent, which CosSliceDataUpload later counts as a
        // failure.
        if (ret <= 0)
        {
            m_StartedCorutineNum--;
            yield break;
        }

        Stream stInput = new MemoryStream(buf);
        // The hash is computed once, outside the retry loop, because the slice bytes do not change
        // between tries.
        string strMd5 = VodUtil.calStreamShaMd5(stInput);
        stInput.Close();
        stInput = null;

        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { "op", "upload_slice_data" },
            { "session", m_SliceSession },
            { "offset", slice.offset.ToString() },
            { "datamd5", strMd5.ToLower() }
        };

        while (true)
        {
            MemoryStream memStream = new MemoryStream();//实例化MemoryStream对象
            string boundary = "---------------------" + DateTime.Now.Ticks.ToString("x");
            byte[] beginBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            byte[] endBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            //组织数据结构
            StringBuilder postStr = new StringBuilder();
            foreach (string key in data.Keys)
            {
                postStr.Append("\r\n--" + boundary + "\r\n");
                postStr.Append("Content-Disposition: form-data; name=\"" + key + "\"\r\n\r\n");
                postStr.Append(data[key]);
            }

            byte[] postStr1 = System.Text.Encoding.GetEncoding("utf-8").GetBytes(postStr.ToString());
            memStream.Write(postStr1, 0, postStr1.Length);
            memStream.Write(beginBoundary, 0, beginBoundary.Length);

            // Unlike CosRequest, the file part here carries no filename attribute.
            string headerText = "Content-Disposition: form-data; name=\"fileContent\"\r\nContent-Type: application/octet-stream\r\n\r\n";
            byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(headerText);
            memStream.Write(headerbytes, 0, headerbytes.Length);

            //填充文件内容
            memStream.Write(buf, 0, (int)slice.dataSize);
            memStream.Write(endBoundary, 0, endBoundary.Length);

            memStream.Position = 0;
            byte[] tempBuffer = new byte[memStream.Length];//实例化byte对象，长度是MemoryStream对象的长度
            memStream.Read(tempBuffer, 0, tempBuffer.Length);
            memStream.Close();
            
            UnityWebRequest www = UnityWebRequest.Put(url, tempBuffer);
            www.method = "POST";
            www.SetRequestHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
            www.SetRequestHeader("Authorization", m_SliceSign);

            yield return www.Send();
            string response = www.downloadHandler.text;
            www.Dispose();
            www = null;
            
            tempBuffer = null;

            Debug.Log("CosUploadSlice:" + response);

            JSONNode json_ret = null;

            try
            {
                json_ret = JSON.Parse(response);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
            }

            if (json_ret != null)
            {
                //获取返回码
                code = json_ret["code"].AsInt;

                if (code == 0)
                {
                    slice.isSend = 1;
                    break;
                }
            }

            retryTimes--;

            yield return new WaitForSeconds(1.0f);

            if (retryTimes <= 0)
            {
                break;
            }
        }
        

        m_StartedCorutineNum--;

        yield break;
    }

    /// <summary>
    /// Closes the slice session by sending the total file size, with up to 3 tries 1 s apart. It
    /// reports SLICE_FINISH, which CosRequstFinished handles like a finished single-request video.
    /// </summary>
    private IEnumerator CosSliceFinishUpload()
    {
        int code = -1;
        int retryTimes = 3;

        long fileSize = new FileInfo(m_LocalVideoPath).Length;

        string url = GenerateCosPostUrl(m_StorageBucket, m_VideoStoragePath);

        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { "op", "upload_slice_finish" },
            { "filesize", fileSize.ToString() },
            { "session", m_SliceSession }
        };

        while (true)
        {
            MemoryStream memStream = new MemoryStream();//实例化MemoryStream对象
            string boundary = "---------------------" + DateTime.Now.Ticks.ToString("x");
            byte[] endBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            //组织数据结构
            StringBuilder postStr = new StringBuilder();
            foreach (string key in data.Keys)
            {
                postStr.Append("\r\n--" + boundary + "\r\n");
                postStr.Append("Content-Disposition: form-data; name=\"" + key + "\"\r\n\r\n");
                postStr.Append(data[key]);
            }

            byte[] postStr1 = System.Text.Encoding.GetEncoding("utf-8").GetBytes(postStr.ToString());
            memStream.Write(postStr1, 0, postStr1.Length);
            memStream.Write(endBoundary, 0, endBoundary.Length);

            memStream.Position = 0;
            byte[] tempBuffer = new byte[memStream.Length];//实例化byte对象，长度是MemoryStream对象的长度
            memStream.Read(tempBuffer, 0, tempBuffer.Length);
            memStream.Close();
            
            Debug.Log("CosSliceFinishUpload:" + url);
            UnityWebRequest www = UnityWebRequest.Put(url, tempBuffer);
            www.method = "POST";
            www.SetRequestHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
            www.SetRequestHeader("Authorization", m_SliceSign);

            yield return www.Send();
            string response = www.downloadHandler.text;
            www.Dispose();
            www = null;

            tempBuffer = null;

            Debug.Log("CosSliceFinishUpload: " + response);

            JSONNode json_ret = null;

            try
            {
                json_ret = JSON.Parse(response);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
            }

            if (json_ret != null)
            {
                //获取返回码
                code = json_ret["code"].AsInt;

                if (code == 0)
                {
                    break;
                }
            }

            retryTimes--;

            yield return new WaitForSeconds(1.0f);

            if (retryTimes <= 0)
            {
                break;
            }
        }

        m_CosEvent.Invoke(SLICE_FINISH, code == 0 ? true : false);

        yield break;
    }

    /*
	 *  end here
	 */
    //------------util--------------//
    //请求cos服务
    IEnumerator CosRequest(string url, string filePath, long offset, Dictionary<string, string> data, string sign, int type)
    {
        // Reads the whole file into memory, then posts the data fields plus the file as a
        // multipart fileContent part named after the file, retrying up to 3 times 1 s apart. The
        // result goes to m_CosEvent with the caller's type code. CosUploadFile always passes
        // offset 0.
        int code = -1;
        int retryTimes = 3;

        int bufSize;
        FileStream stFile = new FileStream(filePath, FileMode.Open, FileAccess.Read);

        FileInfo fileInfo = new FileInfo(filePath);

        long fileSize = fileInfo.Length;

        stFile.Seek(offset, SeekOrigin.Begin);

        bufSize = (int)fileSize;

        byte[] buf = new byte[bufSize];
        int ret = stFile.Read(buf, 0, bufSize);
        stFile.Close();

        // An empty or unreadable file reports failure at once, without sending a request.
        if (ret <= 0)
        {
            m_CosEvent.Invoke(type, false);
            yield break;
        }
        
        while (true)
        {
            MemoryStream memStream = new MemoryStream();//实例化MemoryStream对象
            string boundary = "---------------------" + DateTime.Now.Ticks.ToString("x");
            byte[] beginBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            byte[] endBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            //组织数据结构
            StringBuilder postStr = new StringBuilder();
            foreach (string key in data.Keys)
            {
                postStr.Append("\r\n--" + boundary + "\r\n");
                postStr.Append("Content-Disposition: form-data; name=\"" + key + "\"\r\n\r\n");
                postStr.Append(data[key]);
            }

            byte[] paramsByte = System.Text.Encoding.GetEncoding("utf-8").GetBytes(postStr.ToString());
            memStream.Write(paramsByte, 0, paramsByte.Length);
            memStream.Write(beginBoundary, 0, beginBoundary.Length);

            string headerText = string.Format("Content-Disposition: form-data; name=\"fileContent\"; filename=\"{0}\"\r\nContent-Type: application/octet-stream\r\n\r\n", fileInfo.Name);
            byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(headerText);
            memStream.Write(headerbytes, 0, headerbytes.Length);

            //填充文件内容
            memStream.Write(buf, 0, bufSize);
            memStream.Write(endBoundary, 0, endBoundary.Length);

            memStream.Position = 0;
            byte[] tempBuffer = new byte[memStream.Length];//实例化byte对象，长度是MemoryStream对象的长度
            memStream.Read(tempBuffer, 0, tempBuffer.Length);
            memStream.Close();
            

            UnityWebRequest www = UnityWebRequest.Put(url, tempBuffer);
            www.method = "POST";
            www.SetRequestHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
            www.SetRequestHeader("Authorization", sign);

            yield return www.Send();
            string response = www.downloadHandler.text;

            www.Dispose();
            www = null;

            postStr = null;
            tempBuffer = null;

            Debug.Log("CosRequest:" + response);

            JSONNode json_ret = null;

            try
            {
                json_ret = JSON.Parse(response);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
            }

            if (json_ret != null)
            {
                //获取返回码
                code = json_ret["code"].AsInt;

                if (code == 0)
                {
                    break;
                }
            }

            retryTimes--;

            yield return new WaitForSeconds(1.0f);

            if (retryTimes <= 0)
            {
                break;
            }
        }

        buf = null;

        m_CosEvent.Invoke(type, code == 0 ? true : false);

        yield break;
    }
    
    //generate vod url
    private string GenerateVodGetUrl(string action, Dictionary<string, object> pars)
    {
        // Adds the common request parameters, then sets Action before GetReqSign so the signature
        // covers it. The returned URL carries pars and the signature. pars is modified in place.
        VodUtil.InitRestComm(pars);
        pars["Action"] = action;
        string signText = VodUtil.GetReqSign(pars);
        string url = VodUtil.GetReqUrl(pars, signText);

        Debug.Log("GenerateVodGetUrl: " + action);

        return url;
    }

    private string GenerateCosPostUrl(string bucketName, string remotePath)
    {
		// Relies on m_StorageRegion and m_StorageAppId from a successful ApplyUpload. The remote
		// path is passed through VodUtil.EncodeRemotePath before being appended.
		string url = "https://" + m_StorageRegion + VodConfig.CosPostHost + VodConfig.CosPostPath + m_StorageAppId + "/" + bucketName + VodUtil.EncodeRemotePath(remotePath);
        return url;
    }

    //计算过期时间
    private long getExpiredTime()
    {
        // Signature expiry, m_ExpiredTime seconds after the time from VodUtil.GetUtcTime.
        return VodUtil.GetUtcTime() + m_ExpiredTime;
    }

	//-----------------------------------------//

	private string m_UploadFileName;

	/// <summary>
	/// Set to true only after a successful ApplyUpload and reported with APPLY_UPLOAD.
	/// </summary>
	private bool m_CanUpladToCOS;
	private string m_StorageAppId;
	private string m_StorageBucket;
	private string m_StorageRegion;
	/// <summary>
	/// Session key from ApplyUpload, which CommitUpload requires.
	/// </summary>
	private string m_VodSessionKey;

	private string m_VideoStoragePath;
	private string m_CoverStoragePath;

	private string m_LocalVideoPath;
	private string m_LocalCoverPath;

	private string m_FileId;
	private string m_VideoUrl;
	private string m_CoverUrl;

	private VodCosEvent m_CosEvent;

	private int m_UploadingProgress;

	/// <summary>
	/// Shared between GenerateSliceInfo, the parallel CosUploadSlice coroutines and the final tally
	/// in CosSliceDataUpload.
	/// </summary>
	private List<FileSliceInfo> m_FileSliceInfoList = new List<FileSliceInfo>();

	/// <summary>
	/// Signature and session id from CosSliceInitUpload, shared by every slice data request and the
	/// finish request.
	/// </summary>
	private string m_SliceSign;
	private string m_SliceSession;
	

	/// <summary>
	/// Creates the event and wires it to CosRequstFinished. If UploadVodFile ran before Start,
	/// m_CosEvent would still be null when VodApplyUpload invokes it.
	/// </summary>
	private void Start()
	{
		this.m_CosEvent = new VodCosEvent();
		this.m_CosEvent.AddListener(CosRequstFinished);
	}
}
