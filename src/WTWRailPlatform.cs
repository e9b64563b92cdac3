using UnityEngine;


namespace Construction
{
    /// <summary>
    /// A platform that only gives content and never receives any.
    /// </summary>
    public class WTWRailPlatform : ScoopControl
    {
        protected override bool CheckForReceiveContent()
        {
            return false;
        }

        protected override bool CheckForGiveContent()
        {
            return true;
        }

    }
}
