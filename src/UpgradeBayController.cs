/*
 * An empty MonoBehaviour component that holds no fields and runs no code.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBayController : MonoBehaviour
{
}
