/*
 * Turns a press-and-drag on the object's collider into a value between 0 and MaxValue on the base
 * ValueBar. Start subscribes to the tk2dUIItem's down and release events and stores the collider's
 * world-space left edge, right edge and width. The press and release handlers only switch the drag
 * state. While that state is Dragging, Update projects the primary pointer into world space each
 * frame. It takes the pointer's horizontal offset from the left edge as a fraction of the width
 * and passes MaxValue times that fraction to SetNewValue.
 */
using UnityEngine;

namespace Briteto
{
    public class ValueBarSlider : ValueBar
    {
        public tk2dUIItem m_tk2dUIItem;
        /// <summary>
        /// Starts at Idle, the enum's default, so Update does nothing until the first press.
        /// </summary>
        SliderState m_curState;

        private enum SliderState
        {
            Idle,
            Dragging,
            Count
        }

        private Vector2 PrimaryInputPosition
        {
            get
            {
                // The first touch is read, or the mouse when there is no touch, so two-finger
                // drags follow whichever touch is index 0.
                return Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
            }
        }
        float m_colliderZeroValueWorldPosX;
        float m_colliderMaxValueWorldPosX;
        float m_totalWorldWidth;

        protected override void Start()
        {
            base.Start();

            // An empty inspector slot falls back to a tk2dUIItem on the same object; without one,
            // the object is switched off before any handler is subscribed.
            if (m_tk2dUIItem == null)
            {
                m_tk2dUIItem = GetComponent<tk2dUIItem>();

                if (m_tk2dUIItem == null)
                {
                    TDebug.LogWarning("Unable to find tk2dUIItem on UI Slider. This is needed for this script to function correctly! Disabling GameObject");
                    this.gameObject.SetActive(false);
                    return;
                }
            }

            m_tk2dUIItem.OnDown += OnTouchStart;
            m_tk2dUIItem.OnRelease += OnTouchEnd;

            if(GetComponent<Collider>() == null)
            {
                TDebug.LogWarning("There's no collider on this slider. Disabling");
                this.gameObject.SetActive(false);
                return;
            }
            // Bounds are world-space and axis-aligned, so the centre minus and plus the extents
            // gives the left and right x that the value range is mapped onto.
            Vector3 center = GetComponent<Collider>().bounds.center;
            Vector3 minWorldPos = center - GetComponent<Collider>().bounds.extents;
            Vector3 maxWorldPos = center + GetComponent<Collider>().bounds.extents;
            m_colliderZeroValueWorldPosX = minWorldPos.x;
            m_colliderMaxValueWorldPosX = maxWorldPos.x;
            m_totalWorldWidth = maxWorldPos.x - minWorldPos.x;
        }


        void Update()
        {
            if ( m_curState != SliderState.Dragging )
            {
                return;
            }

            Vector3 worldPos = Camera.main.ScreenToWorldPoint(PrimaryInputPosition);

            float clampedWorldPos = worldPos.x;
            clampedWorldPos = Mathf.Clamp(clampedWorldPos, m_colliderZeroValueWorldPosX, m_colliderMaxValueWorldPosX);

            // Example: a collider from x -2 to 2 (width 4) and a pointer at x 1 give diff 3 and a
            // fraction of 0.75; a pointer at 1.99 gives 0.9975, which the snap below turns into 1.
            float diff = clampedWorldPos - m_colliderZeroValueWorldPosX;
            float val = diff / m_totalWorldWidth;

            val = Mathf.Clamp(val, 0f, 1f);
            // Values from 0.995 up snap to a full bar, so the maximum can be reached without
            // hitting the collider's exact edge.
            val = val >= 0.995f ? 1f : val;

            float finalWorldValue = MaxValue  * val;

            SetNewValue(finalWorldValue);
        }


        void OnTouchStart()
        {
            m_curState = SliderState.Dragging;
        }

        void OnTouchEnd()
        {
            m_curState = SliderState.Idle;
        }
    }
}
