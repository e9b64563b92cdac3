using UnityEngine;

namespace Construction
{
    public class Task : MonoBehaviour
    {
        [SerializeField]
        private int stepsCount;

        public int currentStep;
        public bool finished;

        private void Start()
        {
            OnStart();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnFinish()
        {
        }

        public bool IsLastStep()
        {
            return currentStep == stepsCount - 1;
        }

        /// <summary>
        /// Advances one step; past the last step the task finishes. Invoked by name, so it keeps
        /// its name.
        /// </summary>
        public void NextStep()
        {
            if (finished)
                return;

            currentStep++;
            if (currentStep >= stepsCount)
            {
                finished = true;
                OnFinish();
                Debug.Log("Task " + name + " finished!");
            }
        }
    }
}
