using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tabbed inventory window. The backpack, mail and document tabs list the player's entries
/// by name from the data tables, one a line with the selected one marked; the title bar shows
/// the selected entry's name and text, and a selected item is shown in the 3D item viewer. The
/// map and system tabs are InventoryMenuBehaviour panels that set the title bar themselves.
/// The game is paused while the window is open.
/// </summary>
public class Inventory : MonoBehaviour
{
    /// <summary>
    /// The tabs, in the order of mainMenus.
    /// </summary>
    public enum MainMenu
    {
        Backpack = 0,
        Mail,
        Document,
        Map,
        System
    }

    public MenuGroup[] mainMenus;   // one per MainMenu: tab toggle and tab panel

    // Title bar
    public Text title;
    public Text description;

    // Entry lists, one name a line
    public Text backpackList;
    public Text mailList;
    public Text documentList;

    private const string selectedMark = "> ";

    private MainMenu curMenu = MainMenu.Backpack;
    /// <summary>
    /// Selected entry per list tab (Backpack, Mail, Document); -1 selects nothing.
    /// </summary>
    private int[] curSelEntry = new int[] { -1, -1, -1 };
    private int renderedItemId = -1;   // item shown in the 3D item viewer, -1 for none

    #region Unity messages

    void Awake()
    {
        // Tab panels may still be inactive, so they are looked up including inactive ones.
        InventoryMenuBehaviour[] tabs = GetComponentsInChildren<InventoryMenuBehaviour>(true);
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].inventory = this;
            tabs[i].OnInitialize();
        }
        InventoryHelper.AddListenerMenuGroup(mainMenus);
    }

    void OnEnable()
    {
        Time.timeScale = 0.0f;
        InventoryHelper.SelectMenu(mainMenus, (int)curMenu);
        Refresh();
    }

    void OnDisable()
    {
        Time.timeScale = 1.0f;
        ShowItem(-1);
    }

    void Update()
    {
        // A tab chosen by the player (or by UITutorial turning a toggle on) becomes the current one.
        int menu = InventoryHelper.GetCurrSelMenu(mainMenus);
        if (menu >= 0 && menu != (int)curMenu)
        {
            curMenu = (MainMenu)menu;
            Refresh();
        }
    }

    #endregion

    #region Public functions

    /// <summary>
    /// Opens on the backpack tab with the newest item selected (PlayerInfo appends new items at
    /// the end). Takes effect now if the window is open, otherwise when it opens.
    /// </summary>
    public void SelectLastBackpackItem()
    {
        SelectLast(MainMenu.Backpack, Global.playerInfo.items.Count);
    }

    public void SelectLastMailItem()
    {
        SelectLast(MainMenu.Mail, Global.playerInfo.mails.Count);
    }

    public void SelectLastDocumentItem()
    {
        SelectLast(MainMenu.Document, Global.playerInfo.documents.Count);
    }

    public void SetTitlebar(string title, string desc)
    {
        if (this.title != null)
            this.title.text = title;
        if (this.description != null)
            this.description.text = desc;
    }

    /// <summary>
    /// Refills the lists from Global.playerInfo, and the title bar and item viewer from the
    /// current list tab's selection (GameInterface.OnUpdateInventory calls it).
    /// </summary>
    public void Refresh()
    {
        List<string> backpack = new List<string>();
        for (int i = 0; i < Global.playerInfo.items.Count; i++)
        {
            ItemInfo info = Global.itemManager.GetItemInfo(Global.playerInfo.items[i].First);
            string name = info != null ? info.name : Global.playerInfo.items[i].First.ToString();
            // A count shows only from two up, e.g. "Save Marker x3".
            backpack.Add(Global.playerInfo.items[i].Second > 1 ? name + " x" + Global.playerInfo.items[i].Second : name);
        }

        List<string> mails = new List<string>();
        for (int i = 0; i < Global.playerInfo.mails.Count; i++)
        {
            // A mail has no title, so its text stands in the list on one line.
            MailInfo info = Global.mailManager.GetMailInfo(Global.playerInfo.mails[i].First);
            mails.Add(info != null ? FormatText(info.desc, " ") : Global.playerInfo.mails[i].First.ToString());
        }

        List<string> documents = new List<string>();
        for (int i = 0; i < Global.playerInfo.documents.Count; i++)
        {
            DocumentInfo info = Global.documentManager.GetDocumentInfo(Global.playerInfo.documents[i].First);
            documents.Add(info != null ? info.title : Global.playerInfo.documents[i].First.ToString());
        }

        FillList(backpackList, backpack, ClampEntry(MainMenu.Backpack, backpack.Count));
        FillList(mailList, mails, ClampEntry(MainMenu.Mail, mails.Count));
        FillList(documentList, documents, ClampEntry(MainMenu.Document, documents.Count));

        // While closed only the lists are kept current; OnEnable shows the selection.
        if (gameObject.activeInHierarchy)
            UpdateSelection();
    }

    /// <summary>
    /// Previous entry of the current list tab (a button in the view).
    /// </summary>
    public void OnClickPrev()
    {
        MoveSelection(-1);
    }

    /// <summary>
    /// Next entry of the current list tab (a button in the view).
    /// </summary>
    public void OnClickNext()
    {
        MoveSelection(1);
    }

    #endregion

    #region Private functions

    private bool IsListMenu(MainMenu menu)
    {
        return menu == MainMenu.Backpack || menu == MainMenu.Mail || menu == MainMenu.Document;
    }

    private void SelectLast(MainMenu menu, int count)
    {
        curMenu = menu;
        curSelEntry[(int)menu] = count - 1;
        if (gameObject.activeInHierarchy)
        {
            InventoryHelper.SelectMenu(mainMenus, (int)curMenu);
            Refresh();
        }
    }

    private void MoveSelection(int step)
    {
        if (!IsListMenu(curMenu))
            return;

        curSelEntry[(int)curMenu] += step;
        Refresh();
    }

    /// <summary>
    /// Keeps the tab's selection within 0..count-1 (-1 when the list is empty) and returns it.
    /// </summary>
    private int ClampEntry(MainMenu menu, int count)
    {
        curSelEntry[(int)menu] = count > 0 ? Mathf.Clamp(curSelEntry[(int)menu], 0, count - 1) : -1;
        return curSelEntry[(int)menu];
    }

    private void FillList(Text list, List<string> names, int selected)
    {
        if (list == null)
            return;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < names.Count; i++)
        {
            if (i > 0)
                sb.Append('\n');
            if (i == selected)
                sb.Append(selectedMark);
            sb.Append(names[i]);
        }
        list.text = sb.ToString();
    }

    /// <summary>
    /// Title bar and item viewer for the selected entry of the current list tab. The map and
    /// system tabs keep the title bar they set.
    /// </summary>
    private void UpdateSelection()
    {
        int index = IsListMenu(curMenu) ? curSelEntry[(int)curMenu] : -1;

        if (curMenu == MainMenu.Backpack && index >= 0)
        {
            int id = Global.playerInfo.items[index].First;
            ItemInfo info = Global.itemManager.GetItemInfo(id);
            SetTitlebar(info != null ? info.name : string.Empty, info != null ? FormatText(info.desc, "\n") : string.Empty);
            ShowItem(id);
            return;
        }

        ShowItem(-1);

        if (!IsListMenu(curMenu))
            return;

        if (curMenu == MainMenu.Mail && index >= 0)
        {
            MailInfo info = Global.mailManager.GetMailInfo(Global.playerInfo.mails[index].First);
            SetTitlebar(string.Empty, info != null ? FormatText(info.desc, "\n") : string.Empty);
        }
        else if (curMenu == MainMenu.Document && index >= 0)
        {
            DocumentInfo info = Global.documentManager.GetDocumentInfo(Global.playerInfo.documents[index].First);
            SetTitlebar(info != null ? info.title : string.Empty, info != null ? FormatText(info.desc, "\n") : string.Empty);
        }
        else
        {
            // An empty list clears the title bar.
            SetTitlebar(string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Shows the item in the 3D item viewer (GameManager.itemRenderer), or clears it for -1. The
    /// same item is not rebuilt, so a refresh keeps the player's rotation.
    /// </summary>
    private void ShowItem(int id)
    {
        if (id == renderedItemId)
            return;

        renderedItemId = id;
        ItemRendererBehaviour itemRenderer = GameManager.instance != null ? GameManager.instance.itemRenderer : null;
        if (itemRenderer == null)
            return;

        if (id >= 0)
            itemRenderer.RenderItem(id);
        else
            itemRenderer.Clear();
    }

    /// <summary>
    /// Data texts mark line breaks with a br tag.
    /// </summary>
    private string FormatText(string text, string lineBreak)
    {
        return string.IsNullOrEmpty(text) ? string.Empty : text.Replace("<br>", lineBreak);
    }

    #endregion
}
