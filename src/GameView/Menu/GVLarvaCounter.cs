/*
 * Displays the collected and total larva counts as text, each setter writing its number and
 * committing the mesh.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Zalriro.GameLogic;

namespace Zalriro.GameView.Menu
{
    public class GVLarvaCounter : GameBehaviour
    {
        public tk2dTextMesh _total;

        public tk2dTextMesh _collected;

        public int Total
        {
            set
            {
                // Commit makes tk2d rebuild the mesh with the new text.
                this._total.text = value.ToString();
                this._total.Commit();
            }
        }

        public int Collected
        {
            set
            {
                this._collected.text = value.ToString();
                this._collected.Commit();
            }
        }

    }

}
