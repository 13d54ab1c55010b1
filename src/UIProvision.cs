/*
 * Keeps two side panels hidden while disabled and shows them one frame after each enable, through
 * a coroutine started and stopped by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProvision : MonoBehaviour
{
    public RectTransform leftRectTransform;
    public RectTransform rightRectTransform;

    void OnEnable()
    {
        StartCoroutine("Resize");
    }

    void OnDisable()
    {
        // Stopping by name ends a Resize still waiting for its frame, so a quick disable keeps the
        // panels hidden.
        StopCoroutine("Resize");
        leftRectTransform.gameObject.SetActive(false);
        rightRectTransform.gameObject.SetActive(false);
    }

    IEnumerator Resize()
    {
        yield return null;
        leftRectTransform.gameObject.SetActive(true);
        rightRectTransform.gameObject.SetActive(true);
    }
}
