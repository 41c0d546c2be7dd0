/*
 * Drives an in-game button's visuals from the state of a linked TriggeredObject. VGetReferences
 * finds the halo animators, the icon and the linker under the "Linker" child and reads the
 * TriggeredObject from m_linkedObject. VAwake then subscribes six handlers to that object's
 * events. Each handler records a state code and calls the subclass's SetOn or SetOff; transitional
 * events also play the halo animation, and settled events re-zero the icon angle. Every update
 * spins the icon at a speed and direction read from the trigger object, and subclasses can fire
 * the object through ActionTrigger.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameLogic.Interactive.Button
{
    public abstract class GeneralButton : PausableBehaviour
    {
        protected const string COMP_TOGGLE_ANIMATION = "Linker/ToggleAnimations/ToggleAnimation";
        /// <summary>
        /// Clip-name prefix: PlayToggleAnimation appends 1, 2 and 3, so the animators play
        /// "Activated Halo 1" to "Activated Halo 3".
        /// </summary>
        protected const string TOGGLE_ANIMATION = "Activated Halo ";

        /// <summary>
        /// Degrees per second before scaling; with icon speed 1, direction 1 and a 0.02 s frame,
        /// RotateIcon turns the icon 14.4 degrees.
        /// </summary>
        private const float BUTTON_ICON_ROTATION = 720f;

        /// <summary>
        /// State codes stored in m_triggerObjState; only STATE_DESACTIVATING is read back, in
        /// VStart.
        /// </summary>
        private const int STATE_ACTIVATING = 1;
        private const int STATE_DESACTIVATING = 2;
        private const int STATE_DESACTIVATED = 3;
        private const int STATE_ACTIVATED = 4;
        private const int STATE_REWINDING_ACTIVATE = 5;
        private const int STATE_REWINDING_DESACTIVATE = 6;

        /// <summary>
        /// Assigned from outside; when null a warning is logged, m_triggerObject stays null and no
        /// events are subscribed.
        /// </summary>
        public Transform m_linkedObject;
        private Transform m_linker;

        GameObject m_toggleAnimations;

        protected TriggeredObject m_triggerObject;

        protected GameObject m_rotatingIcon;
        /// <summary>
        /// Starts at 0, which matches no state code, until the first trigger event arrives.
        /// </summary>
        protected int m_triggerObjState;

        protected tk2dSpriteAnimator m_tk2dSpriteAnimator;
        protected tk2dSpriteAnimator m_tk2dSpriteAnimatorToggle1; 
        protected tk2dSpriteAnimator m_tk2dSpriteAnimatorToggle2;
        protected tk2dSpriteAnimator m_tk2dSpriteAnimatorToggle3;

        protected tk2dSprite m_tk2dSprite;

        protected override void VGetReferences()
        {
            base.VGetReferences();

            m_tk2dSpriteAnimator = GetComponent<tk2dSpriteAnimator>();

            m_toggleAnimations = transform.FindChild("Linker/ToggleAnimations").gameObject;
            // The halo container stays hidden until PlayToggleAnimation shows it.
            m_toggleAnimations.SetActive (false);

            m_tk2dSpriteAnimatorToggle1 = transform.Find("Linker/ToggleAnimations/ToggleAnimation1").GetComponent<tk2dSpriteAnimator>();
			m_tk2dSpriteAnimatorToggle2 = transform.Find("Linker/ToggleAnimations/ToggleAnimation2").GetComponent<tk2dSpriteAnimator>();
			m_tk2dSpriteAnimatorToggle3 = transform.Find("Linker/ToggleAnimations/ToggleAnimation3").GetComponent<tk2dSpriteAnimator>();

			// Only the second halo's completion hides the container, so all three halos vanish
			// together at that moment.
			m_tk2dSpriteAnimatorToggle2.AnimationCompleted += delegate (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {   
				m_toggleAnimations.SetActive(false);
			};

            m_rotatingIcon = transform.Find("Linker/Icon").gameObject;

            m_linker = transform.Find("Linker");

            if (m_linkedObject == null) 
            {
                Debug.LogWarning("No object linked to this button " );
            }
            else 
            {
                m_triggerObject = m_linkedObject.gameObject.GetComponent<TriggeredObject>();
            }
        }

        /// <summary>
        /// Relies on m_triggerObject having been set in VGetReferences; with no trigger object the
        /// button never reacts to events.
        /// </summary>
        internal override void VAwake()
        {
            base.VAwake();

            if (m_triggerObject == null)
                return;

            m_triggerObject.OnTriggerActivated += OnTriggerActivated;
            m_triggerObject.OnTriggerActivating += OnTriggerActivating;
            m_triggerObject.OnTriggerDesactivating += OnTriggerDesactivating;
            m_triggerObject.OnTriggerDesactivated += OnTriggerDesactivated;

            m_triggerObject.OnTriggerRewindingActivate += OnTriggerRewindingActivate;
            m_triggerObject.OnTriggerRewindingDesactivate += OnTriggerRewindingDesactivate;
        }

        internal override void VStart()
        {
            base.VStart();

            if (m_triggerObject == null) 
            {
                Debug.LogWarning("No TriggeredObject found in " + gameObject.name);
            }

            // If a deactivating event already arrived before start, SetOff is applied again so the
            // button starts in its off look.
            if (m_triggerObjState == STATE_DESACTIVATING) 
            {
                SetOff();
            }
        }

        internal override void VUpdate()
        {
            base.VUpdate();
            RotateIcon();
        }

        protected void PlayToggleAnimation()
        {
            m_tk2dSpriteAnimatorToggle1.Play(TOGGLE_ANIMATION + 1);
            m_tk2dSpriteAnimatorToggle2.Play(TOGGLE_ANIMATION + 2);
            m_tk2dSpriteAnimatorToggle3.Play(TOGGLE_ANIMATION + 3);
            m_toggleAnimations.SetActive (true);
        }

        /// <summary>
        /// Triggers the object.
        /// </summary>
        protected void ActionTrigger()
        {
			// Forwards to the linked object, whose events then come back through the handlers
			// below.
			m_triggerObject.ActionTrigger();
        }

        /// <summary>
        /// Resets the icon angle.
        /// </summary>
        void ResetIconAngle()
        {
            float parentRotationZ = m_linker.transform.localEulerAngles.z;
            float localRotationZ = transform.localEulerAngles.z;

            // Cancels the linker's and the button's own local rotation: with linker at 30 and
            // button at 15 degrees, the icon is set to -45, so it sits upright relative to the
            // button's parent.
            m_rotatingIcon.transform.localEulerAngles = new Vector3(0, 0, -(parentRotationZ + localRotationZ));
        }

        /// <summary>
        /// Rotates the button's icon.
        /// </summary>
        protected void RotateIcon()
        {
            // Speed and sign both come from the trigger object, so a negative LinkerDirection
            // spins the icon the other way.
            if (m_triggerObject != null)
                m_rotatingIcon.transform.Rotate(0, 0, 
				BUTTON_ICON_ROTATION * m_triggerObject.GetRotateIconSpeed() * Time.deltaTime * m_triggerObject.LinkerDirection);
        }

        /// <summary>
        /// Settled states turn the visual on or off and snap the icon back to its neutral angle.
        /// </summary>
        protected virtual void OnTriggerActivated()
        {
            SetOn();
            m_triggerObjState = STATE_ACTIVATED;
            ResetIconAngle();
        }

        protected virtual void OnTriggerDesactivated()
        {
            SetOff();
            m_triggerObjState = STATE_DESACTIVATED;
            ResetIconAngle();
        }

        protected virtual void OnTriggerActivating()
        {
            PlayToggleAnimation();
            SetOn();
            m_triggerObjState = STATE_ACTIVATING;
        }

        protected virtual void OnTriggerDesactivating()
        {
            PlayToggleAnimation();
            SetOff();
            m_triggerObjState = STATE_DESACTIVATING;
        }

        /// <summary>
        /// A rewind of an activation shows the off look, and a rewind of a deactivation the on
        /// look, each with the halo animation.
        /// </summary>
        protected virtual void OnTriggerRewindingActivate()
        {
            PlayToggleAnimation();
            SetOff();
            m_triggerObjState = STATE_REWINDING_ACTIVATE;
        }

        protected virtual void OnTriggerRewindingDesactivate()
        {
            PlayToggleAnimation();
            SetOn();
            m_triggerObjState = STATE_REWINDING_DESACTIVATE;
        }

        /// <summary>
        /// Subclasses define what "on" and "off" look like; every handler above relies on them.
        /// </summary>
        protected abstract void SetOn();
        protected abstract void SetOff();
    }
}
