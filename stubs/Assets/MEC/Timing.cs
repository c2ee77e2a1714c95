// Stand-in for More Effective Coroutines' Timing (MEC): src/ only imports the namespace and runs no MEC coroutine, so this is empty.
using UnityEngine;

namespace MEC
{
    public class Timing : MonoBehaviour { }
}
