/*
 * Declares a set of string-to-integer lookup tables as static fields of one class, so all code in
 * the assembly shares the same tables for the life of the app domain. None of them has an
 * initializer here, so each field reads as null until something assigns it. Calling a method on a
 * field in that state throws NullReferenceException. The class has no methods, so callers read and
 * write the fields directly.
 */
using System.Collections.Generic;

/// <summary>
/// Every member is static, so an instance of this class would carry no state of its own. The class
/// declares no constructor, so C# supplies a parameterless one.
/// </summary>
internal class LookupTables
{
    /// <summary>
    /// There are 151 fields, from this line to the end of the class, all of the same type. Because
    /// none of them is readonly, any code in the assembly can replace a whole table. A caller that
    /// kept the earlier reference goes on reading the old dictionary.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTableAtsq;
    /// <summary>
    /// Reading through the Dictionary indexer throws KeyNotFoundException when the key is missing
    /// and ArgumentNullException when the key is null. TryGetValue instead returns false for a
    /// missing key and sets the out value to 0. A caller that ignores the return value cannot tell
    /// a missing key from a key stored with index 0.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTableAtsr;
    internal static Dictionary<string, int> StringIndexTableAttl;
    internal static Dictionary<string, int> StringIndexTableAttm;
    internal static Dictionary<string, int> StringIndexTableAttn;
    internal static Dictionary<string, int> StringIndexTableAttv;
    internal static Dictionary<string, int> StringIndexTableAttw;
    internal static Dictionary<string, int> StringIndexTableAttx;
    internal static Dictionary<string, int> StringIndexTableAtzp;
    internal static Dictionary<string, int> StringIndexTableAtzr;
    internal static Dictionary<string, int> StringIndexTableAtzw;
    internal static Dictionary<string, int> StringIndexTableAtzy;
    internal static Dictionary<string, int> StringIndexTableAuav;
    internal static Dictionary<string, int> StringIndexTableAuaw;
    internal static Dictionary<string, int> StringIndexTableAuax;
    internal static Dictionary<string, int> StringIndexTableAuba;
    internal static Dictionary<string, int> StringIndexTableAubb;
    internal static Dictionary<string, int> StringIndexTableAubc;
    internal static Dictionary<string, int> StringIndexTableAuda;
    internal static Dictionary<string, int> StringIndexTableAudb;
    internal static Dictionary<string, int> StringIndexTableAudc;
    internal static Dictionary<string, int> StringIndexTableAugl;
    internal static Dictionary<string, int> StringIndexTableAugm;
    internal static Dictionary<string, int> StringIndexTableAugn;
    internal static Dictionary<string, int> StringIndexTableAugo;
    internal static Dictionary<string, int> StringIndexTableAugp;
    internal static Dictionary<string, int> StringIndexTableAugq;
    internal static Dictionary<string, int> StringIndexTableAugr;
    internal static Dictionary<string, int> StringIndexTableAugs;
    internal static Dictionary<string, int> StringIndexTableAugt;
    /// <summary>
    /// Add throws ArgumentException on a duplicate key, while assigning through the indexer
    /// silently overwrites the old index. A table filled with the indexer therefore keeps the last
    /// value written for a repeated string.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTableAugu;
    internal static Dictionary<string, int> StringIndexTableAugz;
    internal static Dictionary<string, int> StringIndexTableAuha;
    internal static Dictionary<string, int> StringIndexTableAuhb;
    internal static Dictionary<string, int> StringIndexTableAuhu;
    internal static Dictionary<string, int> StringIndexTableAuhy;
    internal static Dictionary<string, int> StringIndexTableAuhz;
    internal static Dictionary<string, int> StringIndexTableAuia;
    internal static Dictionary<string, int> StringIndexTableAuic;
    internal static Dictionary<string, int> StringIndexTableAuid;
    internal static Dictionary<string, int> StringIndexTableAuie;
    internal static Dictionary<string, int> StringIndexTableAuif;
    internal static Dictionary<string, int> StringIndexTableAuig;
    internal static Dictionary<string, int> StringIndexTableAuiu;
    internal static Dictionary<string, int> StringIndexTableAuix;
    internal static Dictionary<string, int> StringIndexTableAuiy;
    internal static Dictionary<string, int> StringIndexTableAuiz;
    internal static Dictionary<string, int> StringIndexTableAuju;
    internal static Dictionary<string, int> StringIndexTableAujw;
    internal static Dictionary<string, int> StringIndexTableAujx;
    internal static Dictionary<string, int> StringIndexTableAukq;
    internal static Dictionary<string, int> StringIndexTableAukr;
    internal static Dictionary<string, int> StringIndexTableAuks;
    internal static Dictionary<string, int> StringIndexTableAulh;
    internal static Dictionary<string, int> StringIndexTableAuln;
    internal static Dictionary<string, int> StringIndexTableAulo;
    internal static Dictionary<string, int> StringIndexTableAulp;
    internal static Dictionary<string, int> StringIndexTableAulq;
    internal static Dictionary<string, int> StringIndexTableAulr;
    internal static Dictionary<string, int> StringIndexTableAuls;
    internal static Dictionary<string, int> StringIndexTableAult;
    internal static Dictionary<string, int> StringIndexTableAulu;
    internal static Dictionary<string, int> StringIndexTableAulv;
    internal static Dictionary<string, int> StringIndexTableAulw;
    internal static Dictionary<string, int> StringIndexTableAulx;
    internal static Dictionary<string, int> StringIndexTableAuly;
    internal static Dictionary<string, int> StringIndexTableAulz;
    internal static Dictionary<string, int> StringIndexTableAuma;
    internal static Dictionary<string, int> StringIndexTableAumb;
    internal static Dictionary<string, int> StringIndexTableAumc;
    /// <summary>
    /// A Dictionary is safe for many concurrent readers only while no thread is writing to it.
    /// Filling or changing one of these shared tables while other threads look keys up can corrupt
    /// the table or return wrong results.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTableAumd;
    internal static Dictionary<string, int> StringIndexTableAume;
    internal static Dictionary<string, int> StringIndexTableAumf;
    internal static Dictionary<string, int> StringIndexTableAumg;
    internal static Dictionary<string, int> StringIndexTableAumk;
    internal static Dictionary<string, int> StringIndexTableAuml;
    internal static Dictionary<string, int> StringIndexTableAuqq;
    internal static Dictionary<string, int> StringIndexTableAurh;
    internal static Dictionary<string, int> StringIndexTableAurp;
    internal static Dictionary<string, int> StringIndexTableAurq;
    internal static Dictionary<string, int> StringIndexTableAurr;
    internal static Dictionary<string, int> StringIndexTableAurs;
    internal static Dictionary<string, int> StringIndexTableAurv;
    internal static Dictionary<string, int> StringIndexTableAurw;
    internal static Dictionary<string, int> StringIndexTableAurx;
    internal static Dictionary<string, int> StringIndexTableAurz;
    internal static Dictionary<string, int> StringIndexTableAusd;
    internal static Dictionary<string, int> StringIndexTableAuse;
    internal static Dictionary<string, int> StringIndexTableAusf;
    internal static Dictionary<string, int> StringIndexTableAusg;
    internal static Dictionary<string, int> StringIndexTableAush;
    internal static Dictionary<string, int> StringIndexTableAust;
    internal static Dictionary<string, int> StringIndexTableAvcm;
    internal static Dictionary<string, int> StringIndexTableAvda;
    internal static Dictionary<string, int> StringIndexTableAvdb;
    internal static Dictionary<string, int> StringIndexTableAvfm;
    internal static Dictionary<string, int> StringIndexTableAvfo;
    internal static Dictionary<string, int> StringIndexTableAvfp;
    internal static Dictionary<string, int> StringIndexTableAvfq;
    internal static Dictionary<string, int> StringIndexTableAvfr;
    internal static Dictionary<string, int> StringIndexTableAvfs;
    internal static Dictionary<string, int> StringIndexTableAvft;
    internal static Dictionary<string, int> StringIndexTableAvfu;
    internal static Dictionary<string, int> StringIndexTableAvfv;
    internal static Dictionary<string, int> StringIndexTableAvfw;
    internal static Dictionary<string, int> StringIndexTableAvfx;
    internal static Dictionary<string, int> StringIndexTableAvgd;
    internal static Dictionary<string, int> StringIndexTableAvge;
    internal static Dictionary<string, int> StringIndexTableAvgf;
    internal static Dictionary<string, int> StringIndexTableAvgg;
    /// <summary>
    /// Each field is a separate table, so the same string can map to different indexes in different
    /// fields. A lookup must go to the field that the caller's key set belongs to.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTableAvgj;
    internal static Dictionary<string, int> StringIndexTableAvgt;
    internal static Dictionary<string, int> StringIndexTableAvgu;
    internal static Dictionary<string, int> StringIndexTableAvgv;
    internal static Dictionary<string, int> StringIndexTableAvgw;
    internal static Dictionary<string, int> StringIndexTableAvgx;
    internal static Dictionary<string, int> StringIndexTableAvgy;
    internal static Dictionary<string, int> StringIndexTableAvgz;
    internal static Dictionary<string, int> StringIndexTableAvha;
    internal static Dictionary<string, int> StringIndexTableAvhb;
    internal static Dictionary<string, int> StringIndexTableAvhc;
    internal static Dictionary<string, int> StringIndexTableAvhd;
    internal static Dictionary<string, int> StringIndexTableAvhe;
    internal static Dictionary<string, int> StringIndexTableAvhf;
    internal static Dictionary<string, int> StringIndexTableAvhg;
    internal static Dictionary<string, int> StringIndexTableAvoq;
    internal static Dictionary<string, int> StringIndexTableAvor;
    internal static Dictionary<string, int> StringIndexTableAvos;
    internal static Dictionary<string, int> StringIndexTableAvot;
    internal static Dictionary<string, int> StringIndexTableAvtn;
    internal static Dictionary<string, int> StringIndexTableAvtv;
    internal static Dictionary<string, int> StringIndexTableAvtw;
    internal static Dictionary<string, int> StringIndexTableAvtx;
    internal static Dictionary<string, int> StringIndexTableAvuw;
    internal static Dictionary<string, int> StringIndexTableAvux;
    internal static Dictionary<string, int> StringIndexTableAvuy;
    internal static Dictionary<string, int> StringIndexTableAvuz;
    internal static Dictionary<string, int> StringIndexTableAvva;
    internal static Dictionary<string, int> StringIndexTableAvvg;
    internal static Dictionary<string, int> StringIndexTableAvvh;
    internal static Dictionary<string, int> StringIndexTableAvvi;
    internal static Dictionary<string, int> StringIndexTableAvvj;
    internal static Dictionary<string, int> StringIndexTableAvvk;
    internal static Dictionary<string, int> StringIndexTableAvvm;
    internal static Dictionary<string, int> StringIndexTableAvwc;
    internal static Dictionary<string, int> StringIndexTableAvwd;
    internal static Dictionary<string, int> StringIndexTableAvwo;
    internal static Dictionary<string, int> StringIndexTableAvwp;
    internal static Dictionary<string, int> StringIndexTableAvxb;
    internal static Dictionary<string, int> StringIndexTableAvxc;
    /// <summary>
    /// Setting this field, or any other, back to null makes every later lookup on it throw until it
    /// is assigned a new table.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTableAvxd;
}
