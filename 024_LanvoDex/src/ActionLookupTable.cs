/*
 * Holds 151 static string-to-int dictionaries, StringIntTable01 through StringIntTable151, as
 * process-wide shared state with no methods of their own. No initializer or static constructor
 * here creates any dictionary, so each field reads as null until it is assigned. Because the
 * fields are static and internal, once one is assigned every caller in the assembly sees that same
 * instance, and a change made through one caller is visible to all the others.
 */
using System.Collections.Generic;

/// <summary>
/// The class is not static, so it can be instantiated, but an instance carries no state of its own
/// because every member is a static field shared across the process.
/// </summary>
internal class ActionLookupTable
{
    /// <summary>
    /// Starts as null, so reading through the indexer or calling TryGetValue before assignment
    /// throws NullReferenceException. Once assigned, the indexer throws KeyNotFoundException for a
    /// missing key, TryGetValue returns false and sets its out value to 0, and a null key throws
    /// ArgumentNullException. A Dictionary permits concurrent reads but not a write alongside them,
    /// so threads that share these static fields need outside locking around any change.
    /// </summary>
    internal static Dictionary<string, int> StringIntTable01;

    internal static Dictionary<string, int> StringIntTable02;

    internal static Dictionary<string, int> StringIntTable03;

    internal static Dictionary<string, int> StringIntTable04;

    internal static Dictionary<string, int> StringIntTable05;

    internal static Dictionary<string, int> StringIntTable06;

    internal static Dictionary<string, int> StringIntTable07;

    internal static Dictionary<string, int> StringIntTable08;

    internal static Dictionary<string, int> StringIntTable09;

    internal static Dictionary<string, int> StringIntTable10;

    internal static Dictionary<string, int> StringIntTable11;

    internal static Dictionary<string, int> StringIntTable12;

    internal static Dictionary<string, int> StringIntTable13;

    internal static Dictionary<string, int> StringIntTable14;

    internal static Dictionary<string, int> StringIntTable15;

    internal static Dictionary<string, int> StringIntTable16;

    internal static Dictionary<string, int> StringIntTable17;

    internal static Dictionary<string, int> StringIntTable18;

    internal static Dictionary<string, int> StringIntTable19;

    internal static Dictionary<string, int> StringIntTable20;

    internal static Dictionary<string, int> StringIntTable21;

    internal static Dictionary<string, int> StringIntTable22;

    internal static Dictionary<string, int> StringIntTable23;

    internal static Dictionary<string, int> StringIntTable24;

    internal static Dictionary<string, int> StringIntTable25;

    internal static Dictionary<string, int> StringIntTable26;

    internal static Dictionary<string, int> StringIntTable27;

    internal static Dictionary<string, int> StringIntTable28;

    internal static Dictionary<string, int> StringIntTable29;

    internal static Dictionary<string, int> StringIntTable30;

    internal static Dictionary<string, int> StringIntTable31;

    internal static Dictionary<string, int> StringIntTable32;

    internal static Dictionary<string, int> StringIntTable33;

    internal static Dictionary<string, int> StringIntTable34;

    internal static Dictionary<string, int> StringIntTable35;

    internal static Dictionary<string, int> StringIntTable36;

    internal static Dictionary<string, int> StringIntTable37;

    internal static Dictionary<string, int> StringIntTable38;

    internal static Dictionary<string, int> StringIntTable39;

    internal static Dictionary<string, int> StringIntTable40;

    internal static Dictionary<string, int> StringIntTable41;

    internal static Dictionary<string, int> StringIntTable42;

    internal static Dictionary<string, int> StringIntTable43;

    internal static Dictionary<string, int> StringIntTable44;

    internal static Dictionary<string, int> StringIntTable45;

    internal static Dictionary<string, int> StringIntTable46;

    internal static Dictionary<string, int> StringIntTable47;

    internal static Dictionary<string, int> StringIntTable48;

    internal static Dictionary<string, int> StringIntTable49;

    internal static Dictionary<string, int> StringIntTable50;

    internal static Dictionary<string, int> StringIntTable51;

    internal static Dictionary<string, int> StringIntTable52;

    internal static Dictionary<string, int> StringIntTable53;

    internal static Dictionary<string, int> StringIntTable54;

    internal static Dictionary<string, int> StringIntTable55;

    internal static Dictionary<string, int> StringIntTable56;

    internal static Dictionary<string, int> StringIntTable57;

    internal static Dictionary<string, int> StringIntTable58;

    internal static Dictionary<string, int> StringIntTable59;

    internal static Dictionary<string, int> StringIntTable60;

    internal static Dictionary<string, int> StringIntTable61;

    internal static Dictionary<string, int> StringIntTable62;

    internal static Dictionary<string, int> StringIntTable63;

    internal static Dictionary<string, int> StringIntTable64;

    internal static Dictionary<string, int> StringIntTable65;

    internal static Dictionary<string, int> StringIntTable66;

    internal static Dictionary<string, int> StringIntTable67;

    internal static Dictionary<string, int> StringIntTable68;

    internal static Dictionary<string, int> StringIntTable69;

