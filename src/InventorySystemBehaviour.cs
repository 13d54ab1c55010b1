/*
 * Runs the inventory system page: listeners are attached once in OnInitialize, both groups are
 * reset and the titlebar is set on each enable, and Update resets the option submenus whenever the
 * selected top-level menu changes.
 */
using UnityEngine;

public class InventorySystemBehaviour : InventoryMenuBehaviour
{
    public MenuGroup[] menus;
    public MenuGroup[] optionSubMenus;
    
    /// <summary>
    /// Starting at -1 makes the first Update see a change and reset the submenus.
    /// </summary>
    private int curSelMenu = -1;
    
    #region Menu behaviour
    
    public override void OnInitialize()
    {
        InventoryHelper.AddListenerMenuGroup(menus);
        InventoryHelper.AddListenerMenuGroup(optionSubMenus);
    }
    
    void OnEnable()
    {
        InventoryHelper.InitMenuGroup(menus);
        InventoryHelper.InitMenuGroup(optionSubMenus);
        Global.sound.Play("inventory_system_open", string.Empty);
        inventory.SetTitlebar(Global.strings.GetString("UI_SYSTEM_MENU"), Global.strings.GetString("UI_SYSTEM_MENUDESC"));
    }

    void Update()
    {
        int curMenu = InventoryHelper.GetCurrSelMenu(menus);
        if (curMenu != curSelMenu)
        {
            curSelMenu = curMenu;
            InventoryHelper.InitMenuGroup(optionSubMenus);
        }
    }
    
    #endregion
}
