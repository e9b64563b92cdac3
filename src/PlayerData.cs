/*
 * Serializable save record of money, per-contract progress, car lists, story progress and a
 * failure counter.
 */
using System;
using UnityEngine;

namespace Construction
{
    [Serializable]
    public class PlayerData
    {
        public int money;

        public ContractData[] contracts;

        public string[] purchasedCars;

        public string[] avaliableCars;

        public int currentHistoryStepId;

        public bool storyFinished;

        public int failedMissingCount;
    }
}
