/*
 * Shows a powerup board button either in a cooldown view or in its normal view by toggling child
 * objects. It also writes numbers into two tk2d text meshes. VAwake looks up the children by name;
 * the other methods then switch views or update the cooldown and price texts.
 */
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.GameView.HUD.Controls
{
    /// <summary>
    /// Bouton de powerup du tableau (masque de cooldown, icône, inventaire et prix).
    /// </summary>
    public class GVBoardButton : GameBehaviour
    {
        #region ATTRIBUTES

        private Transform transform_mask;

        private Transform transform_icon;

        private Transform transform_inventory;

        private tk2dTextMesh text_cooldown;

        private tk2dTextMesh text_price;

        #endregion ATTRIBUTES

        #region LIFECYCLE METHODS

        internal override void VAwake()
        {
            // Children are found by relative path; a missing Cooldown or Inventory/Counter child
            // makes GetComponent throw on null.
            transform_mask = transform.Find("Greymask");
            transform_icon = transform.Find("Icon");
            transform_inventory = transform.Find("Inventory");
            text_cooldown = transform.Find("Cooldown").GetComponent<tk2dTextMesh>();
            text_price = transform.Find("Inventory/Counter").GetComponent<tk2dTextMesh>();
        }

        #endregion LIFECYCLE METHODS

        #region DISPLAY

        internal void ActivateCooldown()
        {
            // The cooldown view shows the grey mask and the countdown and hides the icon and
            // inventory; DeactivateCooldown is the exact inverse.
            transform_mask.gameObject.SetActive(true);
            transform_icon.gameObject.SetActive(false);
            transform_inventory.gameObject.SetActive(false);
            text_cooldown.gameObject.SetActive(true);
        }

        internal void DeactivateCooldown()
        {
            transform_mask.gameObject.SetActive(false);
            transform_icon.gameObject.SetActive(true);
            transform_inventory.gameObject.SetActive(true);
            text_cooldown.gameObject.SetActive(false);
        }

        internal void UpdateCooldown(int cooldown)
        {
            text_cooldown.text = cooldown.ToString();
            // Commit rebuilds the tk2d text mesh so the new text appears.
            text_cooldown.Commit();
        }

        internal void UpdatePrice(int price)
        {
            // The price goes into the counter under Inventory, which stays hidden while the
            // cooldown view is on.
            text_price.text = price.ToString();
            text_price.Commit();
        }

        #endregion DISPLAY
    }
}
