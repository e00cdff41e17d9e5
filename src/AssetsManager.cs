/*
 * Keeps a list of downloadable asset bundles described in XML and loads each one either from the
 * web or from a local cache. Start reads the XML from PlayerPrefs, seeding PlayerPrefs from
 * localXML on first run. It then deserializes the XML into AssetType entries, and Initialize wraps
 * each entry in an AssetTypeMono, so later calls address bundles by list index. LoadAsset
 * downloads a bundle from its link, loads the GameObject named by its label, saves the bytes under
 * persistentDataPath and reports through downloadResultEvent. LoadAssetFromLocal reads that saved
 * file back the same way, and checkIfExists and deleteLocalData work on the same file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

public class AssetsManager : MonoBehaviour 
{
    /// <summary>
    /// Bundle list read from localXML at Start; Initialize copies each entry into an AssetTypeMono.
    /// </summary>
    public AssetType[] current_asset_bundles;
    public AssetType[] online_asset_bundles;
    public string online_XML_URL = "http://www.assets-host.example/OnlineAssets/OnlineAssetProject/Android/AssetVersions.txt";

    [SerializeField]
    public List<AssetType> asset_bundles = new List<AssetType>();
    [SerializeField]
    public List<AssetTypeMono> asset_bundles_temp = new List<AssetTypeMono>();
    public AssetBundle[] AssetBundles;
    public string localXML;

    public bool isInitialized;

    public delegate void DownloadResult(DownloadResultData result);
    /// <summary>
    /// Raised once per load attempt: with success false and no asset on failure, or with the loaded
    /// GameObject and success true otherwise.
    /// </summary>
    public event DownloadResult downloadResultEvent;

    public AssetBundle assetBundle;

    /// <summary>
    /// Gains a newline-prefixed line at each step of a download and save.
    /// </summary>
    public string status;

    public bool flag;

    /// <summary>
    /// Download progress from 0 to 100, updated each frame while a web load runs.
    /// </summary>
    public float percentage;

    public CheckResult checkIfExists(int index)
    {
        // Local copies live at persistentDataPath/assets/<label>.assetBundles; LoadAssetFromLocal,
        // deleteLocalData and SaveDownloadedAsset build the same path.
        string fullPath = Application.persistentDataPath + "/assets/" + asset_bundles_temp[index].label + ".assetBundles";
        Debug.Log("Path:" + fullPath);
        if (System.IO.File.Exists(fullPath))
        {
            return CheckResult.downloaded; 
        }
        else
        {
            return CheckResult.not_downloaded;
        }
    }

    public bool deleteLocalData(int index)
    {
        string fullPath = Application.persistentDataPath + "/assets/" + asset_bundles_temp[index].label + ".assetBundles";
        // File.Delete does not throw for a missing file, so that case returns true; any exception
        // returns false.
        try
        {
            System.IO.File.Delete(fullPath);
        }
        catch (System.Exception)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads XML into T with XmlSerializer; Start uses it to turn localXML into the AssetType
    /// array.
    /// </summary>
    public static T Deserialize<T>(string xml)
    {
        var result = default(T);
        var serializer = new XmlSerializer(typeof(T));
        using (TextReader sr = new StringReader(xml))
        {
            result = (T)serializer.Deserialize(sr);
        }

        return result;
    }

    public IEnumerator downloadWhatsRequired()
    {
        yield return null;
    }

    public void Initialize()
    {
        // Start calls this once; each call adds a fresh component per entry and appends it.
        foreach (AssetType at in current_asset_bundles)
        {
            AssetTypeMono mono = gameObject.AddComponent<AssetTypeMono>();
            mono.setValues(at);
            asset_bundles_temp.Add(mono);
        }
        isInitialized = true;
    }
	
    public IEnumerator LoadAsset(int i)
    {
        status += "\nload:" + asset_bundles_temp[i].link;
        DownloadResultData result = new DownloadResultData();
        result.id = i;
        WWW req = new WWW(asset_bundles_temp[i].link);
        // Polls each frame instead of yielding the request, so percentage can track progress.
        while(!req.isDone)
        {
            percentage = req.progress * 100;
            yield return null;
        }
        
        
        // On error the event fires with the default failure result, and then the coroutine throws,
        // which ends it.
        if (req.error != null)
        {
            status += "\nAsset loading Error";
            if (downloadResultEvent != null)
            {
                downloadResultEvent.Invoke(result);
            }
            string error = req.error;
            req.Dispose();
            throw new Exception("WWW download had an error:" + error);
        }
        
        status += "\ndownload complete" + req.isDone;

        AssetBundle bundle = req.assetBundle;
        assetBundle = bundle;
        status += "\nloaded from web";
        // The GameObject named by the label is loaded before saving, so request.asset is ready
        // when the success event fires.
        AssetBundleRequest request = bundle.LoadAsync(asset_bundles_temp[i].label, typeof(GameObject));
        yield return request;

        // A failed save is reported as a failure even though the asset has already loaded, and the
        // bundle is released without a local copy being kept.
        if (!SaveDownloadedAsset(req, asset_bundles_temp[i].label))
        {
            if (downloadResultEvent != null)
            {
                downloadResultEvent.Invoke(result);
            }
            bundle.Unload(false);
            req.Dispose();
            yield break;
        }

        status += "\nAsset loaded" + asset_bundles_temp[i].label;
        flag = true;
        if (downloadResultEvent != null)
        {
            result.asset = (GameObject)request.asset;
            result.success = true;
            downloadResultEvent.Invoke(result);
        }
        // Unload(false) frees the bundle data but keeps objects already loaded from it, so
        // result.asset stays usable by event handlers.
        bundle.Unload(false);
        req.Dispose();
    }

    public IEnumerator LoadAssetFromLocal(int index)
    {
        DownloadResultData result = new DownloadResultData();
        result.id = index;
        string URL = "file://" + Application.persistentDataPath + "/assets/" + asset_bundles_temp[index].label + ".assetBundles";
        
        WWW req = new WWW(URL);
        yield return req;
        if(req.error != null)
        {
            if (downloadResultEvent != null)
            {
                downloadResultEvent.Invoke(result);
            }
            string error = req.error;
            req.Dispose();
            throw new Exception("WWW download had an error:" + error);
        }

        AssetBundle bundle = req.assetBundle;

        AssetBundleRequest request = bundle.LoadAsync(asset_bundles_temp[index].label, typeof(GameObject));
        yield return request;

        if (downloadResultEvent != null)
        {
            result.asset = (GameObject)request.asset;
            result.success = true;
            downloadResultEvent.Invoke(result);
        }

        bundle.Unload(false);
        req.Dispose();
    }

    public bool SaveDownloadedAsset(WWW request, string asset_name)
    {
        try
        {
            status += "\nEntered save";
            // Creates the assets folder on the first save.
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/assets/"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/assets/");
                status += "\ncreate new folder";
            }

            string fullPath = Application.persistentDataPath + "/assets/" + asset_name + ".assetBundles";
            byte[] bytes = request.bytes;
            status += "\n before write";
            // Overwrites any earlier copy with the same label.
            System.IO.File.WriteAllBytes(fullPath, bytes);
            status += "\n after write";
            Debug.Log("Saved to local");
            return true;
        }
        catch (System.Exception)
        {
            // Any IO failure returns false instead of throwing, and LoadAsset treats that as a
            // failed load.
            return false;
        }
    }

    /// <summary>
    /// Does the reverse of Deserialize, writing the object's runtime type as XML text.
    /// </summary>
    public static string Serialize(object obj)
    {
        var sb = new StringBuilder();
        var serializer = new XmlSerializer(obj.GetType());
        using (TextWriter writer = new StringWriter(sb))
        {
            serializer.Serialize(writer, obj);
        }

        return sb.ToString();
    }

    // Use this for initialization
    void Start () 
    {
        // PlayerPrefs must be loaded or seeded before deserializing, so that a stored list
        // overrides the serialized localXML.
        syncLocalXML(false);
        this.current_asset_bundles = AssetsManager.Deserialize<AssetType[]>(localXML);
        Initialize();
    }
    /// <summary>
    /// Passing true saves localXML under the key XMLString; passing false loads the stored string
    /// if it exists, and otherwise seeds the key with the current localXML so later runs read it
    /// back.
    /// </summary>
    public void syncLocalXML(bool store = false)
    {
        if(store)
        {
            PlayerPrefs.SetString("XMLString", localXML);
        }
        else
        {
            if (PlayerPrefs.HasKey("XMLString"))
            {
                localXML = PlayerPrefs.GetString("XMLString");
            }
            else
            {
                PlayerPrefs.SetString("XMLString", localXML);
            }
        }
    }
	// Update is called once per frame
	void Update () 
    {
	}
}
