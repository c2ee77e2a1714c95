// Stand-in for Cinemachine's virtual camera (Cinemachine): src/ only imports the namespace; empty.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour { }
}
