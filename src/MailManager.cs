using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 쪽지 정보를 관리하는 클래스입니다.
/// </summary>
public class MailManager
{
    private string[] fileNames;

    public Dictionary<int, MailInfo> mailInfos = new Dictionary<int, MailInfo>();	// 쪽지를 담을 변수

    //-----------------------------------------------------
    // Metohds
    //-----------------------------------------------------
    
    /// <summary>
    /// 생성자
    /// </summary>
    public MailManager(string[] fileNames)
    {
        this.fileNames = fileNames;
    }

    /// <summary>
    /// 쪽지 정보를 갖고 있는 데이터 파일을 읽어 옵니다.
    /// </summary>
    public void LoadDataFile(Language language)
    {
        // An index past fileNames throws. A null or empty name returns before Clear, so the
        // previous language's messages remain.
        string fileName = (fileNames != null) ? fileNames[(int)language] : string.Empty;
        if (string.IsNullOrEmpty(fileName) == true)
        {
            return;
        }

        mailInfos.Clear();
        Mails mails = Resources.Load(fileName, typeof(Mails)) as Mails;
        if (mails != null)
        {
            for (int i = 0; i < mails.dataArray.Length; ++i)
            {
                // A duplicate ID makes Dictionary.Add throw partway through the load.
                mailInfos.Add(mails.dataArray[i].ID, new MailInfo(mails.dataArray[i].ID, mails.dataArray[i].DESC));
            }
        }
    }

    //------------------------------------------------------
    // Get 정보 
    //------------------------------------------------------
    /// <summary>
    /// 본문 정보를 조회 합니다.
    /// </summary>
    public MailInfo GetMailInfo(int id)
    {
        // Returns null when no message has this id.
        if (mailInfos.ContainsKey(id) == true)
        {
            return mailInfos[id];
        }

        return null;
    }
}
