/// <summary>
/// 쪽지 ID 파일에 따른 대사 본문 파일
/// </summary>
public class MailInfo
{
    /// <summary>
    /// One message body, keyed by id in MailManager.mailInfos.
    /// </summary>
    public int      id;                 // ID
    public string   desc;               // 본문 내용

    //-------------------------------------------------------------
    // Methods
    //-------------------------------------------------------------

    /// <summary>
    /// 생성자
    /// </summary>
    public MailInfo(int id, string desc)
    {
        this.id      = id;
        this.desc    = desc;
    }
};
