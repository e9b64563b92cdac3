using UnityEngine;

namespace Construction
{
    /// <summary>
    /// Sits on an object with a trigger collider; a welding machine's torch welds while inside.
    /// </summary>
    public class WeldingZone : MonoBehaviour
    {
        private IWeldingZone weldingAction;

        public bool welded;

        public void SetWeldingAction(IWeldingZone weldingAction)
        {
            this.weldingAction = weldingAction;
        }

        public void ClearWeldingAction(IWeldingZone weldingAction)
        {
            if (this.weldingAction == weldingAction)
            {
                this.weldingAction = null;
            }
        }

        /// <summary>
        /// The machine welds while its torch is inside; the zone reports only the first weld.
        /// </summary>
        private void OnTriggerEnter(Collider collider)
        {
            var machine = collider.GetComponentInParent<WaldingMachineControl>();
            if (machine == null)
                return;

            machine.StartWelding(true);
            if (!welded && weldingAction != null)
            {
                welded = true;
                weldingAction.OnWeldingZone();
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            var machine = collider.GetComponentInParent<WaldingMachineControl>();
            if (machine != null)
            {
                machine.StartWelding(false);
            }
        }
    }
}
