/*
 * Declares an empty component with no fields, methods or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CannonUpgradeButtonController : MonoBehaviour {
}
