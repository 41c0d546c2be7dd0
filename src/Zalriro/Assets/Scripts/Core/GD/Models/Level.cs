/*
 * Holds per-level data as Level, serialized under its JSONField names, and as LevelXML, a smaller
 * shape with only the id, larva total and bonus trigger. Level's derived properties read levelId,
 * so it must be set before IsBonus or WorldNumber is used. Both types clone shallowly.
 */
using System;
using SOLLETRO.Utils;

namespace Zalriro.GameData.Models
{
    [Serializable]
    public class Level : ICloneable
    {
        /* Exported from Game_Definition  */
        [JSONField("levelId")]
        public string levelId;
        [JSONField("number")]
        public int number;


        /* Exported from XML or not  */
        [JSONField("highscore")]
        public int highscore;
        [JSONField("score")]
        public int score;


        /* Setters from Game_Definition  */
        [JSONField("totalLarvas")]
        public int totalLarvas;
        [JSONField("highscoreLarvasCollected")]
        public int highscoreLarvasCollected;
        [JSONField("larvasCollected")]
        public int larvasCollected;
        [JSONField("freshUnlocked")]
        public bool freshUnlocked;
        [JSONField("succeed")]
        public bool succeed;

        /* GD */
        [JSONField("playedTime")]
        public float playedTime;
        [JSONField("nbOfPlay")]
        public int nbOfPlay;
        [JSONField("nbOfLose")]
        public int nbOfLose;
        [JSONField("nbOfSuccess")]
        public int nbOfSuccess;

        /* Setters from Game_Constant */
        [JSONField("bonusTrigger")]
        public int bonusTrigger;

        /// <summary>
        /// True when levelId ends with "X"; a null levelId, as the parameterless constructor leaves
        /// it, makes this throw.
        /// </summary>
        public bool IsBonus {
            get 
            {
                return this.levelId.EndsWith("X");
            }
        }

        /// <summary>
        /// Reads only the first character of levelId as a number, so "3-2" gives 3; an empty id or
        /// a non-digit first character throws.
        /// </summary>
        public int WorldNumber 
        {
            get
            {
                return Int32.Parse(levelId[0].ToString());
            }
        }

        /// <summary>
        /// New levels start freshly unlocked and not yet succeeded, with every numeric field at
        /// zero.
        /// </summary>
        public Level()
        {
            this.freshUnlocked = true;
            this.succeed = false;
        }

        public Level(string levelId)
        {
            this.levelId = levelId;
            this.freshUnlocked = true;
            this.succeed = false;
        }

        /// <summary>
        /// All fields are value types or strings, so the memberwise copy shares no mutable state.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    [Serializable]
    public class LevelXML : ICloneable
    {
        /* Setters the game has NOT generated */
        public int totalLarvas;
        public string levelId;

        /* Setters the game defined */
        public int bonusTrigger;

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
