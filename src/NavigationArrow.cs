/*
 * Turns an arrow each frame toward a target's position on the horizontal plane, at no more than 80
 * degrees per second. It first undoes any tilt so its up axis matches world up, then turns, then
 * reapplies a fixed 10-degree tilt about its local x axis. Because the tilt is removed again at
 * the start of the next frame, it never builds up.
 */
using System;
using UnityEngine;

namespace Construction
{
    public class NavigationArrow : MonoBehaviour 
    {
        private Transform currentTarget;

        public void UpdateTarget(Transform newTarget)
        {
            currentTarget = newTarget;
        }

        private void Update()
        {
            if (currentTarget != null)
            {
                Quaternion rotOrigin = Quaternion.FromToRotation(transform.up, Vector3.up);
                transform.rotation = rotOrigin * transform.rotation;

                Vector3 targetDirection = Vector3.ProjectOnPlane(currentTarget.transform.position - transform.position, Vector3.up);
                targetDirection.Normalize();

                Quaternion targetRotation = Quaternion.FromToRotation(transform.forward, targetDirection) * transform.rotation;
                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation,
                    targetRotation,
                    Time.deltaTime * 80f);

                transform.rotation *= Quaternion.AngleAxis(-10, Vector3.right);
            }
        }
    }
}
