// Stand-in for Rewired's ControlMapper (Rewired.UI.ControlMapper): open/closed state only; Close(true) saves through ReInput.userDataStore.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public bool showControllers = true;
        public bool isOpen { get; private set; }

        public void Open() { isOpen = true; }

        public void Close(bool save)
        {
            if (save) ReInput.userDataStore.Save();
            isOpen = false;
        }
    }
}
