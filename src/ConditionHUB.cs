/*
 * Holds the set of condition IDs that are currently true and exposes it through Singleton, which
 * is cleared on destroy. Add and Remove ignore no-op changes, so onChange fires only when
 * membership actually changes. Check is the lookup ConditionContainer relies on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConditionHUB : MonoBehaviour
{
    public static ConditionHUB Singleton;

    [SerializeField] private List<int> _conditions = new List<int>();
    public List<AchievementHandler> achievementHandlers = new List<AchievementHandler>();
    
    public Action onChange;

    public void Awake()
    {
      Singleton = this;
    }

    public void OnDestroy()
    {
        Singleton = null;
    }

    public void Add(int conditionID)
    {
        // The Contains guard keeps the list free of duplicates. Remove depends on this, because
        // List.Remove deletes only the first match.
        if (_conditions.Contains(conditionID))
            return;
        _conditions.Add(conditionID);
        onChange?.Invoke();
    }

    public void Remove(int conditionID)
    {
        if (!_conditions.Contains(conditionID))
            return;
        _conditions.Remove(conditionID);
        onChange?.Invoke();
    }

    public bool Check(int conditionID)
    {
        return _conditions.Contains(conditionID);
    }

    [Serializable]
    public struct AchievementHandler
    {
        public ConditionContainer condition;
        public string achievementName;
    }
}
