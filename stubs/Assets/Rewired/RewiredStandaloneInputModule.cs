// Stand-in for Rewired's Unity UI integration (Rewired.Integration.UnityUI): src/ only imports the namespace; empty input module.
using UnityEngine;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : MonoBehaviour { }
}
