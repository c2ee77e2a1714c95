using UnityEngine;

/// <summary>
/// Marks a support structure of the Devon fight; DevonFightController only holds a reference.
/// </summary>
public class StructureSupportController : MonoBehaviour
{
}
