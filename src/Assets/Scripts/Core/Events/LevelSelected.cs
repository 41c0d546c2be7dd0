/*
 * Event arguments for a level selection, carrying the level identifier and its Level model, both
 * stored as given without checks.
 */
using System;
using Zalriro.GameData.Models;

namespace Zalriro.GameView.Menu
{
    public class LevelSelectedActionEventArgs : EventArgs
    {
        public string LevelId { get; private set; }

        public Level Model { get; private set; }

        public LevelSelectedActionEventArgs(string levelId, Level model)
        {
            this.LevelId = levelId;
            this.Model = model;
        }
    }
}
