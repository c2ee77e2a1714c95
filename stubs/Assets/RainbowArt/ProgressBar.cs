// Stand-in for RainbowArt's Clean Flat UI (RainbowArt.CleanFlatUI): src/ only imports the namespace; empty.
using UnityEngine;

namespace RainbowArt.CleanFlatUI
{
    public class ProgressBar : MonoBehaviour { }
}
