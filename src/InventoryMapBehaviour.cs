/*
 * Drives the inventory map page: menus picks an area, subMenus picks a floor in it, and that
 * floor's map object is shown inside scrollRect with a blinking marker at the player's position.
 * Floor toggles for all areas share one flat subMenus array: area 0 uses slots 0–1, area 1 slots
 * 2–5, area 2 slots 6–9 and area 3 slots 10–11. GetCurSelFloor and GetCurSelFloorMapIndex convert
 * between a flat slot and an offset within the area. curSelFloor remembers the last offset chosen
 * per area. OnEnable opens on the player's own area and floor, and Update polls the toggles each
 * frame and redraws the map when the area or floor changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryMapBehaviour : InventoryMenuBehaviour
{
    public MenuGroup[] menus;
    public MenuGroup[] subMenus;

    public ScrollRect scrollRect;
    public GameObject[] maps;

    public Image playerMarker;
    public Vector2[] mapPosAdjust = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(0f, 0f) };
    public float[] mapScaleAdjust = new float[] { 0.1f, 0.1f, 0.1f, 0.1f };

    private int curSelMenu = -1;
    /// <summary>
    /// Sized from menus in OnInitialize; holds, per area, the floor offset inside that area's slot
    /// range, or -1 when no toggle in the range is on.
    /// </summary>
    private int[] curSelFloor;
    /// <summary>
    /// Forces a redraw on the next check after an area change, even if the floor offset read then
    /// equals the remembered one.
    /// </summary>
    private bool updateMap;

    #region Menu behaviour

    public override void OnInitialize()
    {
        curSelFloor = new int[menus.Length];
        for (int i = 0; i < curSelFloor.Length; i++) {
            curSelFloor[i] = 0;
        }
        InventoryHelper.AddListenerMenuGroup(menus);
        InventoryHelper.AddListenerMenuGroup(subMenus);
    }

    void OnEnable()
    {
        InventoryHelper.InitMenuGroup(menus);
        InventoryHelper.InitMenuGroup(subMenus);
        Global.sound.Play("inventory_map_open", string.Empty);
		inventory.SetTitlebar(Global.strings.GetString("UI_MAP_MENU"), Global.strings.GetString("UI_MAP_MENUDESC"));

        //initially the map of the player's current area will be shown
        curSelMenu = Mathf.Max((int)Global.playerInfo.mapID - 1, 0);
        InventoryHelper.SelectMenu(menus, curSelMenu);

        // GetCurrentFloor is treated as 1-based, so subtracting 1 gives the offset inside the
        // area's range; e.g. floor 3 in area 1 becomes offset 2, which is map slot 4.
        curSelFloor[curSelMenu] = GameHelper.GetCurrentFloor(GameManager.instance.player.transform.position) - 1;
        InventoryHelper.SelectMenu(subMenus, this.GetCurSelFloorMapIndex());
        this.UpdateMap();
    }

	void Update ()
    {
        var curMenu = InventoryHelper.GetCurrSelMenu(menus);
        if (curMenu != curSelMenu)
        {
            curSelMenu = curMenu;
            updateMap = true; 
            // Re-selects the floor toggle remembered for the newly chosen area.
            InventoryHelper.SelectMenu(subMenus, this.GetCurSelFloorMapIndex());
        }

        var curFloor = this.GetCurSelFloor();
        if (updateMap || (curFloor != curSelFloor[curSelMenu]))
        {
            curSelFloor[curSelMenu] = curFloor;
            this.UpdateMap();
        }

        var mapIndex = this.GetCurSelFloorMapIndex();
        this.UpdatePlayerMarker(mapIndex);
        if (playerMarker != null && playerMarker.gameObject.activeSelf)
        {
            Color c = playerMarker.color;
            // Alpha pulses as 0.8 + 0.25·sin, spanning 0.55 to 1.05 and capped at 1, so the marker
            // stays fully opaque near each peak; unscaled time keeps it pulsing even when
            // Time.timeScale is 0.
            c.a = Mathf.Min(0.8f + 0.25f * Mathf.Sin(Time.unscaledTime * 10f), 1f);
            playerMarker.color = c;
        }
    }

    #endregion

    #region Private functions

    /// <summary>
    /// Scans only the toggles of curSelMenu's range and returns the first one that is on, as an
    /// offset from the range start; e.g. slot 7 in area 2 gives 1. Returns -1 when none is on, or
    /// when curSelMenu is outside 0–3, because the range is then empty.
    /// </summary>
    private int GetCurSelFloor()
    {
        int start = 0;
        int end = 0;

        switch (curSelMenu)
        {
        case 0:
            start = 0;
            end = 2;
            break;
        case 1:
            start = 2;
            end = 6;
            break;
        case 2:
            start = 6;
            end = 10;
            break;
        case 3:
            start = 10;
            end = 12;
            break;
        }

        for (int i = start; i < end; i++)
        {
            if (subMenus[i].toggle != null && subMenus[i].toggle.isOn)
            {
                return i - start;
            }
        }
        return -1;
    }

    /// <summary>
    /// Inverse of GetCurSelFloor: adds the area's range start to the remembered offset, clamping -1
    /// to 0 so the result stays inside that area; e.g. area 3 with offset -1 gives slot 10.
    /// </summary>
    private int GetCurSelFloorMapIndex()
    {
        int mapIndex = Mathf.Max(curSelFloor[curSelMenu], 0);
        switch (curSelMenu)
        {
        case 0:
            mapIndex += 0;
            break;
        case 1:
            mapIndex += 2;
            break;
        case 2:
            mapIndex += 6;
            break;
        case 3:
            mapIndex += 10;
            break;
        }
        return mapIndex;
    }

    /// <summary>
    /// Clears the flag, then hides the old content. It shows the selected map only if the player
    /// holds item 10020, and moves the content to the negative of the marker's local position, or
    /// to y = -800 when the marker is hidden.
    /// </summary>
    private void UpdateMap()
    {
        updateMap = false;
        if (scrollRect == null || maps == null)
        {
            return;
        }

        if (scrollRect.content != null)
        {
            scrollRect.content.gameObject.SetActive(false);
        }

        // Without item 10020 the content stays hidden, so no map is shown.
        if (!Global.playerInfo.HasItem(10020))
        {
            return;
        }

        int mapIndex = GetCurSelFloorMapIndex();
        scrollRect.content = maps[mapIndex].GetComponent<RectTransform>();
        maps[mapIndex].transform.localPosition = Vector3.zero;
        maps[mapIndex].SetActive(true);
        if (scrollRect.content != null)
        {
            // The marker's active state comes from the latest UpdatePlayerMarker call, which runs
            // after UpdateMap within Update.
            if (playerMarker.gameObject.activeSelf)
            {
                scrollRect.content.localPosition = -playerMarker.transform.localPosition;
            }
            else
            {
                scrollRect.content.localPosition = Vector3.up * -800f;
            }
        }
    }

    /// <summary>
    /// Shows the marker only when the viewed area and floor match the player's current ones, and
    /// reparents it under the map being shown.
    /// </summary>
    private void UpdatePlayerMarker(int selSubMenu)
    {
        if (curSelMenu == Mathf.Max((int)Global.playerInfo.mapID - 1, 0) &&
			curSelFloor[curSelMenu] == GameHelper.GetCurrentFloor(GameManager.instance.player.transform.position) - 1)
		{
            if (playerMarker.transform.parent != maps[selSubMenu].transform)
            {
                playerMarker.transform.SetParent(maps[selSubMenu].transform);
            }
            playerMarker.gameObject.SetActive(true);

            Vector3 newPos = GameManager.instance.player.transform.position;
            // World x and z are negated, scaled by the area's factor and offset; e.g. x = 100 with
            // scale 0.1 and offset 0 gives -10. World z becomes map y.
            newPos.x = -newPos.x * mapScaleAdjust[curSelMenu] + mapPosAdjust[curSelMenu].x;
            newPos.y = -newPos.z * mapScaleAdjust[curSelMenu] + mapPosAdjust[curSelMenu].y;
            newPos.z = 0f;
            playerMarker.transform.localPosition = newPos;
            // Turns the marker with the player's heading; the 180° term goes with the negated axes
            // above.
            playerMarker.transform.localRotation = Quaternion.Euler(0f, 0f, 180f - GameManager.instance.player.transform.eulerAngles.y);
        }
		else
		{
			playerMarker.gameObject.SetActive(false);
		}
    }

    #endregion
}
