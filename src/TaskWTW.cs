/*
 * Task whose Victory advances to the next step one second later; TrainControl calls it when the
 * bases reach the top. The instance property finds the scene's TaskWTW on first use and caches it.
 */
using UnityEngine;

namespace Construction
{
    public class TaskWTW : Task
    {
        private static TaskWTW _instance;
        public static TaskWTW instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<TaskWTW>();
                }

                return _instance;
            }
        }

        public void Victory()
        {
            Invoke("NextStep", 1f);
        }
    }
}
