/*
 * Declares a game behaviour with no members of its own.
 */
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.GameView.Audio
{
    public class GVIngameHUDSounds : GameBehaviour
    {
    }
}
