/*
 * Declares forty static string-to-int maps, numbered 01 to 40, that every user of NameIdMaps
 * shares. None has an initializer here, so each reads null until some code assigns it, and a
 * lookup before that throws NullReferenceException. The fields are static and not readonly, so one
 * assignment replaces a map for all users at once.
 */
using System.Collections.Generic;

internal partial class NameIdMaps
{
    /// <summary>
    /// The indexer throws KeyNotFoundException for a name that is not present, while TryGetValue
    /// returns false and sets its out value to 0. A null key throws ArgumentNullException either
    /// way.
    /// </summary>
    internal static Dictionary<string, int> NameIdMap01;
    internal static Dictionary<string, int> NameIdMap02;
    internal static Dictionary<string, int> NameIdMap03;
    internal static Dictionary<string, int> NameIdMap04;
    internal static Dictionary<string, int> NameIdMap05;
    internal static Dictionary<string, int> NameIdMap06;
    internal static Dictionary<string, int> NameIdMap07;
    internal static Dictionary<string, int> NameIdMap08;
    internal static Dictionary<string, int> NameIdMap09;
    internal static Dictionary<string, int> NameIdMap10;
    internal static Dictionary<string, int> NameIdMap11;
    internal static Dictionary<string, int> NameIdMap12;
    internal static Dictionary<string, int> NameIdMap13;
    internal static Dictionary<string, int> NameIdMap14;
    internal static Dictionary<string, int> NameIdMap15;
    internal static Dictionary<string, int> NameIdMap16;
    internal static Dictionary<string, int> NameIdMap17;
    internal static Dictionary<string, int> NameIdMap18;
    internal static Dictionary<string, int> NameIdMap19;
    internal static Dictionary<string, int> NameIdMap20;
    internal static Dictionary<string, int> NameIdMap21;
    internal static Dictionary<string, int> NameIdMap22;
    internal static Dictionary<string, int> NameIdMap23;
    internal static Dictionary<string, int> NameIdMap24;
    internal static Dictionary<string, int> NameIdMap25;
    internal static Dictionary<string, int> NameIdMap26;
    internal static Dictionary<string, int> NameIdMap27;
    internal static Dictionary<string, int> NameIdMap28;
    internal static Dictionary<string, int> NameIdMap29;
    internal static Dictionary<string, int> NameIdMap30;
    internal static Dictionary<string, int> NameIdMap31;
    internal static Dictionary<string, int> NameIdMap32;
    internal static Dictionary<string, int> NameIdMap33;
    internal static Dictionary<string, int> NameIdMap34;
    internal static Dictionary<string, int> NameIdMap35;
    internal static Dictionary<string, int> NameIdMap36;
    internal static Dictionary<string, int> NameIdMap37;
    internal static Dictionary<string, int> NameIdMap38;
    internal static Dictionary<string, int> NameIdMap39;
    /// <summary>
    /// A Dictionary supports concurrent readers only while no thread changes it, so filling or
    /// replacing entries while other threads read needs outside locking.
    /// </summary>
    internal static Dictionary<string, int> NameIdMap40;
}