    internal static Dictionary<string, int> StringIntTable70;

    internal static Dictionary<string, int> StringIntTable71;

    internal static Dictionary<string, int> StringIntTable72;

    internal static Dictionary<string, int> StringIntTable73;

    internal static Dictionary<string, int> StringIntTable74;

    internal static Dictionary<string, int> StringIntTable75;

    internal static Dictionary<string, int> StringIntTable76;

    internal static Dictionary<string, int> StringIntTable77;

    internal static Dictionary<string, int> StringIntTable78;

    internal static Dictionary<string, int> StringIntTable79;

    internal static Dictionary<string, int> StringIntTable80;

    internal static Dictionary<string, int> StringIntTable81;

    internal static Dictionary<string, int> StringIntTable82;

    internal static Dictionary<string, int> StringIntTable83;

    internal static Dictionary<string, int> StringIntTable84;

    internal static Dictionary<string, int> StringIntTable85;

    internal static Dictionary<string, int> StringIntTable86;

    internal static Dictionary<string, int> StringIntTable87;

    internal static Dictionary<string, int> StringIntTable88;

    internal static Dictionary<string, int> StringIntTable89;

    internal static Dictionary<string, int> StringIntTable90;

    internal static Dictionary<string, int> StringIntTable91;

    internal static Dictionary<string, int> StringIntTable92;

    internal static Dictionary<string, int> StringIntTable93;

    internal static Dictionary<string, int> StringIntTable94;

    internal static Dictionary<string, int> StringIntTable95;

    internal static Dictionary<string, int> StringIntTable96;

    internal static Dictionary<string, int> StringIntTable97;

    internal static Dictionary<string, int> StringIntTable98;

    internal static Dictionary<string, int> StringIntTable99;

    /// <summary>
    /// The names switch from two-digit to three-digit suffixes here, so sorting the field names
    /// alphabetically does not follow numeric order. For example, StringIntTable100 sorts between
    /// StringIntTable10 and StringIntTable11.
    /// </summary>
    internal static Dictionary<string, int> StringIntTable100;

    internal static Dictionary<string, int> StringIntTable101;

    internal static Dictionary<string, int> StringIntTable102;

    internal static Dictionary<string, int> StringIntTable103;

    internal static Dictionary<string, int> StringIntTable104;

    internal static Dictionary<string, int> StringIntTable105;

    internal static Dictionary<string, int> StringIntTable106;

    internal static Dictionary<string, int> StringIntTable107;

    internal static Dictionary<string, int> StringIntTable108;

    internal static Dictionary<string, int> StringIntTable109;

    internal static Dictionary<string, int> StringIntTable110;

    internal static Dictionary<string, int> StringIntTable111;

    internal static Dictionary<string, int> StringIntTable112;

    internal static Dictionary<string, int> StringIntTable113;

    internal static Dictionary<string, int> StringIntTable114;

    internal static Dictionary<string, int> StringIntTable115;

    internal static Dictionary<string, int> StringIntTable116;

    internal static Dictionary<string, int> StringIntTable117;

    internal static Dictionary<string, int> StringIntTable118;

    internal static Dictionary<string, int> StringIntTable119;

    internal static Dictionary<string, int> StringIntTable120;

    internal static Dictionary<string, int> StringIntTable121;

    internal static Dictionary<string, int> StringIntTable122;

    internal static Dictionary<string, int> StringIntTable123;

    internal static Dictionary<string, int> StringIntTable124;

    internal static Dictionary<string, int> StringIntTable125;

    internal static Dictionary<string, int> StringIntTable126;

    internal static Dictionary<string, int> StringIntTable127;

    internal static Dictionary<string, int> StringIntTable128;

    internal static Dictionary<string, int> StringIntTable129;

    internal static Dictionary<string, int> StringIntTable130;

    internal static Dictionary<string, int> StringIntTable131;

    internal static Dictionary<string, int> StringIntTable132;

    internal static Dictionary<string, int> StringIntTable133;

    internal static Dictionary<string, int> StringIntTable134;

    internal static Dictionary<string, int> StringIntTable135;

    internal static Dictionary<string, int> StringIntTable136;

    internal static Dictionary<string, int> StringIntTable137;

    internal static Dictionary<string, int> StringIntTable138;

    internal static Dictionary<string, int> StringIntTable139;

    internal static Dictionary<string, int> StringIntTable140;

    internal static Dictionary<string, int> StringIntTable141;

    internal static Dictionary<string, int> StringIntTable142;

    internal static Dictionary<string, int> StringIntTable143;

    internal static Dictionary<string, int> StringIntTable144;

    internal static Dictionary<string, int> StringIntTable145;

    internal static Dictionary<string, int> StringIntTable146;

    internal static Dictionary<string, int> StringIntTable147;

    internal static Dictionary<string, int> StringIntTable148;

    internal static Dictionary<string, int> StringIntTable149;

    internal static Dictionary<string, int> StringIntTable150;

    /// <summary>
    /// The suffixes run without gaps from 01 to 151, so this is the last table in the sequence.
    /// </summary>
    internal static Dictionary<string, int> StringIntTable151;
}
