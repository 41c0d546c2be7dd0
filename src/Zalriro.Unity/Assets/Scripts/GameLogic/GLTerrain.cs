/*
 * Lets the player dig a 2D terrain by dragging a finger or mouse while a dig gauge drains.
 * Level-state events from GLLevelStates switch digging on and off, and on reload rebuild the
 * terrain and refill the gauge. A press (VOnClick) starts a drag, with VRayCast accepting hits on
 * this object or on layers 9 and 28. Each frame CheckFingerDig digs along the path since the last
 * finger position. DigAt turns the amount Terrain2D reports as dug into gauge cost scaled by two
 * coefficients, and reports the new fill ratio through OnFingerDig or a miss through
 * OnFingerDigFailed.
 */
using UnityEngine;
using System;
using Lib.InGame.Terrain2D;
using Lib.GameEngine.Inputs.Interactions;
using Lib.Localization;

public delegate void OnFingerDigHandler(float x, float y, float jaugeLevel);
public delegate void OnFingerDigFailedHandler();

namespace Zalriro.GameLogic
{
    public class GLTerrain : Clickable, IGLTerrain
    {
        public Transform _trailPrefab;

        /// <summary>
        /// Gauge capacity; listeners get jaugeLevel / MAX_DIG, so 3250 reports 0.5.
        /// </summary>
        private const float MAX_DIG = 6500;

        /// <summary>
        /// Data related to the terrain
        /// </summary>
        private Terrain2D terrain;

        private bool digging;
        private Vector2 lastFingerPos;
        /// <summary>
        /// Kept in [0, MAX_DIG] by the clamp in DigAt and Clamp01 in Reset.
        /// </summary>
        private float jaugeLevel;
        private float m_jaugeCoeff;

        public event OnFingerDigHandler OnFingerDig;
        public event OnFingerDigFailedHandler OnFingerDigFailed;

        public float JaugeCoeff { get { return m_jaugeCoeff; } set { m_jaugeCoeff = value; } }
        /// <summary>
        /// An auto-property defaults to 0, which would make digging free; VAwake replaces 0 with 1.
        /// </summary>
        public float JaugeCoeffMult { get; set; }

        /// <summary>
        /// Singleton instance of GLTerrain
        /// </summary>
        public static IGLTerrain instance;

        /// <summary>
        /// The trail left by the finger while digging
        /// </summary>
        private Transform _trail = null;

        internal void Awake()
        {
            instance = this;
            m_jaugeCoeff = 1;
            
        }

        internal override void VAwake()
        {
            base.VAwake();

            // Reloaded rebuilds the terrain and refills the gauge but leaves digging off until a
            // Started or Resumed state arrives.
            GLLevelStates.instance.OnLevelStateChanged += (LevelState state) =>
            {
                switch (state)
                {
                    case LevelState.EditMode:
                        ActivateEdition();
                        break;
                    case LevelState.Started:
                    case LevelState.Resumed:
                        ActivateDig();
                        break;
                    case LevelState.Paused:
                    case LevelState.Lost:
                    case LevelState.Won:
                        DeactivateDig();
                        break;
                    case LevelState.Reloaded:
                        Reset(true);
                        DeactivateDig();
                        break;
                }
            };

            if(JaugeCoeffMult == 0)
            {
                JaugeCoeffMult = 1;
            }

            // Needs GLHero.instance assigned by the time this VAwake runs.
            GLHero.instance.OnPowerupConsummed += OnPlayerPowerupConsummed;

            terrain = GetComponent<Terrain2D>();
            // One trail is created per terrain and only toggled on press and release afterwards.
            _trail = Instantiate(_trailPrefab);
            _trail.GetComponent<TrailRenderer>().sortingLayerName = "Diggable Zone";
            _trail.GetComponent<TrailRenderer>().sortingOrder = 15;

            digging = false;
        }

        internal override void VStart()
        {
            // A level value of exactly 1 fills the gauge without raising OnFingerDig; any other
            // value goes through Reset, e.g. 0.4 gives 2600 and notifies listeners.
            if (GLLevelStates.instance.DiggingJaugeLevel.Equals(1))
            {
                ResetJauge();
            }
            else
            {
                Reset(false);
            }
            // The terrain starts non-diggable; the level-state handler enables it.
            DeactivateDig();
        }

        internal override void VUpdate()
        {
            base.VUpdate();
            CheckFingerDig();
        }

        protected override bool VRayCast(Vector2 onScreenPosition)
        {
            // A zero direction makes the ray test only the collider under the touched point.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(onScreenPosition), Vector2.zero);
            // Any exception during the check is swallowed and counts as a miss.
            try
            {
                if (hit.collider != null && hit.collider.gameObject != null
                        && (hit.collider.gameObject.GetInstanceID().Equals(gameObject.GetInstanceID())
                        || hit.collider.gameObject.layer == 9
                        || hit.collider.gameObject.layer == 28))
                {
                    return true;
                }

            }
            catch(Exception)
            {
            }

            return false;
        }

        protected override void VOnClick()
        {
            base.VOnClick();
            _trail.gameObject.SetActive(true);
            digging = true;
            // Vector2.zero marks "no previous position", so the first frame of a drag digs only
            // the touched point.
            lastFingerPos = Vector2.zero;
        }

        protected override void VOnRelease()
        {
            base.VOnRelease();
            _trail.gameObject.SetActive(false);
            digging = false;
        }

        public void CollectCellContour(GameObject contour)
        {
            terrain.CollectCellContour(contour);
        }


