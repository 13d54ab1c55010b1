/*
 * Fetches its variable component on Awake; enabling it does nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbySurpport : MonoBehaviour
{
    private UILobbySurpportVariable variable;

    void Awake()
    {
        variable = GetComponent<UILobbySurpportVariable>();
    }

    void OnEnable()
    {
        
    }
}
