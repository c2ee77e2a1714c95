// Stand-in for Greyman's off-screen indicator (Greyman): src/ only finds these components and holds references; no members are called.
using UnityEngine;

namespace Greyman
{
    public class OffScreenIndicator : MonoBehaviour { }

    public class OffScreenIndicatorManagerCanvas : MonoBehaviour { }
}
