// Stand-in for Unity's Animator (UnityEngine): no animation runs; bool and trigger parameters are kept and read back (GetBool reads a trigger too, as in Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        List<string> on = new List<string>();

        public void SetBool(string n, bool value) { on.Remove(n); if (value) on.Add(n); }
        public bool GetBool(string n) => on.Contains(n);
        public void SetTrigger(string n) => SetBool(n, true);
    }
}
