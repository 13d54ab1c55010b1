using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI sprites that code asks for by name, listed in the data file "Datas/SpriteList" with their
/// Resources paths. Loaded sprites are cached until Release.
/// </summary>
public class SpriteListData : ScriptableObject
{
    [System.Serializable]
    public class SpriteEntry
    {
        public string name;
        public string path;
    }

    public SpriteEntry[] sprites;

    private static Dictionary<string, Sprite> mCache = new Dictionary<string, Sprite>();
    private static SpriteListData mList;

    /// <summary>
    /// Null for a name the list does not hold.
    /// </summary>
    public static Sprite GetSprite(string name)
    {
        Sprite sprite;
        if (mCache.TryGetValue(name, out sprite))
        {
            return sprite;
        }
        if (mList == null)
        {
            mList = Resources.Load<SpriteListData>("Datas/SpriteList");
        }
        foreach (SpriteEntry entry in mList.sprites)
        {
            if (entry.name == name)
            {
                sprite = Resources.Load<Sprite>(entry.path);
                mCache[name] = sprite;
                return sprite;
            }
        }
        return null;
    }

    public static void Release()
    {
        mCache.Clear();
        mList = null;
    }
}
