using UnityEngine;

namespace Construction
{
    /// <summary>
    /// A scoop that holds content or not; when two scoops touch, one that can receive takes the
    /// content of one that can give.
    /// </summary>
    public class ScoopControl : MonoBehaviour
    {
        public bool hasContent;

        protected virtual bool CheckForReceiveContent()
        {
            return !hasContent;
        }

        protected virtual bool CheckForGiveContent()
        {
            return hasContent;
        }

        private void OnTriggerEnter(Collider collider)
        {
            var other = collider.GetComponentInParent<ScoopControl>();
            if (other != null && CheckForReceiveContent() && other.CheckForGiveContent())
            {
                hasContent = true;
                other.hasContent = false;
            }
        }
    }
}
