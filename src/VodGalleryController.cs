/*
 * Fetches the play URLs for the videos in one named class of the cloud video service and keeps
 * them in a dictionary keyed by lower-cased file name. Start runs the fetch only when the object
 * tagged uiman reports RegDone. It subscribes CheckVodGalleryResult to GET_VOD_GAlLERY_DONE and
 * launches the GetVodGalleryInfo coroutine. The coroutine makes three rounds of signed GET
 * requests: first all classes, then pages of files in the matching class, then play info for each
 * file. It broadcasts the done message if retries remain. CheckVodGalleryResult starts the whole
 * fetch again until every file that the class reports has its play info, and then unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;
using System;
using System.Linq;
using QCloudAPI_SDK.Center;

public class VodGalleryController : MonoBehaviour {
    [SerializeField] private string m_SecretId = "YOUR_SECRET_ID";
    [SerializeField] private string m_SecretKey = "YOUR_SECRET_KEY";

    [SerializeField] private string m_GalleryClassName = "Preload";

    private bool m_HasFilterClass = false;

    GameObject uiMan;

    /// <summary>
    /// Filled in by ParseAllClassJson only when a class name matches m_GalleryClassName; otherwise
    /// it keeps its default values.
    /// </summary>
    private VodClassInfo m_VodGalleryClassInfo = new VodClassInfo();
    private Dictionary<string, string> m_VodUrlDirectory = new Dictionary<string, string>();

    /// <summary>
    /// Lower-cases the name to match the stored keys and returns null when it is absent; a null
    /// name throws NullReferenceException on ToLower.
    /// </summary>
    public string GetVodUrlByName(string name)
    {
        if(m_VodUrlDirectory.ContainsKey(name.ToLower()))
        {
            return m_VodUrlDirectory[name.ToLower()];
        }else
        {
            return null;
        }
    }

    public void StartGetVodGalleryInfo()
    {
        // vodItemList is null until the first page fetch creates it, hence the check; clearing
        // both collections makes each retry start empty.
        if (m_VodGalleryClassInfo.vodItemList != null)
        {
            m_VodGalleryClassInfo.vodItemList.Clear();
        }
        m_VodUrlDirectory.Clear();

        StartCoroutine(GetVodGalleryInfo());
    }

    void CheckVodGalleryResult()
    {
        // The fetch is complete only when the class reported a positive file count and every listed
        // file got its play info. Example: 12 files, one without play info, trigger another full
        // fetch. A class that is missing or has zero files also counts as a failure.
        if(m_VodGalleryClassInfo.fileNum > 0 && m_VodGalleryClassInfo.vodItemList.Values.All(item => item.playInfoList.Count > 0))
        {
            Debug.Log("CheckVodGalleryResult: Got all vod gallery info tatally " + m_VodUrlDirectory.Count);
            Messenger.RemoveListener("GET_VOD_GAlLERY_DONE", CheckVodGalleryResult);
        }
        else
        {
            Debug.Log("CheckVodGalleryResult: failed, restart getting");
            StartGetVodGalleryInfo();
        }
    }

    // Use this for initialization
    void Start () {
        uiMan = GameObject.FindGameObjectWithTag("uiman");
        // Without the uiman object or with RegDone false, no listener is added and nothing is
        // fetched.
        if(uiMan != null && uiMan.GetComponent<ARPaint_status>().RegDone)
        {
            Messenger.AddListener("GET_VOD_GAlLERY_DONE", CheckVodGalleryResult);
        
            StartGetVodGalleryInfo();
        }
        
	}
	
    IEnumerator GetVodGalleryInfo()
    {
        // Three failed requests end a stage; each stage shares one retry budget across all of its
        // requests rather than one per request.
        int retryTimes = 3;
        JSONNode json_ret = null;
        // Parameters are kept sorted in ordinal key order; DescribeAllClass is sent with none.
        SortedDictionary<string, object> pars = new SortedDictionary<string, object>(StringComparer.Ordinal);

        string url = GenerateVodGetUrl("DescribeAllClass", pars);
        string result;

        do
        {
            UnityWebRequest web_rq = UnityWebRequest.Get(url);
            yield return web_rq.Send();

            if (web_rq.isError)
            {
                Debug.Log(web_rq.error);
                result = null;
            }else
            {
                result = web_rq.downloadHandler.text;
            }
            // The request is aborted and disposed after its text is read; every attempt builds a
            // new one.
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
                    Debug.LogWarning(e);
                }
            }
            else
            {
                json_ret = null;
            }

            // Only a missing or unparsed response uses up a retry; a parsed reply with a nonzero
            // code still ends the loop.
            if (json_ret == null)
            {
                retryTimes--;
            }
        } while (json_ret == null && retryTimes > 0);

        if (json_ret != null)
        {
            ParseAllClassJson(json_ret);
        }


        // True only if ParseAllClassJson found a class whose name equals m_GalleryClassName
        // exactly, with case counted.
        if(m_HasFilterClass)
        {
            int classFileNum = m_VodGalleryClassInfo.fileNum;
            int classId = m_VodGalleryClassInfo.classId;

            m_VodGalleryClassInfo.vodItemList = new SortedList<string, VodItemInfo>();

            retryTimes = 3;
            int totalReqNum = 0;
            int pageNo = 1;
            // Requests pages of 10 files. pageNo advances only when a page returned files, so a
            // failed or empty page is asked for again, using up a retry. Example: fileNum 23 gives
            // pages 1, 2 and 3 returning 10, 10 and 3 files, which brings totalReqNum to 23.
            do
            {
                pars.Clear();
                pars.Add("classId", classId);
                pars.Add("orderby", 1);
                pars.Add("pageNo", pageNo);
                pars.Add("pageSize", 10);
                url = GenerateVodGetUrl("DescribeVodInfo", pars);

                UnityWebRequest web_rq = UnityWebRequest.Get(url);
                yield return web_rq.Send();

                if (web_rq.isError)
                {
                    Debug.Log(web_rq.error);
                    result = null;
                }
                else
                {
                    result = web_rq.downloadHandler.text;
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
                        Debug.LogWarning(e);
                        json_ret = null;
                    }
                }
                else
                {
                    json_ret = null;
                }

                if (json_ret == null)
                {
                    retryTimes--;
                }
                else
                {
                    int tmpNum = ParseClassVodJson(m_VodGalleryClassInfo, json_ret);

                    if(tmpNum > 0)
                    {
                        pageNo++;
                        totalReqNum += tmpNum;
                    }
                    else
                    {
                        retryTimes--;
                    }
                }
            } while (totalReqNum < classFileNum && retryTimes > 0);

            // Play info is fetched only if the pages added up to the exact file count.
            if (totalReqNum == classFileNum)
            {
                foreach (VodItemInfo item in m_VodGalleryClassInfo.vodItemList.Values)
                {
                    pars.Clear();
                    pars.Add("fileId", item.fileId);

                    url = GenerateVodGetUrl("GetVideoInfo", pars);

                    UnityWebRequest web_rq = UnityWebRequest.Get(url);
                    yield return web_rq.Send();

                    if (web_rq.isError)
                    {
                        Debug.Log(web_rq.error);
                        result = null;
                    }
                    else
                    {
                        result = web_rq.downloadHandler.text;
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
                            Debug.LogWarning(e);
                            json_ret = null;
                        }
                    }
                    else
                    {
                        json_ret = null;
                    }


                    if (json_ret != null)
                    {
                        // A code of 0 means the reply is valid; other codes leave this item
                        // without play info.
                        int code = json_ret["code"].AsInt;
                        if (code == 0)
                        {
                            for (int i = 0; i < json_ret["transcodeInfo"]["transcodeList"].Count; i++)
                            {
                                VodItemPlayInfo itemUrl = new VodItemPlayInfo();
                                itemUrl.playUrl = json_ret["transcodeInfo"]["transcodeList"][i]["url"].Value;
                                itemUrl.definition = json_ret["transcodeInfo"]["transcodeList"][i]["definition"].AsInt;

                                item.playInfoList.Add(itemUrl);

                                // Every transcode goes into playInfoList, but only the first one
                                // with definition above 0 becomes the dictionary URL for that
                                // lower-cased name; the ContainsKey check also skips names that
                                // differ only in case.
                                if(itemUrl.definition > 0 && !m_VodUrlDirectory.ContainsKey(item.fileName.ToLower()))
                                {
                                    m_VodUrlDirectory.Add(item.fileName.ToLower(), itemUrl.playUrl);
                                }
                            }
                        }
                    }
                }
            }
        }


        // retryTimes reflects only the last stage that ran. If the class stage used all three
        // retries, nothing is broadcast, so CheckVodGalleryResult does not restart the fetch.
        if (retryTimes > 0)
        {
            Messenger.Broadcast("GET_VOD_GAlLERY_DONE");
        }
    }

    /// <summary>
    /// Builds a new QCloudAPIModuleCenter for each call, using the VodGet module, GET and region
    /// gz, from the serialized key fields; the string returned by Call is used directly as the
    /// request URL.
    /// </summary>
    private string GenerateVodGetUrl(string action, SortedDictionary<string, object> pars)
    {
        SortedDictionary<string, object> config = new SortedDictionary<string, object>(StringComparer.Ordinal);

        config["SecretId"] = m_SecretId;
        config["SecretKey"] = m_SecretKey;

        config["RequestMethod"] = "GET";
        config["DefaultRegion"] = "gz";

        QCloudAPIModuleCenter center = new QCloudAPIModuleCenter(new QCloudAPI_SDK.Module.VodGet(), config);

        return center.Call(action, pars);
    }

    /// <summary>
    /// Scans every class in data only when code is 0; if several classes match the name, the last
    /// one wins.
    /// </summary>
    private void ParseAllClassJson(JSONNode json)
    {
        if (json["code"].AsInt == 0)
        {
            for (int i = 0; i < json["data"].Count; i++)
            {
                int id = json["data"][i]["info"]["id"].AsInt;
                string name = json["data"][i]["info"]["name"].Value;
                int number = json["data"][i]["info"]["file_num"].AsInt;

                Debug.Log("class: id=" + id + " name=" + name + " fileNum=" + number);

                if(m_GalleryClassName.Equals(name))
                {
                    m_HasFilterClass = true;
                    m_VodGalleryClassInfo.classId = id;
                    m_VodGalleryClassInfo.className = name;
                    m_VodGalleryClassInfo.fileNum = number;
                }
            }
        }
    }

    /// <summary>
    /// Returns how many entries fileSet held, or 0 when code is nonzero, and the caller uses that
    /// count to move to the next page. A fileName already present keeps its first entry, for example
    /// when two files share a name or the same file arrives on two pages.
    /// </summary>
    private int ParseClassVodJson(VodClassInfo classInfo, JSONNode json)
    {
        int fileNum = 0;

        if (json["code"].AsInt == 0)
        {
            fileNum = json["fileSet"].Count;
            for (int i = 0; i < fileNum; i++)
            {
                string key = json["fileSet"][i]["fileName"].Value;
                if (classInfo.vodItemList.ContainsKey(key))
                {
                    continue;
                }
                VodItemInfo itemInfo = new VodItemInfo();

                classInfo.vodItemList.Add(key, itemInfo);

                itemInfo.className = classInfo.className;
                itemInfo.fileId = json["fileSet"][i]["fileId"].Value;
                itemInfo.fileName = key;
                itemInfo.fileSize = json["fileSet"][i]["size"].AsInt;
                itemInfo.fileDuration = json["fileSet"][i]["duration"].AsInt;
                itemInfo.fileStatus = json["fileSet"][i]["status"].AsInt;
                itemInfo.imageUrl = json["fileSet"][i]["imageUrl"].Value;
                itemInfo.playInfoList = new List<VodItemPlayInfo>();
            }
        }

        return fileNum;
    }
}
