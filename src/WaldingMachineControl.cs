/*
 * Moves a welding machine along its local forward axis from one CnControls axis and swings its
 * welding head about the local y axis from another. Movement, rotation and welding each have their
 * own sound. Movement and rotation sounds follow per-frame flags and change only when a flag
 * flips. Welding is switched from outside through StartWelding, which toggles the particle effect
 * and the welding sound together.
 */
using UnityEngine;

namespace Construction
{
    public class WaldingMachineControl : MonoBehaviour
    {
        [SerializeField]
        private string inputAxesName;

        [SerializeField]
        private string WeldingEventTag;
        [SerializeField]
        private float speed;
        [SerializeField]
        private Transform welding;
        [SerializeField]
        private ParticleSystem particlesWelding;
        [SerializeField]
        private AudioSource audioMove;      
        [SerializeField]
        private AudioSource audioRotation;
        [SerializeField]
        private AudioSource audioWelding;

        private bool isMove = false;
        private bool isRotation = false;
        private bool currentMoveState;
        private bool currentWeldingState;
        private bool currentRotationState;

        public float currentOffset;
        private Vector3 startPos;
        private float minLocationOffset = -1000f;
        private float maxLocationOffset = 1000f;

        void Start()
        {
            startPos = transform.localPosition;
            currentMoveState = false;
            currentWeldingState = false;
            currentRotationState = false;
            Sound(false, audioMove);
            Sound(false, audioRotation);
            Sound(false, audioWelding);
        }

        private void Update()
        {
            float value = CnControls.CnInputManager.GetAxis(inputAxesName);
            float weldingValue = CnControls.CnInputManager.GetAxis(WeldingEventTag);

            // Both flags are reset every frame; the movement code and RotateWelding set them again
            // only while motion happens.
            isMove = false;
            isRotation = false;
            if (value < -0.6f || value > 0.6f)
            {
                currentOffset = Mathf.Min(Mathf.Max(currentOffset + value * speed * Time.deltaTime, minLocationOffset), maxLocationOffset);
                transform.localPosition = startPos + transform.localRotation * Vector3.forward * currentOffset;
                isMove = true;
            }

            if (weldingValue < -0.6f)
            {
                // The limit tests the quaternion's y component, not an angle: for a turn only
                // about y, 0.12 is about 13.8 degrees either way. The test comes before the turn,
                // so one frame's step can carry the head slightly past it.
                if (welding.localRotation.y > -0.12) RotateWelding(-3f * Time.deltaTime);         
            }

            else if (weldingValue > 0.6f)
            {
                if (welding.localRotation.y < 0.12) RotateWelding(3f * Time.deltaTime);
            }
            
            if (currentMoveState != isMove)
            {
                Sound(isMove, audioMove);
                currentMoveState = isMove;
            }

            if (currentRotationState != isRotation)
            {
                Sound(isRotation, audioRotation);
                currentRotationState = isRotation;
            }
        }

        public void RotateWelding(float incrementRot)
        {
            // Transform.Rotate takes degrees, so full input turns the head 3 degrees per second.
            welding.Rotate(0, incrementRot, 0);
            isRotation = true;
        }

        public void WeldingEffect(bool active)
        {     
            // The particle object is activated or deactivated and played or stopped on every call,
            // even when the state is unchanged.
            if (active)
            {
                particlesWelding.gameObject.SetActive(true);
                particlesWelding.Play();
            }
            else
            {
                particlesWelding.gameObject.SetActive(false);
                particlesWelding.Stop();
            }
        }

        public void WeldingSound(bool isWelding)
        {
            // Unlike the particle effect, the welding sound is started or stopped only when the
            // requested state differs from the last one.
            if (currentWeldingState != isWelding)
            {
                Sound(isWelding, audioWelding);
                currentWeldingState = isWelding;
            }
        }

        private void Sound(bool enable, AudioSource _audio)
        {
            if (enable)
            {
                _audio.Play(); 
            }
            else
            {
                _audio.Stop();
            }
        }

        public void StartWelding(bool enable)
        {
            WeldingEffect(enable);
            WeldingSound(enable);
        }
    }
}
