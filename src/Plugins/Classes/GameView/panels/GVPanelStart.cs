/*
 * Runs the level start panel: it gathers the title, the free camera's crystal cost label, the
 * crystal counter animator and a tutorial preview found in the scene, then shows the counter on
 * start. Button actions become events for free camera press and release, start and back. When
 * IsTutoLevel is true, the free camera press first launches the tutorial preview and then raises
 * its event.
 */
using Lib.Utils;
using UnityEngine;
using Lib.Localization;

namespace Zalriro.GameView.HUD
{
    public class GVPanelStart : GVPanel
    {
        public delegate void OnActionHandler();

        public event OnActionHandler OnFreecamAction;
        public event OnActionHandler OnFreecamReleasedAction;
        public event OnActionHandler OnStartAction;
        public event OnActionHandler BackAction;

        public bool IsTutoLevel { get; set; }

        tk2dTextMeshLocalized m_title;
        tk2dTextMesh m_previewPrice;
        Animator m_animator;
        GVTutorialPreview _tutorialPreview;

        public string LevelKey
        {
            get { return m_title.LocalizedKey; }
            set { m_title.LocalizedKey = value; }
        }

        public int PreviewPrice
        {
            // The value is parsed back from the displayed text, so int.Parse throws if the label
            // holds anything but an integer.
            get { return int.Parse(m_previewPrice.text); }
            set
            {
                m_previewPrice.text = value.ToString();
                // Commit rebuilds the text mesh so the new number is actually displayed.
                m_previewPrice.Commit();
            }
        }

        #region GamePanel
        internal override void VAwake()
        {
            base.VAwake();
            // Every panel starts as a non-tutorial level until its owner sets this.
            IsTutoLevel = false;
        }

        protected override void VGetReferences()
        {
            base.VGetReferences();

            m_title = GameObjectUtils.GetComponent<tk2dTextMeshLocalized>(transform.Find("Text/Level Title").gameObject);
            m_animator = GameObjectUtils.GetComponent<Animator>(transform.Find("Crystal counter").gameObject);
            m_previewPrice = GameObjectUtils.GetComponent<tk2dTextMesh>(transform.Find("Free Cam/Button/Crystal Cost").gameObject);

            // This searches the whole scene and yields null if no preview exists, but it is used
            // only when IsTutoLevel is true.
            _tutorialPreview = FindObjectOfType<GVTutorialPreview>();
        }

        internal override void VStart()
        {
            m_animator.SetBool("Visible", true);
        }
        #endregion

        #region GUI Actions
        void ACT_Start()
        {
            if (OnStartAction != null)
                OnStartAction();
        }

        void ACT_UseFreecam()
        {
            // The preview is launched before OnFreecamAction is raised, so subscribers run after
            // it has started.
            if (IsTutoLevel)
                _tutorialPreview.Launch();
            if (OnFreecamAction != null)
                OnFreecamAction();
        }

        void ACT_ReleaseCam()
        {
            if (OnFreecamReleasedAction != null)
                OnFreecamReleasedAction();
        }

        void ACT_Back()
        {
            if (BackAction != null)
                BackAction();
        }

        void ACT_Help()
        {
            Application.OpenURL("http://route.studio.example/?location=antyzreddit");
        }
        #endregion

    }
}
