/*
 * Loads the subtitle asset for a language and adds its entries straight into the shared string
 * table in Global.strings.
 */
using UnityEngine;

public class SubtitleManager
{
    private string[] fileNames;

    public SubtitleManager(string[] fileNames)
    {
        this.fileNames = fileNames;
    }

    public void LoadDataFile(Language language)
    {
        var fname = fileNames != null ? fileNames[(int)language] : string.Empty;
        if (string.IsNullOrEmpty(fname))
            return;

        Subtitle data = Resources.Load(fname, typeof(Subtitle)) as Subtitle;
        if (data != null)
        {
            for (int i = 0; i < data.dataArray.Length; ++i)
            {
                // Nothing is cleared here, and StringManager.LoadDataFile clears the table, so
                // subtitles must load after it. An ID already present makes Add throw.
                Global.strings.strings.Add(data.dataArray[i].ID, data.dataArray[i].TEXT);
            }
        }
    }

}
