// Stand-in for the Rewired input plug-in, which can't be had here: each player's actions hold the
// values that the host sets from typed input.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
    }

    public class PlayerHelper
    {
        private readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();

        public Player GetPlayer(int playerId)
        {
            if (!_players.TryGetValue(playerId, out var player)) _players[playerId] = player = new Player();
            return player;
        }
    }

    public class Player
    {
        private readonly Dictionary<string, (float value, int changedFrame)> _actions =
            new Dictionary<string, (float value, int changedFrame)>();

        /// <summary>
        /// Stand-in only: the value stays until set again. Pressing or releasing shows from the
        /// next frame.
        /// </summary>
        public void SetAction(string actionName, float value)
        {
            var action = Get(actionName);
            if ((action.value != 0) != (value != 0)) action.changedFrame = Time.frameCount + 1;
            _actions[actionName] = (value, action.changedFrame);
        }

        public float GetAxis(string actionName) => Get(actionName).value;

        public bool GetButton(string actionName) => Get(actionName).value != 0;

        public bool GetButtonDown(string actionName) => GetButton(actionName) && Get(actionName).changedFrame == Time.frameCount;

        public bool GetButtonUp(string actionName) => !GetButton(actionName) && Get(actionName).changedFrame == Time.frameCount;

        public bool GetAnyButton() => _actions.Values.Any(action => action.value != 0);

        private (float value, int changedFrame) Get(string actionName) =>
            _actions.TryGetValue(actionName, out var action) ? action : default;
    }
}
