/*
 * Builds a list of other games from a web server and caches each entry's image bytes on disk, so
 * later runs only download what changed. Start hides the pooled tiles and runs MGPanelMaster,
 * which calls the steps in a fixed order: fetch the server list, load the cache file, drop cached
 * games the server no longer lists, find new or newer server entries, download their images,
 * rewrite the cache, reload it, then fill one MGElement per cached game. mySerwerData and
 * myClientData carry the state between these steps. Each step also writes progress to
 * testConsoleText, so that field must be assigned.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;
using System.IO;


public class MGPanelController : MonoBehaviour{
    public RawImage testRawImage;
    public Text testConsoleText;
    public RuntimePlatform testPlatform;
    /// <summary>
    /// Full path of the JSON cache file under persistentDataPath. It is set in Awake, before any
    /// coroutine reads or writes the cache.
    /// </summary>
    private string cachedDataPath;

    /// <summary>
    /// Pool of tiles reused across refreshes. GetFreeElement appends a new instance here when every
    /// tile is active.
    /// </summary>
    public List<MGElement> elementsList;
    public Transform elementsTransform;
    public MGElement elementPref;

    private Vector2 screenSize;
    private WebTask lastWebTask;
    private WWW curentRequest;

    private GameServerDataMass mySerwerData;
    private GameClientDataMass myClientData;
    /// <summary>
    /// This flag is set only after a server reply has been parsed, and MGPanelMaster loops on it.
    /// </summary>
    bool myServerDataReady;
    [SerializeField]
    string serverURL = "http://games.example/Games/games.php";
    string cahceFileName = "cachedgamesdata.nr";

    string currentEror;

    void Awake()
    {
        switch (Application.platform)
        {
               case RuntimePlatform.Android:
                cachedDataPath = Application.persistentDataPath + "/" + cahceFileName;
                   break;
               case RuntimePlatform.IPhonePlayer:
                 cachedDataPath = Application.persistentDataPath + "/" + cahceFileName;
                   break;
               default:
                 cachedDataPath = Application.persistentDataPath + "/" + cahceFileName;
                   break;
        }
    }

    void Start()
    {
        HideAllMGElements();
        StartCoroutine(MGPanelMaster());
    }

    public void IniciateMGPanel()
    {       
        screenSize = new Vector2(Screen.width, Screen.height);  
    }

    public void StartTest()
    {
        StartCoroutine(MGPanelMaster());
    }

    public void TestClearCache()
    {
                  Caching.CleanCache();
                testConsoleText.text = "Cahce is cleared \n" + testConsoleText.text;
    }

    IEnumerator MGPanelMaster()
    {
        // A failed request leaves the flag false, so the request is sent again at once with no
        // wait. Nothing after this loop runs until the server answers.
        myServerDataReady = false;
        while (myServerDataReady == false)
        {
        yield return StartCoroutine(GetNewGamesFromSerwer());
        }
        Debug.Log("-----Will start GetCachedGames");
        testConsoleText.text = "-----Will start GetCachedGames \n" + testConsoleText.text;
        yield return StartCoroutine(GetCachedGames());
        Debug.Log("-----Will clear CachedGames");
        testConsoleText.text = "-----Will clear CachedGame \n" + testConsoleText.text;
        // Stale cached entries are removed first, so the diff below and the final UI only see
        // games the server still lists.
        myClientData = FilterGames(mySerwerData,myClientData);
        Debug.Log("-----Will start GetDistData");
        testConsoleText.text = "-----Will start GetDistData \n" + testConsoleText.text;
        GameServerDataMass needData = GetDistData(mySerwerData,myClientData);
        Debug.Log("-----Will start DownloadAndCacheData");
        testConsoleText.text = "-----Will start DownloadAndCacheData \n" + testConsoleText.text;
        yield return StartCoroutine(DownloadAndCacheData(needData));
        Debug.Log("-----Will start GetCachedGames");
        testConsoleText.text = "-----Will start GetCachedGames \n" + testConsoleText.text;
        // Reading the file again replaces myClientData with the content DownloadAndCacheData has
        // just written.
        yield return StartCoroutine(GetCachedGames());   
        Debug.Log("-----Will start WriteDataToUIPanel "+myClientData.gsdMass.Count);
        testConsoleText.text = "-----Will start WriteDataToUIPanel \n" + testConsoleText.text;
        WriteDataToUIPanel(myClientData);
    }

    IEnumerator GetNewGamesFromSerwer()
    {
        WWWForm formGetNewGames = new WWWForm();
        formGetNewGames.AddField("ReqTupe", "TestNewGamesForPlatform");

        // In the editor the Platform field comes from testPlatform, so the list for a device
        // platform can be requested without building for that device.
        if(Application.isEditor)
        {
            formGetNewGames.AddField("Platform",testPlatform.ToString());
        }
        else
        {
            formGetNewGames.AddField("Platform", Application.platform.ToString());
        }

        var newRequest = new WWW(serverURL, formGetNewGames);
        yield return newRequest;

        if (newRequest.error != null)
        {
            currentEror = newRequest.error;
            Debug.Log("Error downloaded games data");
            yield break;
        }

        string jsonData = newRequest.text;
        // Every backslash is stripped before parsing, so an escaped slash such as \/ inside a link
        // becomes a plain /. The text must then parse as an object with a gsdMass array whose
        // items have string Id, Name, Version, Sprite and Link fields.
        jsonData = jsonData.Replace("\\", string.Empty);
                testConsoleText.text = "My jsData " + jsonData + " \n" + testConsoleText.text;
       mySerwerData = JsonUtility.FromJson<GameServerDataMass>(jsonData);
       myServerDataReady = true;
    }

    IEnumerator GetCachedGames()
    {
        // With no cache file the client list starts empty, so every server entry counts as missing
        // and is downloaded.
        if (!File.Exists(cachedDataPath))
        {
            myClientData = new GameClientDataMass();
            Debug.Log("Cached games file not found");
            testConsoleText.text = "Cached games file not found \n" + testConsoleText.text;
            yield break;
        }

        // A path containing a URL scheme is read through WWW instead of the file API.
        if (cachedDataPath.Contains("://"))
        {
            var www = new WWW(cachedDataPath);
            yield return www;
            string cachedData = www.text;
            myClientData = JsonUtility.FromJson<GameClientDataMass>(cachedData);
            Debug.Log("Cached games file data android: ");
            testConsoleText.text = "Cached games file data android \n" + testConsoleText.text;
            yield break;
        }
        else
        {
        string cachedData = File.ReadAllText(cachedDataPath);
        myClientData = JsonUtility.FromJson<GameClientDataMass>(cachedData);
        }          

        Debug.Log("Cached games file data: ");
        testConsoleText.text = "Cached games file data get \n" + testConsoleText.text;
    }

    GameClientDataMass FilterGames(GameServerDataMass serverData, GameClientDataMass clientData)
    {
        // The loop walks by index because it removes items as it goes, and i-- re-checks the slot
        // that the next item shifts into. Example: with cache [A,B,C] and only C on the server, it
        // removes A at index 0, steps back, removes B at index 0, then keeps C. The same list
        // instance is changed and returned.
        for (int i = 0; i < clientData.gsdMass.Count; i++)
        {
            bool isData = false;
            foreach (var item in serverData.gsdMass)
            {
                if (item.Name == clientData.gsdMass[i].Name)
                { isData = true; }
            }
            if (isData == false)
            {
                clientData.gsdMass.RemoveAt(i);
                i--;
            }
        }
        return clientData;
    }

    GameServerDataMass GetDistData(GameServerDataMass serverData, GameClientDataMass clientData)
    {
        Debug.Log("serverData: " + serverData.gsdMass.Count + " vs client data: " + clientData.gsdMass.Count);

        GameServerDataMass needData = new GameServerDataMass();
        foreach (var serverItem in serverData.gsdMass)
        {
            bool isPresent = false;
            foreach (var clientItem in clientData.gsdMass)
            {
                // An entry counts as present only if a cached game has the same Name and a version
                // at least as high as the server's. Versions are compared as floats, so "1.10"
                // parses to 1.1 and is older than "1.9". An unparsable server version becomes 0,
                // so any cached copy of that game counts as current.
                if (serverItem.Name == clientItem.Name && StringToFloat(serverItem.Version) <= clientItem.Version)
                {
                    isPresent = true;
                }
            }
            // The running game's own entry, matched by Application.productName, is never fetched
            // just because it is uncached. It is added only when the installed version is lower,
            // for example installed "1.0" against server "1.2".
            if (isPresent == false && Application.productName != serverItem.Name)
            {
                needData.gsdMass.Add(serverItem);
            }
            if (Application.productName == serverItem.Name && StringToFloat(Application.version) < StringToFloat(serverItem.Version))
            {
                needData.gsdMass.Add(serverItem);
            }
        }
        return needData;
    }

    IEnumerator DownloadAndCacheData(GameServerDataMass needData)
    {
        foreach (var data in needData.gsdMass)
        {
            // Sprite holds the image URL. Requests run one at a time, in list order.
            var www = new WWW(data.Sprite);
            yield return www;

            // A failed image leaves that game out of the cache, so the next run finds it missing
            // and tries again.
            if (www.error != null)
            {
                Debug.Log("Error downloaded and cache games data");
                testConsoleText.text = "Error downloaded and cache games data \n" + testConsoleText.text;
                continue;
            }

            Debug.Log("Will add element to cache: ");
            AddElementToCache(data, www);
        }

        // The file is rewritten once after the loop, even when nothing was downloaded, so it also
        // records the removals made by FilterGames.
        WriteCacheDataToMemory(myClientData);
    }

    void WriteCacheDataToMemory(GameClientDataMass myClientData)
    {
        string json = JsonUtility.ToJson(myClientData);

        // CreateText replaces any existing file, so the cache only ever holds the latest JSON.
        StreamWriter cacheWriter = File.CreateText(cachedDataPath);
        cacheWriter.Write(json);
        cacheWriter.Close();
        Debug.Log("Cache data writed to device: ");
        testConsoleText.text = "Cache data writed to device \n" + testConsoleText.text;
    }

    void AddElementToCache(GameServerData gsd, WWW downloadedImage)
    {

        GameClientData clientData = new GameClientData();

        // int.Parse throws on an Id that is not a whole number. That ends this coroutine before
        // the cache file is written.
        clientData.Id = int.Parse(gsd.Id);
        clientData.Name = gsd.Name;
        clientData.Version = StringToFloat(gsd.Version);
        clientData.Link = gsd.Link;
        clientData.spriteBytes = downloadedImage.bytes;
        Debug.Log("Added element to cache: " + clientData.Name);
        // Any earlier entry with the same Name is removed first, so an update replaces the old
        // copy and each name appears once.
        myClientData.gsdMass.RemoveAll(cached => cached.Name == clientData.Name);
        myClientData.gsdMass.Add(clientData);
    }

    void WriteDataToUIPanel(GameClientDataMass myClientData)
    {
        // All tiles are marked free first, so GetFreeElement hands them out again from the start
        // of the pool.
        HideAllMGElements();
       Debug.Log("My client data write to UI count " + myClientData.gsdMass.Count);
       foreach (var element in myClientData.gsdMass)
        {
            MGElement currentMGE = GetFreeElement();

            MGElementData clientData = new MGElementData();
            clientData.gameName = element.Name;
            clientData.gameLink = element.Link;

            // LoadImage resizes this 1x1 placeholder to the size of the decoded image, and the
            // sprite covers the whole texture with a centred pivot. testRawImage ends up showing
            // the last image loaded.
            Texture2D loadedTexture = new Texture2D(1,1);
            loadedTexture.LoadImage(element.spriteBytes);
            testRawImage.texture = loadedTexture;
            Sprite loadedSprite = Sprite.Create(loadedTexture, new Rect(0, 0,loadedTexture.width,loadedTexture.height), new Vector2(0.5f, 0.5f));
            clientData.gameFace = loadedSprite;
            currentMGE.SetInfo(clientData);
        }        
    }

    float StringToFloat(string data)
    {
        float version = 0;
        // Invariant culture makes "1.5" parse with a dot on any device locale. When parsing fails,
        // TryParse leaves 0, so bad text reads as version 0.
        float.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out version);
        return version;
    }

    MGElement GetFreeElement()
    {
        // Returns the first inactive tile. A tile counts as busy from SetInfo until HideMe.
        foreach (var item in elementsList)
        {
            if(item.activity == false)
            {
                return item;
            }
        }
        MGElement lastMGE =  Instantiate(elementPref);
        Transform lastMGT = lastMGE.transform;
        // SetParent keeps the world transform by default, so localScale is reset to one after
        // parenting to the layout.
        lastMGT.SetParent(elementsTransform);
        lastMGT.localScale = Vector3.one;
        elementsList.Add(lastMGE);
        return lastMGE;
    }

    void HideMGElement(MGElement mgElement)
    {
        mgElement.HideMe();
    }

    void HideAllMGElements()
    {
        foreach (var mge in elementsList)
        {
            mge.HideMe();
        }
    }
}

/// <summary>
/// Server form of one game, with every field a string. AddElementToCache converts Id and Version
/// when it stores the game.
/// </summary>
[Serializable]
public class GameServerData
{
    public string Id;
    public string Name;
    public string Version;
    public string Sprite;
    public string Link;
} 

/// <summary>
/// gsdMass is the key that both the server reply and the cache file must use for the list.
/// </summary>
[Serializable]
public class GameServerDataMass
{
    public List<GameServerData> gsdMass = new List<GameServerData>();
}

/// <summary>
/// Cached form of one game: Version as a parsed float, plus the raw downloaded image bytes that
/// WriteDataToUIPanel turns into a sprite.
/// </summary>
[Serializable]
public class GameClientData
{
    public int Id;
    public string Name;
    public float Version;
    public byte[] spriteBytes;
    public string Link;
}

[Serializable]
public class GameClientDataMass
{
    public List<GameClientData> gsdMass = new List<GameClientData>();
}
