using UnityEngine;

/// <summary>
/// Helpers for MenuGroup arrays used as tab strips: at most one toggle is on, and each panel is
/// shown only while its toggle is on.
/// </summary>
public static class InventoryHelper
{
    /// <summary>
    /// Shows each entry's panel while its toggle is on and hides it when the toggle goes off.
    /// Call once per group; listeners stack.
    /// </summary>
    public static void AddListenerMenuGroup(MenuGroup[] menus)
    {
        if (menus == null)
            return;

        for (int i = 0; i < menus.Length; i++)
        {
            MenuGroup menu = menus[i];
            if (menu == null || menu.toggle == null)
                continue;

            menu.toggle.onValueChanged.AddListener(delegate(bool isOn)
            {
                if (menu.panel != null)
                    menu.panel.SetActive(isOn);
            });
        }
    }

    /// <summary>
    /// Turns every toggle off and hides every panel, so nothing is selected.
    /// </summary>
    public static void InitMenuGroup(MenuGroup[] menus)
    {
        SelectMenu(menus, -1);
    }

    /// <summary>
    /// Turns the toggle at index on and all others off, showing only that entry's panel. An index
    /// out of range leaves every toggle off. The others go off first, so only one panel is ever
    /// shown.
    /// </summary>
    public static void SelectMenu(MenuGroup[] menus, int index)
    {
        if (menus == null)
            return;

        for (int i = 0; i < menus.Length; i++)
        {
            if (i != index)
                SetMenu(menus[i], false);
        }
        if (index >= 0 && index < menus.Length)
            SetMenu(menus[index], true);
    }

    /// <summary>
    /// Index of the first toggle that is on, or -1 when none is.
    /// </summary>
    public static int GetCurrSelMenu(MenuGroup[] menus)
    {
        if (menus == null)
            return -1;

        for (int i = 0; i < menus.Length; i++)
        {
            if (menus[i] != null && menus[i].toggle != null && menus[i].toggle.isOn)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Sets the toggle and the panel directly too, so the panel follows even when the toggle
    /// already had that value or no listener was added yet.
    /// </summary>
    private static void SetMenu(MenuGroup menu, bool on)
    {
        if (menu == null)
            return;

        if (menu.toggle != null)
            menu.toggle.isOn = on;
        if (menu.panel != null)
            menu.panel.SetActive(on);
    }
}
