/*
 * Declares 140 static string-to-int lookup tables, numbered 01 through 140, shared by all code in
 * the assembly. None has an initializer here, so each starts as null. Any lookup made before a
 * table is assigned throws NullReferenceException.
 */
using System.Collections.Generic;

internal partial class SymbolTables
{
    /// <summary>
    /// Reading through the indexer needs the key to be present, or it throws KeyNotFoundException.
    /// TryGetValue instead returns false and sets the out value to 0, which looks the same as a
    /// stored 0 unless the result is checked.
    /// </summary>
    internal static Dictionary<string, int> NameIndex01;
    internal static Dictionary<string, int> NameIndex02;
    internal static Dictionary<string, int> NameIndex03;
    internal static Dictionary<string, int> NameIndex04;
    internal static Dictionary<string, int> NameIndex05;
    /// <summary>
    /// A null key throws ArgumentNullException on lookup or insert, so name strings must be
    /// non-null before use.
    /// </summary>
    internal static Dictionary<string, int> NameIndex06;
    internal static Dictionary<string, int> NameIndex07;
    internal static Dictionary<string, int> NameIndex08;
    internal static Dictionary<string, int> NameIndex09;
    internal static Dictionary<string, int> NameIndex10;
    internal static Dictionary<string, int> NameIndex11;
    internal static Dictionary<string, int> NameIndex12;
    internal static Dictionary<string, int> NameIndex13;
    internal static Dictionary<string, int> NameIndex14;
    internal static Dictionary<string, int> NameIndex15;
    /// <summary>
    /// Add with an existing key throws ArgumentException, whereas assigning through the indexer
    /// replaces the stored int without notice.
    /// </summary>
    internal static Dictionary<string, int> NameIndex16;
    internal static Dictionary<string, int> NameIndex17;
    internal static Dictionary<string, int> NameIndex18;
    internal static Dictionary<string, int> NameIndex19;
    internal static Dictionary<string, int> NameIndex20;
    internal static Dictionary<string, int> NameIndex21;
    internal static Dictionary<string, int> NameIndex22;
    internal static Dictionary<string, int> NameIndex23;
    internal static Dictionary<string, int> NameIndex24;
    internal static Dictionary<string, int> NameIndex25;
    /// <summary>
    /// Unless a table is built with another comparer, string keys match ordinally and
    /// case-sensitively, so Name and name are two different keys.
    /// </summary>
    internal static Dictionary<string, int> NameIndex26;
    internal static Dictionary<string, int> NameIndex27;
    internal static Dictionary<string, int> NameIndex28;
    internal static Dictionary<string, int> NameIndex29;
    internal static Dictionary<string, int> NameIndex30;
    internal static Dictionary<string, int> NameIndex31;
    internal static Dictionary<string, int> NameIndex32;
    internal static Dictionary<string, int> NameIndex33;
    internal static Dictionary<string, int> NameIndex34;
    internal static Dictionary<string, int> NameIndex35;
    internal static Dictionary<string, int> NameIndex36;
    internal static Dictionary<string, int> NameIndex37;
    internal static Dictionary<string, int> NameIndex38;
    internal static Dictionary<string, int> NameIndex39;
    internal static Dictionary<string, int> NameIndex40;
    internal static Dictionary<string, int> NameIndex41;
    internal static Dictionary<string, int> NameIndex42;
    internal static Dictionary<string, int> NameIndex43;
    internal static Dictionary<string, int> NameIndex44;
    internal static Dictionary<string, int> NameIndex45;
    /// <summary>
    /// A Dictionary supports many concurrent readers only while no thread modifies it. Filling or
    /// editing a table while others read it needs outside synchronization.
    /// </summary>
    internal static Dictionary<string, int> NameIndex46;
    internal static Dictionary<string, int> NameIndex47;
    internal static Dictionary<string, int> NameIndex48;
    internal static Dictionary<string, int> NameIndex49;
    internal static Dictionary<string, int> NameIndex50;
    internal static Dictionary<string, int> NameIndex51;
    internal static Dictionary<string, int> NameIndex52;
    internal static Dictionary<string, int> NameIndex53;
    internal static Dictionary<string, int> NameIndex54;
    internal static Dictionary<string, int> NameIndex55;
    internal static Dictionary<string, int> NameIndex56;
    internal static Dictionary<string, int> NameIndex57;
    internal static Dictionary<string, int> NameIndex58;
    internal static Dictionary<string, int> NameIndex59;
    internal static Dictionary<string, int> NameIndex60;
    internal static Dictionary<string, int> NameIndex61;
    internal static Dictionary<string, int> NameIndex62;
    internal static Dictionary<string, int> NameIndex63;
    internal static Dictionary<string, int> NameIndex64;
    internal static Dictionary<string, int> NameIndex65;
    /// <summary>
    /// The fields are not readonly, so any code in the assembly can replace a whole table. A caller
    /// that kept the earlier reference keeps reading the old contents.
    /// </summary>
    internal static Dictionary<string, int> NameIndex66;
    internal static Dictionary<string, int> NameIndex67;
    internal static Dictionary<string, int> NameIndex68;
    internal static Dictionary<string, int> NameIndex69;
    internal static Dictionary<string, int> NameIndex70;
    internal static Dictionary<string, int> NameIndex71;
    internal static Dictionary<string, int> NameIndex72;
    internal static Dictionary<string, int> NameIndex73;
    internal static Dictionary<string, int> NameIndex74;
    internal static Dictionary<string, int> NameIndex75;
    internal static Dictionary<string, int> NameIndex76;
    internal static Dictionary<string, int> NameIndex77;
    internal static Dictionary<string, int> NameIndex78;
    internal static Dictionary<string, int> NameIndex79;
    internal static Dictionary<string, int> NameIndex80;
    internal static Dictionary<string, int> NameIndex81;
    internal static Dictionary<string, int> NameIndex82;
    internal static Dictionary<string, int> NameIndex83;
    internal static Dictionary<string, int> NameIndex84;
    internal static Dictionary<string, int> NameIndex85;
    /// <summary>
    /// Adding an entry while a foreach over the same table is running makes the enumerator throw
    /// InvalidOperationException on its next step.
    /// </summary>
    internal static Dictionary<string, int> NameIndex86;
    internal static Dictionary<string, int> NameIndex87;
    internal static Dictionary<string, int> NameIndex88;
    internal static Dictionary<string, int> NameIndex89;
    internal static Dictionary<string, int> NameIndex90;
    internal static Dictionary<string, int> NameIndex91;
    internal static Dictionary<string, int> NameIndex92;
    internal static Dictionary<string, int> NameIndex93;
    internal static Dictionary<string, int> NameIndex94;
    internal static Dictionary<string, int> NameIndex95;
    internal static Dictionary<string, int> NameIndex96;
    internal static Dictionary<string, int> NameIndex97;
    internal static Dictionary<string, int> NameIndex98;
    internal static Dictionary<string, int> NameIndex99;
    /// <summary>
    /// Suffixes switch from two digits to three here, so an ordinal sort of field names puts
    /// NameIndex100 before NameIndex11. Match tables by their number, not by sorted order.
    /// </summary>
    internal static Dictionary<string, int> NameIndex100;
    internal static Dictionary<string, int> NameIndex101;
    internal static Dictionary<string, int> NameIndex102;
    internal static Dictionary<string, int> NameIndex103;
    internal static Dictionary<string, int> NameIndex104;
    internal static Dictionary<string, int> NameIndex105;
    internal static Dictionary<string, int> NameIndex106;
    internal static Dictionary<string, int> NameIndex107;
    internal static Dictionary<string, int> NameIndex108;
    internal static Dictionary<string, int> NameIndex109;
    internal static Dictionary<string, int> NameIndex110;
    internal static Dictionary<string, int> NameIndex111;
    internal static Dictionary<string, int> NameIndex112;
    internal static Dictionary<string, int> NameIndex113;
    internal static Dictionary<string, int> NameIndex114;
    internal static Dictionary<string, int> NameIndex115;
    internal static Dictionary<string, int> NameIndex116;
    internal static Dictionary<string, int> NameIndex117;
    internal static Dictionary<string, int> NameIndex118;
    internal static Dictionary<string, int> NameIndex119;
    internal static Dictionary<string, int> NameIndex120;
    internal static Dictionary<string, int> NameIndex121;
    internal static Dictionary<string, int> NameIndex122;
    internal static Dictionary<string, int> NameIndex123;
    internal static Dictionary<string, int> NameIndex124;
    internal static Dictionary<string, int> NameIndex125;
    internal static Dictionary<string, int> NameIndex126;
    internal static Dictionary<string, int> NameIndex127;
    internal static Dictionary<string, int> NameIndex128;
    internal static Dictionary<string, int> NameIndex129;
    internal static Dictionary<string, int> NameIndex130;
    internal static Dictionary<string, int> NameIndex131;
    internal static Dictionary<string, int> NameIndex132;
    internal static Dictionary<string, int> NameIndex133;
    internal static Dictionary<string, int> NameIndex134;
    internal static Dictionary<string, int> NameIndex135;
    internal static Dictionary<string, int> NameIndex136;
    internal static Dictionary<string, int> NameIndex137;
    internal static Dictionary<string, int> NameIndex138;
    internal static Dictionary<string, int> NameIndex139;
    /// <summary>
    /// Last of the series, 140 tables in all, numbered with no gaps from 01 to 140.
    /// </summary>
    internal static Dictionary<string, int> NameIndex140;
}
