/*
 * Removes a dropped toolbox item on level reload: marking it dropped subscribes it to level state
 * changes, and on Reloaded it destroys itself and unsubscribes.
 */
using Lib.GameEngine.States;
using Lib.InGame.Collectables;

namespace Zalriro.GameLogic
{
    public class GLToolboxItem : Powerup
    {
        private bool _dropped;

        public bool Dropped
        {
            set
            {
                if (value == true)
                {
                    // Setting true again subscribes a second handler; setting false does not
                    // unsubscribe, but the handler then does nothing.
                    GLLevelStates.instance.OnLevelStateChanged += OnLevelStateChanged;
                }

                _dropped = value;
            }
            get
            {
                return _dropped;
            }
        }

        private void OnLevelStateChanged(LevelState state)
        {
            switch (state)
            {
                case LevelState.Reloaded:
                    if (Dropped)
                    {
                        DestroyBehaviour();
                        GLLevelStates.instance.OnLevelStateChanged -= OnLevelStateChanged;
                    }
                    break;
            }
        }
    }
}
