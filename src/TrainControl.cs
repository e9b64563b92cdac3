/*
 * Moves a machine back and forth along its local forward axis from a CnControls axis, and drives
 * two hydraulic parts, the bases vertically and the head sideways, from GUIController events.
 * Event values below 0.4 set a part to move down, above 0.6 up, and between them hold it; each
 * Update then moves the active parts 0.2 units per second. Raising the bases to the top calls
 * TaskWTW.instance.Victory. A movement sound and a hydraulic sound follow per-frame flags and are
 * started or stopped only when a flag changes.
 */
using UnityEngine;

namespace Construction
{
    public class TrainControl : MonoBehaviour
    {
        private static TrainControl _instance;

        public static TrainControl instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<TrainControl>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Replaces the clamp range for currentOffset; the offset is clamped to the new range only
        /// the next time input moves it.
        /// </summary>
        public void SetOffsetLimits(float minOffset, float maxOffset)
        {
            this.minLocationOffset = minOffset;
            this.maxLocationOffset = maxOffset;
        }

        [SerializeField]
        private string inputAxesName;

        [SerializeField]
        private string BasesEventTag;
        [SerializeField]
        private string HeadEventTag;
        [SerializeField]
        private float speed;
        [SerializeField]
        private Transform bases;
        [SerializeField]   
        private Transform head;

        [Header("Audio")]
        private bool playHydraulicSound = false;
        private bool playMoveSound = false;
        private bool currentHydraulicStatus;
        private bool currentMoveStatus;

        [SerializeField]
        private AudioSource hydraulicSound;
        [SerializeField]
        private AudioSource MoveSound;

        public float currentOffset;

        private Vector3 startPos;
        private Vector3 startBasesPosition;
        private Vector3 startHeadPosition;
        private Vector3 currentBasesPosition;
        private Vector3 currentHeadPosition;
        private float minLocationOffset = -1000f;
        private float maxLocationOffset = 1000f;
    
        private ManipulatorState basesManipulatorState = ManipulatorState.Zero;
        private ManipulatorState headManipulatorState = ManipulatorState.Zero;

        void Start()
        {
            startPos = transform.localPosition;
            startBasesPosition = bases.localPosition;
            startHeadPosition = head.localPosition;
            Singleton<GUIController>.Instance.AddEventListener(BasesEventTag, BasesChangeState);
            Singleton<GUIController>.Instance.AddEventListener(HeadEventTag, HeadChangeState);
     
            currentHydraulicStatus = false;
            currentMoveStatus = false;
            MoveAgregatSound(false);
            HydraulicSound(false);
        }

        private void BasesChangeState(float value)
        {
            if (value < 0.4f)
            {
                basesManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                basesManipulatorState = ManipulatorState.Up;
            }
            else
            {
                basesManipulatorState = ManipulatorState.Zero;
            }
        }

        private void HeadChangeState(float value)
        {
            if (value < 0.4f)
            {
                headManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                headManipulatorState = ManipulatorState.Up;
            }
            else
            {
                headManipulatorState = ManipulatorState.Zero;
            }
        }

        void Update()
        {
            float value = CnControls.CnInputManager.GetAxis(inputAxesName);

            // Both flags are reset each frame before the movement code sets them, so a sound keeps
            // playing only through frames with motion.
            playMoveSound = false;
            playHydraulicSound = false;
            // Input within -0.6..0.6 is a dead zone; beyond it the offset moves in the input's
            // direction.
            if (value < -0.6f || value > 0.6f)
            {
                currentOffset = Mathf.Min(Mathf.Max(currentOffset + value * speed * Time.deltaTime, minLocationOffset), maxLocationOffset);
                transform.localPosition = startPos + transform.localRotation * Vector3.forward * currentOffset;
                playMoveSound = true;
            }

            // The states persist between events, so a part keeps moving every frame until an event
            // brings its value back between 0.4 and 0.6.
            if (basesManipulatorState == ManipulatorState.Up) MoveBase(0.2f * Time.deltaTime);
            else if (basesManipulatorState == ManipulatorState.Down) MoveBase(-0.2f * Time.deltaTime);

            if (headManipulatorState == ManipulatorState.Up) MoveHead(0.2f * Time.deltaTime);
            else if (headManipulatorState == ManipulatorState.Down) MoveHead(-0.2f * Time.deltaTime);

            if (currentMoveStatus != playMoveSound)
            {
                MoveAgregatSound(playMoveSound);
                currentMoveStatus = playMoveSound;
            }

            if (currentHydraulicStatus != playHydraulicSound)
            {
                HydraulicSound(playHydraulicSound);
                currentHydraulicStatus = playHydraulicSound;
            }
        }

        public void MoveBase(float incrementPos)
        {
            // The vertical offset of the bases stays within -1.5..1.
            currentBasesPosition.y = Mathf.Min(Mathf.Max(currentBasesPosition.y + incrementPos, -1.5f), 1f);
            bases.localPosition = startBasesPosition + currentBasesPosition;
            // MoveHead rebuilds the head's position from startHeadPosition, so copying the head's
            // current height here keeps that height when the head next moves sideways.
            startHeadPosition.y = head.localPosition.y;
            playHydraulicSound = true;

            // At the top, Victory is called and the offset drops to 0.8, but the transform shows
            // the drop only on the next MoveBase call. Holding Up climbs the 0.2 back in one
            // second and reaches the top again.
            if (currentBasesPosition.y >= 1f) {
                TaskWTW.instance.Victory();
                currentBasesPosition.y = 0.8f;
                return;
            }
         
        }

        public void MoveHead(float incrementPos)
        {
            // The head's sideways offset stays within -1..1.
            currentHeadPosition.x = Mathf.Min(Mathf.Max(currentHeadPosition.x + incrementPos, -1f), 1f);
            head.localPosition = startHeadPosition + currentHeadPosition;
            playHydraulicSound = true;
        }

        private void HydraulicSound(bool enable)
        {
            if (enable)
            {
                hydraulicSound.Play();
            }
            else
            {
                hydraulicSound.Stop();
            }
        }

        private void MoveAgregatSound(bool enable)
        {
            if (enable)
            {
                MoveSound.Play();
            }
            else
            {
                MoveSound.Stop();
            }
        }
    }
}
