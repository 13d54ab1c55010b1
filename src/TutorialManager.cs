/*
 * Loads tutorial entries for a language from a Tutorial asset in Resources into a table keyed by
 * ID, and looks them up by ID. Callers get null for unknown IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialInfo
{
	public int id;
	public string title;
	public string image;
	public string desc;

	public TutorialInfo(int id, string title, string image, string desc)
	{
		this.id = id;
		this.image = image;
		this.title = title;
		this.desc = desc;
	}
}

public class TutorialManager
{
	public Dictionary<int, TutorialInfo> tutorialInfos = new Dictionary<int, TutorialInfo>();
    private string[] fileNames;

    public TutorialManager(string[] fileNames)
    {
        this.fileNames = fileNames;
    }

	public void LoadDataFile(Language language)
    {
        // A null name array, or an empty name for the language, keeps the current table.
        var fname = fileNames != null ? fileNames[(int)language] : string.Empty;
        if (string.IsNullOrEmpty(fname))
            return;

        tutorialInfos.Clear();

        Tutorial data = Resources.Load(fname, typeof(Tutorial)) as Tutorial;
		if (data != null)
		{
			for(int i = 0; i < data.dataArray.Length; ++i)
			{
				// A repeated ID in the asset makes Add throw.
				tutorialInfos.Add(data.dataArray[i].ID, new TutorialInfo(data.dataArray[i].ID, data.dataArray[i].TITLE, data.dataArray[i].IMAGE, data.dataArray[i].DESC));
			}
		}
	}

	public TutorialInfo GetTutorialInfo(int id)
	{
		if (tutorialInfos.ContainsKey(id))
			return tutorialInfos[id];

		return null;
	}
}
