/*
 * Moves a machine forward along its own local forward axis while a CnControls input axis is held
 * past 0.6. Its particle systems play during the motion, and a movement sound starts and stops
 * only when the moving state changes. Start records the resting local position, and each Update
 * rebuilds the position from it plus a clamped offset, so the offset, not accumulated transform
 * changes, decides where the machine stands.
 */
using UnityEngine;

namespace Construction
{
    public class BallastRegulatingControll : MonoBehaviour
    {
        [SerializeField]
        private string MoveEventTag;
        private bool isSound = false;
        [SerializeField]
        private float speed;
        [SerializeField]
        private ParticleSystem[] particles;
        [SerializeField]
        private AudioSource audioMove;
        private bool currentSoundState;
    
        /// <summary>
        /// Distance from startPos along the local forward axis, kept within
        /// minLocationOffset..maxLocationOffset.
        /// </summary>
        public float currentOffset;
        private Vector3 startPos;
        private float minLocationOffset = -1000f;
        private float maxLocationOffset = 1000f;

        void Start()
        {
            startPos = transform.localPosition;
            currentSoundState = false;
            MoveSound(false);
        }

        private void Update()
        {
            float value = CnControls.CnInputManager.GetAxis(MoveEventTag);

            isSound = false;
            // Only positive input moves the machine: values at or below 0.6, including any
            // negative value, stop the particles and leave the offset unchanged.
            if (value > 0.6f)
            {
                Effect(true);
                // Example: with speed 2 and a full axis value of 1, the offset grows by 2 units
                // per second until it reaches 1000.
                currentOffset = Mathf.Min(Mathf.Max(currentOffset + value * speed * Time.deltaTime, minLocationOffset), maxLocationOffset);
                transform.localPosition = startPos + transform.localRotation * Vector3.forward * currentOffset;
                isSound = true;
            }
            else
            {
                Effect(false);
            }

            // The audio is started or stopped only on a change, so Play is not restarted every
            // frame while moving.
            if (currentSoundState != isSound)
            {
                MoveSound(isSound);
                currentSoundState = isSound;
            }
        }

        private void Effect(bool active)
        {
            foreach (var particle in particles)
            {
                if (active)
                {
                    particle.gameObject.SetActive(true);
                    particle.Play();
                }
                else
                {
                    particle.gameObject.SetActive(false);
                    particle.Stop();
                }

            }
        }

        private void MoveSound(bool enable)
        {
            if (enable)
            {
                audioMove.Play();
            }
            else
            {
                audioMove.Stop();
            }
        }

    }
}