        private void RebuildTerrain()
        {
            // Border contours are collected before the cells are destroyed and rebuilt.
            Border[] borders = FindObjectsOfType<Border>();
            foreach (var border in borders)
            {
                terrain.CollectCellContour(border.gameObject);
            }


            Transform cellsContainer = terrain.transform.Find("01 Cells Container");

            foreach (Transform cell in cellsContainer)
            {
                // The runtime mesh is destroyed explicitly because destroying the GameObject does
                // not free a mesh asset.
                Destroy(cell.GetComponent<MeshFilter>().sharedMesh);
                Destroy(cell.gameObject);
            }

            terrain.PopulateDataArray();
            terrain.BuildEntireTerrain();
        }

        private void CheckFingerDig()
        {
            if (!digging)
            {
                return;
            }

            // Clicked selects the mouse position; otherwise the current touch is used.
            Vector3 worldFingerPos = Camera.main.ScreenToWorldPoint(Clicked ? Input.mousePosition : GetCurrentTouchPosition());

            // The trail follows the finger only while the gauge has something left.
            if (jaugeLevel > 0)
            {
                _trail.position = new Vector3(worldFingerPos.x, worldFingerPos.y, -.5f);
            }

            // Edit mode digs directly, with no gauge cost and no diggable check.
            if (terrain.editMode)
            {
                terrain.FingerDig(worldFingerPos.x, worldFingerPos.y);
            }
            else if (terrain.diggable)
            {
                if (!lastFingerPos.Equals(Vector2.zero))
                {
                    Vector2 vDist = (Vector2)worldFingerPos - lastFingerPos;

                    // Steps every 0.2 world units; a 1.0 move gives nbStep 5, so points at 0.2,
                    // 0.4, 0.6 and 0.8 are dug here and the endpoint below. The loop stops at the
                    // first point DigAt refuses.
                    int nbStep = Mathf.CeilToInt(vDist.magnitude / .2f);
                    for (int i = 1; i < nbStep; i++)
                    {
                        Vector2 p = lastFingerPos + ((float)i / (float)nbStep) * vDist;
                        if (!DigAt(p.x, p.y)) break;
                    }
                }

                // The endpoint is still tried even if interpolation stopped early.
                DigAt(worldFingerPos.x, worldFingerPos.y);

                lastFingerPos = worldFingerPos;
            }
        }

        private bool DigAt(float x, float y)
        {
            // If the player has remaining digging jauge
            if (jaugeLevel > 0 || GLHero.instance.IsPowerupActive(GLConstants.BONUS_DIGGINGINFINITE))
            {
                // We dig the terrain
                jaugeLevel = Mathf.Clamp(jaugeLevel - (terrain.FingerDig(x, y) * m_jaugeCoeff * JaugeCoeffMult), 0, MAX_DIG);

                if (OnFingerDig != null)
                    OnFingerDig.Invoke(x, y, jaugeLevel / MAX_DIG);
                return true;
            }
            else
            {
                // Over ground that is already dug, an empty gauge returns false without raising
                // the failure event.
                if (!IsDiggedAt(new Vector3(x, y, 0)))
                {
                    if (OnFingerDigFailed != null)
                        OnFingerDigFailed();
                    return false;
                }

            }
            return false;
        }

        public void RefillAt(float x, float y)
        {
            terrain.RefillAt(x, y);
        }

        /// <summary>
        /// Returns if the terrain at the specified point has be digged
        /// </summary>
        public bool IsDiggedAt(Vector3 worldCoords)
        {
            return terrain.IsDiggedAt(worldCoords.x, worldCoords.y);
        }

        /// <summary>
        /// Reinitializes the digging abilities of the player
        /// </summary>
        public void ResetJauge()
        {
            // Does not raise OnFingerDig, so listeners keep their previous ratio.
            jaugeLevel = MAX_DIG;
        }

        public void DeactivateDig()
        {
            terrain.diggable = false;
        }

        public void ActivateDig()
        {
            terrain.diggable = true;
        }

        /// <summary>
        /// Edit mode only enables digging here; CheckFingerDig reads the terrain's own editMode
        /// flag.
        /// </summary>
        public void ActivateEdition()
        {
            ActivateDig();
        }

        public void ShipDig(GameObject border, Vector3 shipPosition)
        {
            terrain.ShipDig(border, shipPosition);
        }

        private void Reset(bool rebuildTerrain) 
        {
            if (rebuildTerrain)
            {
                RebuildTerrain();    
            }
            
            // Clamp01 keeps the stored level fraction in range, e.g. 1.5 still gives MAX_DIG.
            jaugeLevel = MAX_DIG * Mathf.Clamp01(GLLevelStates.instance.DiggingJaugeLevel);

            if (OnFingerDig != null)
                //This is OK in terms of dependencies :
                //Can't access the method directly without void override method
                OnFingerDig.Invoke(-9999, -9999, jaugeLevel / MAX_DIG);
            
        }

        private void OnPlayerPowerupConsummed(int bonusIndex, bool hasCooldown, bool reset)
        {
            switch (bonusIndex)
            {
                // Consuming this powerup turns digging off until a level state turns it back on.
                case GLConstants.BONUS_PEREMOMON:
                    DeactivateDig();
                    break;
            }
        }

        public bool IsJaugeEmpty()
        {
            // Because of the clamp in DigAt, an empty gauge is exactly 0.
            return jaugeLevel <= 0;
        }
    }
}
