/*
 * Keeps per-thread tables that turn ids into random replacement values. The lists, the map and the
 * generator are [ThreadStatic], so each thread builds its own copies lazily and never sees another
 * thread's entries. Ids in IdList always pass through unchanged. MapToId hands out each mapped
 * value at most once by recording it in ValueList. ResolveId reuses or renews the stored mapping
 * without touching ValueList.
 */
using System;
using System.Collections.Generic;

internal class ThreadIdCache
{
    [ThreadStatic]
    private static Random random;

    [ThreadStatic]
    private static List<int> valueList;

    [ThreadStatic]
    private static List<int> idList;

    [ThreadStatic]
    private static Dictionary<int, int> idMap;

    internal static Random RandomSource
    {
        get
        {
            if (random != null)
            {
                return random;
            }
            // The fixed seed makes every thread produce the same number sequence in the same call
            // order.
            random = new Random(1000);
            return random;
        }
    }

    internal static Dictionary<int, int> IdMap
    {
        get
        {
            if (idMap != null)
            {
                return idMap;
            }
            idMap = new Dictionary<int, int>();
            return idMap;
        }
    }

    internal static List<int> ValueList
    {
        get
        {
            if (valueList != null)
            {
                return valueList;
            }
            valueList = new List<int>();
            return valueList;
        }
    }

    internal static List<int> IdList
    {
        get
        {
            if (idList != null)
            {
                return idList;
            }
            idList = new List<int>();
            return idList;
        }
    }

    internal static int MapToId(int id)
    {
        int value;
        // Example: the first call with 5 stores and returns a random r. A second call finds r
        // already in ValueList, so it returns a fresh number, while IdMap still holds r.
        if (IdList.Contains(id))
        {
            return id;
        }
        if (IdMap.ContainsKey(id))
        {
            value = IdMap[id];
            if (IsNewValue(value))
            {
                ValueList.Add(value);
                return value;
            }
            value = RandomSource.Next();
            ValueList.Add(value);
            return value;
        }
        value = RandomSource.Next();
        IdMap.Add(id, value);
        ValueList.Add(value);
        return value;
    }

    private static bool IsNewValue(int value)
    {
        // This reads the field directly, so a list that has not been created yet counts as holding
        // no values.
        if (valueList == null || valueList.Count <= 0)
        {
            return true;
        }
        foreach (int existing in valueList)
        {
            if (existing == value)
            {
                return false;
            }
        }
        return true;
    }

    internal static int ResolveId(int id, bool renew)
    {
        if (IdList.Contains(id))
        {
            return id;
        }
        // When renew is true, an existing mapping is replaced below by a new random value rather
        // than returned.
        if (IdMap.ContainsKey(id) && !renew)
        {
            return IdMap[id];
        }
        int value = RandomSource.Next();
        if (IdMap.ContainsKey(id))
        {
            IdMap[id] = value;
        }
        else
        {
            IdMap.Add(id, value);
        }
        return value;
    }
}
