/*
 * Evaluates a tree of conditions stored as an asset against the IDs currently held in
 * ConditionHUB. Each branch either recurses into child branches or tests a list of condition IDs,
 * then counts how many are true. That count is compared to the branch's rule: all, any, exactly
 * count, fewer than count, or more than count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Condition")]
public class ConditionContainer : ScriptableObject
{
    public ConditionBranch branches;

    public bool GetState()
    {
        return CheckBranch(branches);
    }

    private bool CheckBranch(ConditionBranch branch)
    {
        int truesCount = 0;
        int length = 0;

        if (branch.branchType == BranchType.branches)
        {
            foreach (ConditionBranch childBranch in branch.conditionBranches)
            {
                truesCount += (CheckBranch(childBranch) ? 1 : 0);
            }
            length = branch.conditionBranches.Count;
        }
        else
        {
            // Leaf IDs are looked up live in ConditionHUB.Singleton, so the result reflects its
            // state at the moment of the call.
            foreach (int i in branch.conditions)
            {
                truesCount += (ConditionHUB.Singleton.Check(i) ? 1 : 0);
            }
            length = branch.conditions.Count;
        }

        // An empty list counts zero trues, so "all" passes vacuously while "any" fails.
        switch (branch.checkType)
        {
            case ConditionCheckType.all:
                if (length == truesCount)
                    return true;
                return false;
            case ConditionCheckType.any:
                if (truesCount > 0)
                    return true;
                return false;
            // Example: three IDs with two of them set gives truesCount 2. Then count 2 passes,
            // lessCount with count 3 passes, and greaterCount with count 2 fails.
            case ConditionCheckType.count:
                if (truesCount == branch.count)
                    return true;
                return false;
            case ConditionCheckType.lessCount:
                if (truesCount < branch.count)
                    return true;
                return false;
            case ConditionCheckType.greaterCount:
                if (truesCount > branch.count)
                    return true;
                return false;
        }
        throw new Exception("WTF, this part of code will never executed!");
    }

    public enum BranchType
    {
        branches,
        conditions,
    }

    public enum ConditionCheckType
    {
        all,
        any,
        count,
        lessCount,
        greaterCount,
    }

    [Serializable]
    public class ConditionBranch
    {
        public ConditionCheckType checkType;
        public BranchType branchType;
        /// <summary>
        /// Serialized by reference so that a branch can contain branches of its own type.
        /// </summary>
        [SerializeReference] public List<ConditionBranch> conditionBranches = new List<ConditionBranch>();
        public List<int> conditions = new List<int>();
        public int count;
    }
}
