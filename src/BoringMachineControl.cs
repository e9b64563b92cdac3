/*
 * Pushes a digger along its local forward axis while a CnControls axis is held past 0.6, at
 * PowerBoring units per second at full input. Each frame it reports through an Action<CheckState>
 * callback whether it is boring. Awake installs a default callback that plays the boring particles
 * on Check and stops them otherwise. SetChangeStateCallback replaces that callback outright, so a
 * caller that sets its own also takes over the particles. The boring sound follows a toggle that
 * acts only when the moving state changes.
 */
using System;
using UnityEngine;

namespace Construction
{
    [RequireComponent(typeof(Rigidbody))]

    public class BoringMachineControl : MonoBehaviour 
    {
        private const float PowerBoring = 2f;

        private CheckState state;

        private Action<CheckState> onChangeState;

        [SerializeField]
        private Transform digger;
        [SerializeField]
        private string BoringMachineRotateAxis;
        [SerializeField]
        private ParticleSystem[] particlesBoring;
        private bool currentBoringState;
        [SerializeField]
        private AudioSource audioBoring;

        private bool isDig;
        private bool isBoringSound = false;
        private CheckState boringState = CheckState.None;
        private Vector3 startPos;
        private float currentOffset;
        private float minLocationOffset = -100f;
        private float maxLocationOffset = 100f;

        void Start()
        {
            // Each Update rebuilds the position from this resting point plus the clamped offset.
            startPos = transform.localPosition;
        }

        private void Awake()
        {
            currentBoringState = false;
            BoringSound(false);
            // Update invokes this every frame, so Play or Stop is called on the particles every
            // frame, not only when the state changes.
            SetChangeStateCallback((state) =>
               {
                   boringState = state;
                   if (boringState == CheckState.Check)
                   {
                       foreach (var particleBoring in particlesBoring)
                       {
                           particleBoring.Play();
                       }
                   }
                   else
                   {
                       foreach (var particleBoring in particlesBoring)
                       {
                           particleBoring.Stop();
                       }
                   }
               }
            );
        }

        /// <summary>
        /// Only one callback is held: setting a new one discards the particle-driving default, and
        /// passing null silences notifications because Update checks for null.
        /// </summary>
        public void SetChangeStateCallback(Action<CheckState> onChangeState)
        {
            this.onChangeState = onChangeState;
        }

        private void Update()
        {
            float value = CnControls.CnInputManager.GetAxis(BoringMachineRotateAxis);

            isBoringSound = false;
            if (value > 0.6f)
            {
                state = CheckState.Check;
                // Example: at full input 1 the offset grows by 2 units per second, clamped to
                // -100..100.
                currentOffset = Mathf.Min(Mathf.Max(currentOffset + value * PowerBoring * Time.deltaTime, minLocationOffset), maxLocationOffset);
                transform.localPosition = startPos + transform.localRotation * Vector3.forward * currentOffset;
                isBoringSound = true;
            }
            else
            {
                state = CheckState.None;
            }

            // Called every frame with the current state, not only when it changes.
            if (onChangeState != null)
                onChangeState(state);

            // The sound is toggled only on a change, so the clip is not restarted each frame.
            if (currentBoringState != isBoringSound)
            {
                BoringSound(isBoringSound);
                currentBoringState = isBoringSound;
            }
        }

        private void BoringSound(bool enable)
        {
            if (enable)
            {
                audioBoring.Play();
            }
            else
            {
                audioBoring.Stop();
            }
        }
    }
}
