/*
 * Marks a waypoint of the navigation graph: navLinks lists the points reachable from it, and its
 * trigger reports when a collider with the configured tag enters. NavigationController installs
 * the callback and tag together and clears the callback when tracking ends, after which entries
 * are ignored.
 */
using System;
using UnityEngine;

namespace Construction
{
    public class NavPoint : MonoBehaviour 
    {
        /// <summary>
        /// When the graph is built these links are one-way: listing a point here does not make it
        /// link back.
        /// </summary>
        public NavPoint[] navLinks;

        private Action<NavPoint> onPlayerReached;

        private string playerTag;

        public void SetPlayerReachedFunction(Action<NavPoint> playerReachedFunc, string playerTag)
        {
            this.onPlayerReached = playerReachedFunc;
            this.playerTag = playerTag;
        }

        public void ClearReachedFunction()
        {
            this.onPlayerReached = null;
        }

        private GameObject currentPlayer;

        /// <summary>
        /// Reports once per occupant: later entries are ignored until the recorded collider leaves.
        /// </summary>
        private void OnTriggerEnter(Collider collider)
        {
            if (onPlayerReached != null && currentPlayer == null && collider.gameObject.tag == playerTag)
            {
                this.onPlayerReached(this);
                currentPlayer = collider.gameObject;
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if (currentPlayer == collider.gameObject)
            {
                currentPlayer = null;
            }
        }
    }
}
