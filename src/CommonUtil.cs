using System.IO;
using UnityEngine;

/// <summary>
/// Helpers shared by the lobby and game UI.
/// </summary>
public static class CommonUtil
{
    /// <summary>
    /// Instantiates the view at path under parent; null when there is no such view.
    /// </summary>
    public static GameObject LoadInstantiateUI(string path, GameObject parent)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            return null;
        }
        return Object.Instantiate(prefab, parent != null ? parent.transform : null, false);
    }

    /// <summary>
    /// Asks whether to quit: yes quits, no closes the popup.
    /// </summary>
    public static void ShowQuitPopup()
    {
        Singleton<PopupManager>.Instance.Generate<UIPopupAlert>()
            .SetTitle()
            .SetMessage(Global.strings.GetString("UI_POPUP_QUIT"))
            .SetPositiveListener(Global.strings.GetString("YES"), QuitGame)
            .SetNegativeListener(Global.strings.GetString("NO"))
            .Show();
    }

    public static void QuitGame()
    {
        Application.Quit();
    }

    public static Color ConvertColor(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static void ReleaseAudioResources()
    {
        Resources.UnloadUnusedAssets();
    }

    public static bool CheckSaveFileExists(string name)
    {
        return File.Exists(SaveAndLoadManager.GetFilePath(name));
    }

    /// <summary>
    /// Opens this app's page in the store.
    /// </summary>
    public static void MoveMarket()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    /// <summary>
    /// Searches all descendants of root, depth first, for one named name; null when none is found.
    /// </summary>
    public static GameObject FindChildByName(GameObject root, string name)
    {
        return GameHelper.HardFindGameObject(root, name, true);
    }

    /// <summary>
    /// Instantiates prefab as a child of parent, sitting exactly on it (local position and
    /// rotation zero, scale one). A null parent leaves the instance at the scene root. Null when
    /// there is no prefab.
    /// </summary>
    public static GameObject AddChildInstantiate(GameObject parent, GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        GameObject instance = Object.Instantiate(prefab);
        if (parent != null)
        {
            instance.transform.parent = parent.transform;
        }
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;
        return instance;
    }
}
