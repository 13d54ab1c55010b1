/*
 * Marker component with no fields that only implements UIVariable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbySurpportVariable : MonoBehaviour, UIVariable
{
}
