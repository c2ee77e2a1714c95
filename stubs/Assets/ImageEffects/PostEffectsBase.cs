// Stand-in for Unity Standard Assets image effects (UnityStandardAssets.ImageEffects): src/ only imports the namespace; empty.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }
}
