using UnityEngine;
using Lib.InGame.Terrain2D;

namespace Zalriro.GameLogic.Interactive
{
    /// <summary>
    /// Base for toggleable interactive objects that own a "Linker" child with a spinning icon and
    /// three halo sprite animations. Subclasses report state changes by calling the OnObject*
    /// methods, which raise matching events; the four transitional ones also play the halo
    /// animation. VGetReferences must run before any of these, because it resolves every child
    /// object by path. VUpdate then spins the icon each frame at a rate set by linkerDirection and
    /// GetRotateIconSpeed.
    /// </summary>
    public abstract class TriggeredObject : InteractiveObject
    {

        #region ----------- EVENTS --------------
        public delegate void OnTriggerActivatingHandler();
        public delegate void OnTriggerActivatedHandler();
        public delegate void OnTriggerDesactivatingHandler();
        public delegate void OnTriggerDesactivatedHandler();
        public delegate void OnTriggerRewindingActivateHandler();
        public delegate void OnTriggerRewindingDesactivateHandler();

        public event OnTriggerActivatedHandler OnTriggerActivated;
        public event OnTriggerDesactivatedHandler OnTriggerDesactivated;
        public event OnTriggerActivatingHandler OnTriggerActivating;
        public event OnTriggerDesactivatingHandler OnTriggerDesactivating;
        public event OnTriggerRewindingActivateHandler OnTriggerRewindingActivate;
        public event OnTriggerRewindingDesactivateHandler OnTriggerRewindingDesactivate;
        #endregion


        //States
        public const int TRIGGER_ACTIVATING = 1;
        public const int TRIGGER_DESACTIVATING = 2;
        public const int TRIGGER_DESACTIVATED = 3;
        public const int TRIGGER_ACTIVATED = 4;
        public const int TRIGGER_REWINDING_ACTIVATE = 5;
        public const int TRIGGER_REWINDING_DESACTIVATE = 6;

        private const string COMP_TOGGLE_ANIMATION = "Linker/ToggleAnimations/ToggleAnimation";
        private const string TOGGLE_ANIMATION = "Activated Halo ";

        /// <summary>
        /// Multiplies the icon spin: the sign sets the direction and 0 (the default until a
        /// subclass sets it) stops the icon.
        /// </summary>
        protected float linkerDirection;

        //Animations
        private GameObject _toggleAnimations;
        private tk2dSpriteAnimator tk2dSpriteAnimatorToggle1;
        private tk2dSpriteAnimator tk2dSpriteAnimatorToggle2;
        private tk2dSpriteAnimator tk2dSpriteAnimatorToggle3;

        private GameObject rotatingIcon;
        private GameObject linker;

        public float LinkerDirection
        {
            get { return linkerDirection; }
        }

        #region ------------- INITIALIZE -----------------

        protected override void VGetReferences()
        {
            base.VGetReferences();

            // Child paths must exist: a missing path makes Find return null and the following
            // member access throws. The halo container starts hidden and is shown only by
            // PlayToggleAnimation.
            _toggleAnimations = transform.FindChild("Linker/ToggleAnimations").gameObject;
            _toggleAnimations.SetActive(false);
            tk2dSpriteAnimatorToggle1 = transform.Find("Linker/ToggleAnimations/ToggleAnimation1").GetComponent<tk2dSpriteAnimator>();
            tk2dSpriteAnimatorToggle2 = transform.Find("Linker/ToggleAnimations/ToggleAnimation2").GetComponent<tk2dSpriteAnimator>();
            tk2dSpriteAnimatorToggle3 = transform.Find("Linker/ToggleAnimations/ToggleAnimation3").GetComponent<tk2dSpriteAnimator>();
            // Only the second animator's completion hides the container, so the first or third
            // halo is cut off if its clip is longer.
            tk2dSpriteAnimatorToggle2.AnimationCompleted += (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) =>
                {
                    _toggleAnimations.SetActive(false);
                };
            
            rotatingIcon = transform.Find("Linker/Icon").gameObject;
            linker = transform.Find("Linker").gameObject;
        }
        #endregion


        internal override void VUpdate()
        {
            RotateIcon();
        }

        #region ------------- ANIMATIONS -----------------
        protected void PlayToggleAnimation()
        {
            // Clip names are "Activated Halo 1", "Activated Halo 2" and "Activated Halo 3".
            tk2dSpriteAnimatorToggle1.Play(TOGGLE_ANIMATION + "1");
            tk2dSpriteAnimatorToggle2.Play(TOGGLE_ANIMATION + "2");
            tk2dSpriteAnimatorToggle3.Play(TOGGLE_ANIMATION + "3");

            _toggleAnimations.SetActive(true);
        }
        #endregion

        #region --------- ICON BEHAVIOURS -------------

        /// <summary>
        /// Counter-rotates the icon by the object's and linker's local z angles so it sits level
        /// relative to the object's parent; e.g. object 30° and linker 60° give the icon -90°, net
        /// 0°.
        /// </summary>
        protected void ResetIconAngle()
        {
            float angleOffset = transform.localEulerAngles.z;
            float linkerAngleOffset = linker.transform.localEulerAngles.z;

            rotatingIcon.transform.localEulerAngles = new Vector3(0, 0, -(angleOffset + linkerAngleOffset));
        }

        protected void RotateIcon()
        {
            // 720 degrees per second times speed and direction; with speed 1, direction 1 and a
            // 1/60 s frame, that is 12° per frame, two turns per second.
            rotatingIcon.transform.Rotate(new Vector3(0, 0, 720 * GetRotateIconSpeed() * Time.deltaTime * linkerDirection));
        }

        /// <summary>
        /// Subclasses override this to scale the spin rate; the base value 1 keeps 720°/s.
        /// </summary>
        public virtual float GetRotateIconSpeed()
        {
            return 1;
        }
        #endregion

        #region ------------------- ACTIONS -----------------------
        /// <summary>
        /// The settled states raise their event without playing the halo animation.
        /// </summary>
        public void OnObjectActivated()
        {
            if (OnTriggerActivated != null)
                OnTriggerActivated();
        }

        public void OnObjectDesactivated()
        {
            if (OnTriggerDesactivated != null)
                OnTriggerDesactivated();
        }

        /// <summary>
        /// The halo animation plays only when the event has at least one subscriber; the same holds
        /// for the other three transitional methods below.
        /// </summary>
        public void OnObjectActivating()
        {
            if (OnTriggerActivating != null)
            {
                PlayToggleAnimation();
                OnTriggerActivating();
            }
        }

        public void OnObjectDesactivating()
        {
            if (OnTriggerDesactivating != null)
            {
                PlayToggleAnimation();
                OnTriggerDesactivating();
            }
        }

        public void OnObjectRewindingActivate()
        {
            if (OnTriggerRewindingActivate != null)
            {
                PlayToggleAnimation();
                OnTriggerRewindingActivate();
            }
        }

        public void OnObjectRewindingDesactivate()
        {
            if (OnTriggerRewindingDesactivate != null)
            {
                PlayToggleAnimation();
                OnTriggerRewindingDesactivate();
            }
        }

        public abstract void ActionTrigger();

        #endregion
    }
}
