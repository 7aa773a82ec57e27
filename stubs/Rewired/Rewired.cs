// Stand-in for Rewired: players whose actions the host sets (the device's part); a button's Down and Up are
// true on the one frame after its value changed.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        public class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            public Player GetPlayer(int id)
            {
                if (!byId.TryGetValue(id, out var p)) byId[id] = p = new Player();
                return p;
            }
        }
    }

    public class Player
    {
        readonly Dictionary<string, (float value, int frame)> actions = new Dictionary<string, (float, int)>();

        public void SetAxis(string action, float value)
        {
            bool changed = (GetAxis(action) != 0) != (value != 0);
            actions[action] = (value, changed ? Time.frameCount + 1 : actions.GetValueOrDefault(action).frame);
        }

        public float GetAxis(string action) => actions.GetValueOrDefault(action).value;
        public bool GetButtonDown(string action) => GetAxis(action) != 0 && actions[action].frame == Time.frameCount;
        public bool GetButtonUp(string action) => actions.TryGetValue(action, out var a) && a.value == 0 && a.frame == Time.frameCount;
    }
}
