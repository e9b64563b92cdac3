/*
 * Task that registers itself with its welding zones while active and moves forward a step each
 * time a zone reports a weld. OnStart hands itself to every non-null zone, and OnFinish removes it
 * again.
 */
using UnityEngine;

namespace Construction
{
    public class TaskWelding : Task, IWeldingZone
    {
        [SerializeField]
        private WeldingZone[] weldingZone;
        protected override void OnStart()
        {
            foreach (WeldingZone zone in weldingZone)
            {
                if (zone != null)
                {
                    zone.SetWeldingAction(this);
                }
            }
        }

        protected override void OnFinish()
        {
            foreach (WeldingZone zone in weldingZone)
            {
                if (zone != null)
                {
                    zone.ClearWeldingAction(this);
                }
            }
        }

        public void OnWeldingZone()
        {
            if (IsLastStep())
            {
                // The final step advances after one second instead of at once.
                Invoke("NextStep", 1f);
            }
            else
                NextStep();
        }
    }
}
