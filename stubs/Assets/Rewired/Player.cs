// Stand-in for Rewired's Player (Rewired): buttons and axes are what Press/Hold/SetAxis set, read per frame of UnityEngine.Time.frameCount; no real devices.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        public const float DoublePressInterval = 0.3f;

        class ActionState
        {
            public int down = -1, up = -1;
            public float downTime = float.NegativeInfinity, prevDownTime = float.NegativeInfinity;
            public float axis;
        }

        public readonly int id;
        public readonly ControllerHelper controllers = new ControllerHelper();
        public ControllerType LastControllerType = ControllerType.Keyboard;
        readonly Dictionary<string, ActionState> actions = new Dictionary<string, ActionState>();

        public Player(int id) { this.id = id; }

        ActionState State(string action)
        {
            if (!actions.TryGetValue(action, out ActionState s)) actions[action] = s = new ActionState();
            return s;
        }

        void Down(ActionState s)
        {
            s.down = Time.frameCount + 1;
            s.prevDownTime = s.downTime;
            s.downTime = Time.unscaledTime;
        }

        public void Press(string action)
        {
            ActionState s = State(action);
            Down(s);
            s.up = s.down + 1;
        }

        public void Hold(string action, bool down)
        {
            ActionState s = State(action);
            if (down && s.up != int.MaxValue)
            {
                Down(s);
                s.up = int.MaxValue;
            }
            else if (!down && s.up == int.MaxValue)
                s.up = System.Math.Max(Time.frameCount + 1, s.down + 1);
        }

        public void SetAxis(string action, float value) { State(action).axis = value; }

        public bool GetButton(string action)
        {
            int f = Time.frameCount;
            return actions.TryGetValue(action, out ActionState s) && s.down <= f && f < s.up;
        }

        public bool GetButtonDown(string action) => actions.TryGetValue(action, out ActionState s) && s.down == Time.frameCount;

        public bool GetButtonUp(string action) => actions.TryGetValue(action, out ActionState s) && s.up == Time.frameCount;

        public bool GetButtonDoublePressDown(string action) =>
            GetButtonDown(action) && actions[action].downTime - actions[action].prevDownTime <= DoublePressInterval;

        public float GetAxis(string action)
        {
            if (actions.TryGetValue(action, out ActionState s) && s.axis != 0f) return s.axis;
            return GetButton(action) ? 1f : 0f;
        }

        /// <summary>
        /// The actionName argument is ignored here: the result depends only on the last controller
        /// type set on the player. Rewired instead checks the current input source of the named
        /// action.
        /// </summary>
        public bool IsCurrentInputSource(string actionName, ControllerType controllerType) => LastControllerType == controllerType;

        public class ControllerHelper
        {
            readonly List<Joystick> joysticks = new List<Joystick>();
            public IList<Joystick> Joysticks => joysticks;
            public int joystickCount => joysticks.Count;

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                Joystick j = (Joystick)controller;
                if (removeFromOtherPlayers)
                    foreach (Player p in ReInput.players.Players) p.controllers.RemoveController(j);
                if (!joysticks.Contains(j)) joysticks.Add(j);
            }

            public void RemoveController(Controller controller) { joysticks.Remove(controller as Joystick); }
        }
    }
}
