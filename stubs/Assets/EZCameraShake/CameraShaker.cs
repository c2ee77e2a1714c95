// Stand-in for EZ Camera Shake's CameraShaker (EZCameraShake): src/ only imports the namespace; empty.
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour { }
}
