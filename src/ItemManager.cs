using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 아이템 정보를 관리하는 클래스입니다.
/// </summary>
public class ItemManager
{
    public string[] fileNames;

    public Dictionary<int, ItemInfo> itemInfos = new Dictionary<int, ItemInfo>();	// 아이템 정보를 담을 변수

    //-----------------------------------------------------
    // Metohds
    //-----------------------------------------------------
    
    /// <summary>
    /// 생성자
    /// </summary>
    public ItemManager(string[] fileNames)
    {
        this.fileNames = fileNames;
    }

    /// <summary>
    /// 아이템 정보를 갖고 있는 데이터 파일을 읽어 옵니다.
    /// </summary>
    public void LoadDataFile(Language language)
    {
        // language indexes fileNames directly, so an index past the array throws. A null or empty
        // entry returns before Clear, keeping the previous language's items.
        string fileName = (fileNames != null) ? fileNames[(int)language] : string.Empty;
        if (string.IsNullOrEmpty(fileName) == true)
        {
            return;
        }

        itemInfos.Clear();
        Items items = Resources.Load(fileName, typeof(Items)) as Items;
        if (items != null)
        {
            for (int i = 0; i < items.dataArray.Length; ++i)
            {
                // Dictionary.Add throws on a duplicate ID, leaving the table partly filled.
                itemInfos.Add(items.dataArray[i].ID, new ItemInfo(items.dataArray[i].ID, items.dataArray[i].TYPE, items.dataArray[i].MESH, items.dataArray[i].ICON, items.dataArray[i].NAME, items.dataArray[i].DESC));
            }
        }
    }

    //------------------------------------------------------
    // Get 정보 
    //------------------------------------------------------
    /// <summary>
    /// 아이템 정보를 조회 합니다.
    /// </summary>
    public ItemInfo GetItemInfo(int id)
    {
        // Returns null for an unknown id, so callers must check the result.
        if (itemInfos.ContainsKey(id) == true)
        {
            return itemInfos[id];
        }

        return null;
    }
}
