/// <summary>
/// 아이템을 담기 위한 클래스.
/// </summary>
public class ItemInfo
{
    /// <summary>
    /// The fields copy one row of the Items asset. id is also this item's key in
    /// ItemManager.itemInfos.
    /// </summary>
    public int      id;         // ID
    public int      type;       // 타입
    public string   mesh;       // 메쉬명
    public string   icon;       // 아이콘
    public string   name;       // 이름
    public string   desc;       // 내용

    //-------------------------------------------------------------
    // Methods
    //-------------------------------------------------------------

    /// <summary>
    /// 생성자
    /// </summary>
    public ItemInfo(int id, int type, string mesh, string icon, string name, string desc)
    {
        this.id     = id;
        this.type   = type;
        this.mesh   = mesh;
        this.icon   = icon;
        this.name   = name;
        this.desc   = desc;
    }
};
