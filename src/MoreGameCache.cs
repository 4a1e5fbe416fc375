using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Download Api from server
/// Create object contain data that server api returned.
/// </summary>
/// Api return array item, each item of array has: id, icon, name, description, link
public class MoreGameCache : MonoSingleton<MoreGameCache>
{
    /// <summary>
    /// send Call server api
    /// </summary>
    [Header("More game source")]
    public string urlAPIAndroid;
    /// <summary>
    /// The fetched JSON must match MoreGameData: a top-level "data" array and a "status" number.
    /// </summary>
    public string urlAPIiOS;

    /// <summary>
    /// run time, data will hold and client use this data
    /// </summary>
    [Header("run-time variables, let them act themselve!")] public MoreGameData datas;
    public bool isDone = false;
    private MoreGameItem[] items;

    #region class define

    /// <summary>
    /// Class defind, each item of array api
    /// </summary>
    [System.Serializable]
    public class MoreGameModel
    {
        public int id;
        public string name;
        public string icon;
        public string description;
        public string link;
    }

    /// <summary>
    /// last sever api return Array data
    /// to create each item is array of api return
    /// </summary>
    [System.Serializable]
    public class MoreGameData
    {
        public List<MoreGameModel> data;
        public int status;

        public MoreGameData()
        {
            data = new List<MoreGameModel>();
        }
    }

    /// <summary>
    /// In this script will return to client if client want to use this cache
    /// This just a small data, which help convinient to convert from MoreGameData object
    /// and provide convinient usage of data to client
    /// </summary>
    public class MoreGameItem
    {
        public int id;
        public string name;
        public Sprite icon;
        public string description;
        public string link;
    }

    #endregion

    void Start()
    {
        StartCoroutine(GetData());
    }

    public IEnumerator GetData()
    {
#if UNITY_IOS
        WWW www = new WWW(urlAPIiOS);
#else
        WWW www = new WWW(urlAPIAndroid);
#endif
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            // On a request error, the cache becomes one placeholder item with no icon and an empty
            // link.
            items = new MoreGameItem[1];
            items[0] = new MoreGameItem()
            {
                id = 0,
                name = "404 Link has expired",
                icon = null,
                description = "The link provided by the publisher was expired",
                link = string.Empty
            };
            isDone = true;
            yield break;
        }
        string dataString = www.text;
        datas = JsonUtility.FromJson<MoreGameData>(dataString);
        // Entries stay null until GetDataItem reaches them, so a reader that doesn't wait for
        // isDone can see nulls at the end of the array.
        items = new MoreGameItem[datas.data.Count];
        StartCoroutine(GetDataItem());
    }

    public IEnumerator GetDataItem()
    {
        List<MoreGameModel> lst = datas.data;
        for (int i = 0; i < lst.Count; i++)
        {
            items[i] = new MoreGameItem()
            {
                id = lst[i].id,
                name = lst[i].name,
                description = lst[i].description,
                link = lst[i].link
            };
            // Icons download one after another. Each yield waits for the previous download, so
            // items fill in list order.
            WWW www = new WWW(lst[i].icon);
            yield return www;

            // The rect covers the whole downloaded texture. Pivot (0,0) is the sprite's
            // bottom-left corner. Each read of www.texture makes a new texture, so it is read once.
            Texture2D texture = www.texture;
            items[i].icon = Sprite.Create(
                    texture,
                    new Rect(0, 0, texture.width, texture.height),
                    Vector2.zero
                );
        }
        // Set only after every icon is loaded; on a request error GetData sets it with the single
        // placeholder entry.
        isDone = true;
    }

    /// <summary>
    /// Returns null until GetData has either failed or parsed a response.
    /// </summary>
    public MoreGameItem[] GetCache()
    {
        return items;
    }
}
