using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of a menu: its toggle and the panel shown while the toggle is on (the panel may be
/// null when the owner draws the entry itself). InventoryHelper works on arrays of these.
/// </summary>
[Serializable]
public class MenuGroup
{
    public Toggle toggle;
    public GameObject panel;
}
