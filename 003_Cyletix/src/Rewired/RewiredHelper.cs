/*
 * Polls the Rewired input system across every player and returns true as soon as any player
 * reports the action, by name or by id. GetButton is true for every frame a button is held, while
 * the Down variants are true only in the frame it is pressed.
 */
using UnityEngine;
using Rewired;

namespace Rewired
{
    public class RewiredHelper
    {
        /// <summary>
        /// Stops at the first player that reports the action; with no players it returns false.
        /// </summary>
        public static bool GetButtonFromAllPlayer(string actionName)
        {
            foreach (Player player in ReInput.players.Players)
            {
                if (player.GetButton(actionName))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetButtonFromAllPlayer(int actionId)
        {
            foreach (Player player in ReInput.players.Players)
            {
                if (player.GetButton(actionId))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetButtonDownFromAllPlayer(string actionName)
        {
            foreach (Player player in ReInput.players.Players)
            {
                if (player.GetButtonDown(actionName))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetButtonDownFromAllPlayer(int actionId)
        {
            foreach (Player player in ReInput.players.Players)
            {
                if (player.GetButtonDown(actionId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks Unity's legacy Input.anyKeyDown first, so a keyboard or mouse press counts even
        /// when no Rewired player reports it.
        /// </summary>
        public static bool GetAnyButtonDownFromAnyPlayer()
        {
            if (Input.anyKeyDown)
            {
                return true;
            }

            foreach (Player player in ReInput.players.Players)
            {
                if (player.GetAnyButtonDown())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
