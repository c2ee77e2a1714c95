// Stand-in for Fungus's SayDialog (Fungus): no dialogue is shown; Stop and Clear are counted.
using UnityEngine;

namespace Fungus
{
    public class SayDialog : MonoBehaviour
    {
        public int StopCount, ClearCount;
        public void Stop() { StopCount++; }
        public void Clear() { ClearCount++; }
    }
}
