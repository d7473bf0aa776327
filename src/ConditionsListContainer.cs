/*
 * Lazily loads one shared list of condition name strings from the Resources asset "Condition list"
 * and caches it in a static field for later calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionsListContainer : ScriptableObject
{
    public List<string> conditions = new List<string>();

    public static ConditionsListContainer Instance;

    public static ConditionsListContainer GetInstance()
    {
        if (Instance == null)
            Instance = Resources.Load<ConditionsListContainer>("Condition list");
        return Instance;
    }

    public static List<string> GetList()
    {
        return GetInstance().conditions;
    }
}
