// Stand-in for Rewired's ReInput (Rewired): players, joysticks and their connect/disconnect events, kept in memory; ConnectJoystick/DisconnectJoystick/ResetStandIn do what a device and a restart would.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public class Controller
    {
        public int id;
        public string name;
        public ControllerType type;
    }

    public class Joystick : Controller { }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public string name;
        public int controllerId;
        public ControllerType controllerType;
    }

    public class UserDataStore
    {
        public int LoadCount, SaveCount;
        /// <summary>
        /// Load and Save only count calls here, and nothing is written or read. Rewired's data
        /// stores save and load the players' control mappings.
        /// </summary>
        public void Load() { LoadCount++; }
        public void Save() { SaveCount++; }
    }

    public static class ReInput
    {
        public static PlayerHelper players;
        public static ControllerHelper controllers;
        public static UserDataStore userDataStore;
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;
        static int nextJoystickId;

        static ReInput() { ResetStandIn(); }

        public static void ResetStandIn()
        {
            players = new PlayerHelper();
            controllers = new ControllerHelper();
            userDataStore = new UserDataStore();
            ControllerConnectedEvent = null;
            ControllerDisconnectedEvent = null;
            nextJoystickId = 0;
            players.GetPlayer(0);
        }

        public static Joystick ConnectJoystick(string name = "Joystick")
        {
            Joystick j = new Joystick { id = nextJoystickId++, name = name, type = ControllerType.Joystick };
            controllers.joysticks.Add(j);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs { name = j.name, controllerId = j.id, controllerType = j.type });
            return j;
        }

        public static void DisconnectJoystick(int id)
        {
            Joystick j = controllers.GetJoystick(id);
            if (j == null) return;
            controllers.joysticks.Remove(j);
            foreach (Player p in players.Players) p.controllers.RemoveController(j);
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs { name = j.name, controllerId = j.id, controllerType = j.type });
        }

        public class PlayerHelper
        {
            readonly List<Player> list = new List<Player>();
            public IList<Player> Players => list;

            public Player GetPlayer(int playerId)
            {
                Player p = list.Find(x => x.id == playerId);
                if (p != null) return p;
                p = new Player(playerId);
                list.Add(p);
                list.Sort((a, b) => a.id.CompareTo(b.id));
                return p;
            }
        }

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            public IList<Joystick> Joysticks => joysticks;
            public Joystick GetJoystick(int joystickId) => joysticks.Find(j => j.id == joystickId);
            public bool IsJoystickAssigned(Joystick joystick)
            {
                foreach (Player p in players.Players) if (p.controllers.Joysticks.Contains(joystick)) return true;
                return false;
            }
        }
    }
}
