/*
 * Holds localized text keyed by ID, loaded from Strings assets in Resources, and resolves lookups
 * with simple token substitution. LoadDataFile replaces the table for one language, and
 * LoadDataFileAdditive adds another asset on top. GetString returns the text with one {ITEM:n}
 * token and one {STR:key} token filled in.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringManager
{
	public Dictionary<string, string> strings = new Dictionary<string, string>();
    private string[] fileNames;

    public StringManager(string[] fileNames)
    {
        this.fileNames = fileNames;
    }

    public void LoadDataFile(Language language)
    {
        // fileNames is indexed by the Language value. A null array or an empty entry leaves the
        // current table untouched.
        var fname = fileNames != null ? fileNames[(int)language] : string.Empty;
        if (string.IsNullOrEmpty(fname))
            return;

        strings.Clear();

		Strings data = Resources.Load (fname, typeof(Strings)) as Strings;
		if (data != null) {
			for (int i = 0; i < data.dataArray.Length; ++i) {
				// Dictionary.Add throws on a repeated ID, so IDs must be unique within the asset.
				strings.Add (data.dataArray [i].ID, data.dataArray [i].TEXT);
			}
		}
	}

    public void LoadDataFileAdditive(string fname)
    {
        if (string.IsNullOrEmpty(fname))
            return;
        
        Strings data = Resources.Load(fname, typeof(Strings)) as Strings;
        if (data != null)
        {
            for (int i = 0; i < data.dataArray.Length; ++i)
            {
                // The table is not cleared first, so these IDs must not repeat any already loaded.
                strings.Add(data.dataArray[i].ID, data.dataArray[i].TEXT);
            }
        }

    }

    /// <summary>
    /// These working values are static and shared by every instance, so each call overwrites them.
    /// </summary>
    private static string buffer = null;
    private static string dest = null;
    private static string val = null;
    private static int i, j;
    private static ItemInfo itemInfo = null;
    public string GetString(string id)
    {
        if (string.IsNullOrEmpty(id))
            return string.Empty;

        // An unknown id comes back as the text itself.
        buffer = (strings.ContainsKey(id) == true ? strings[id] : id);

        // Only the first {ITEM: token is resolved, though Replace swaps every copy of that exact
        // token text. Example: "Get {ITEM:12}" skips the 6 prefix characters to give val "12",
        // which becomes the item's name or (unknown).
        if ((i = buffer.IndexOf("{ITEM:")) > -1)
        {
            if ((j = buffer.IndexOf("}", i)) > -1) {
                dest = buffer.Substring(i, j - i + 1);
                val = buffer.Substring(i+6, j - i - 6);

                itemInfo = Global.itemManager.GetItemInfo(GameHelper.ToInt(val));

                buffer = buffer.Replace(dest, itemInfo != null ? itemInfo.name : "(unknown)");
            }
        }

        // Works like the item case but skips the 5 characters of {STR:. The stored text is
        // inserted without any further token expansion.
        if ((i = buffer.IndexOf("{STR:")) > -1)
        {
            if ((j = buffer.IndexOf("}", i)) > -1) {
                dest = buffer.Substring(i, j - i + 1);
                val = buffer.Substring(i+5, j - i - 5);

                buffer = buffer.Replace(dest, (strings.ContainsKey(val) == true? strings[val] : "(unknown)" ));
            }
        }

        return buffer;
    }

    public bool IsExistString(string id)
	{
		if (string.IsNullOrEmpty (id))
			return false;

		return strings.ContainsKey(id);
	}
}
