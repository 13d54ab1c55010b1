using UnityEngine;

/// <summary>
/// Base of the inventory's tab panels (map, system). The Inventory sets inventory and calls
/// OnInitialize once, before the tab is first shown.
/// </summary>
public class InventoryMenuBehaviour : MonoBehaviour
{
    [HideInInspector]
    public Inventory inventory;

    /// <summary>
    /// One-time setup, such as adding the toggle listeners of the tab's own menus.
    /// </summary>
    public virtual void OnInitialize()
    {
    }
}
