/*
 * Serializable per-contract progress: id, locked and finished flags, highest unlocked mission.
 */
using System;
using UnityEngine;

namespace Construction
{
    [Serializable]
    public class ContractData
    {

        public int id;

        public bool locked;

        public bool finished;

        public int maxUnlockedMission;
    }
}
