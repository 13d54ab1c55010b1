/*
 * Builds a list of time strings, kept in file order, from a MailTimes resource loaded once at
 * construction.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 시간을 정보를 관리하는 클래스입니다.
/// </summary>
public class MailTimeManager
{
    public List<string> times = new List<string>();	// 시간 담을 변수

    //-----------------------------------------------------
    // Metohds
    //-----------------------------------------------------

    /// <summary>
    /// 생성자
    /// </summary>
    public MailTimeManager(string fname)
    {
        times.Clear();
        // A null or empty name leaves the list empty.
        if (string.IsNullOrEmpty(fname) == true)
        {
            return;
        }

        // The as-cast yields null when the resource is missing or of another type, which also
        // leaves the list empty.
        MailTimes dataFile = Resources.Load(fname, typeof(MailTimes)) as MailTimes;
        if (dataFile != null)
        {
            for (int i = 0; i < dataFile.dataArray.Length; ++i)
            {
                times.Add(dataFile.dataArray[i].TIME);
            }
        }
    }
}
