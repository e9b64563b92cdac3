// Stand-in for the CN Controls input asset, which can't be had here: an axis is the value that the
// engine stand-in holds for it, 0 when none is held.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => Engine.GetAxis(axisName);
    }
}
