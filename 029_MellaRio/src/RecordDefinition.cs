/*
 * Keeps a static catalogue of record definitions and answers lookups by code or by name. Each
 * definition pairs a numeric code and a name with an allowed argument count range, per-position
 * operand kinds and a result kind. LoadRecordTable builds the code-sorted Records array and the
 * RecordsByName hashtable together. FindRecordByCode, FindRecordByName and RegisterRecord each run
 * that load when Records is still null, so callers need no separate setup step. FindRecordByCode
 * binary-searches the array, FindRecordByName reads the hashtable, and RegisterRecord adds
 * caller-defined name-only entries. The remaining helpers test a string against fixed sets cached
 * on LookupTables, or test the name of a node's parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

internal partial class RecordDefinition
{
	/// <summary>
	/// Has the same value as the 255 that many table entries pass as their maximum argument count,
	/// which is also the largest value the byte fields MinArgs and MaxArgs can hold.
	/// </summary>
	private const int ArgLimit = 255;

	/// <summary>
	/// Numeric identifier searched by FindRecordByCode. It is a ushort rather than a byte because
	/// table codes run past 255, up to 480. Definitions created by RegisterRecord, and the
	/// name-only entries added at the end of LoadRecordTable, all get byte.MaxValue (255), a code
	/// that no entry in Records uses.
	/// </summary>
	internal ushort Code;

	/// <summary>
	/// Name exactly as passed to the constructor. Table entries are keyed in RecordsByName by this
	/// string as written, while RegisterRecord keys by the upper-cased form and keeps the original
	/// case here.
	/// </summary>
	internal string Name;

	/// <summary>
	/// Smallest allowed argument count, for example 2 for ЕСУММ, 0 for АБСОЛЕТ.
	/// </summary>
	internal byte MinArgs;

	/// <summary>
	/// Largest allowed argument count. It equals MinArgs for fixed-arity entries, such as 1 and 1
	/// for НЗ, and is 255 for open-ended entries such as АБСОЛЕТ, which accepts from 0 up to 255.
	/// </summary>
	internal byte MaxArgs;

	/// <summary>
	/// Operand kinds by argument position, taken from one of the shared static arrays below. Its
	/// length need not match the argument count: ЕСУММ accepts 2 to 3 arguments with the
	/// two-element ReversedPairKinds, and СТЕПЕНЬ accepts up to 255 with the one-element
	/// UnsetKinds.
	/// </summary>
	internal OperandKind[] ArgKinds;

	/// <summary>
	/// Kind of value the record yields, for example Reference for ЕСУММ and Array for С and СТРОКА.
	/// </summary>
	internal OperandKind ResultKind;

	/// <summary>
	/// The kind arrays are shared by reference among every definition built with them and are not
	/// readonly. Writing into one element would change the ArgKinds of all those definitions at
	/// once, so they have to be treated as constants.
	/// </summary>
	internal static OperandKind[] ScalarKinds = new OperandKind[1] { OperandKind.Value };

	/// <summary>
	/// Created without an initializer, so its single element holds the default value of OperandKind
	/// rather than a named kind.
	/// </summary>
	internal static OperandKind[] UnsetKinds = new OperandKind[1];

	/// <summary>
	/// A single Array position; used by ЗНАЧЕН, the ОКРВНИЗ, ОКРВВЕРХ and ОКРВВНИЗ rows and many of
	/// the ПСОВЕТ rows.
	/// </summary>
	internal static OperandKind[] ListKinds = new OperandKind[1] { OperandKind.Array };

	/// <summary>
	/// Two Array positions followed by a Value; only codes 316 and 317 use it.
	/// </summary>
	internal static OperandKind[] TripleKinds = new OperandKind[3]
	{
		OperandKind.Array,
		OperandKind.Array,
		OperandKind.Value
	};

	/// <summary>
	/// Reference then Value; ГИПЕРССЫЛКА, ВРУБЛЬ, ФРУБЛЬ, НАЙТИБ and most rows from 324 to 331 use
	/// it.
	/// </summary>
	internal static OperandKind[] PairKinds = new OperandKind[2]
	{
		OperandKind.Reference,
		OperandKind.Value
	};

	/// <summary>
	/// Reference, Value, Reference; only codes 345 and 346 use it.
	/// </summary>
	internal static OperandKind[] TripleWithMiddleKinds = new OperandKind[3]
	{
		OperandKind.Reference,
		OperandKind.Value,
		OperandKind.Reference
	};

	/// <summary>
	/// The mirror of PairKinds, Value before Reference; used by ЕСУММ, ПОИСКЭЛ, ОСТАТ, ЕЧИСЛО and
	/// others, and by one name-only entry.
	/// </summary>
	internal static OperandKind[] ReversedPairKinds = new OperandKind[2]
	{
		OperandKind.Value,
		OperandKind.Reference
	};

	/// <summary>
	/// Three Values then a Reference; used only by one name-only entry added after the Records loop
	/// in LoadRecordTable.
	/// </summary>
	internal static OperandKind[] QuadKinds = new OperandKind[4]
	{
		OperandKind.Value,
		OperandKind.Value,
		OperandKind.Value,
		OperandKind.Reference
	};

	/// <summary>
	/// Value, Reference, Value; only code 216 uses it.
	/// </summary>
	internal static OperandKind[] MixedThreeKinds = new OperandKind[3]
	{
		OperandKind.Value,
		OperandKind.Reference,
		OperandKind.Value
	};

	/// <summary>
	/// Value, two References, Value; only КОРЕНЬ and ЦЕЛОЕ (codes 101 and 102) use it.
	/// </summary>
	internal static OperandKind[] MixedFourKinds = new OperandKind[4]
	{
		OperandKind.Value,
		OperandKind.Reference,
		OperandKind.Reference,
		OperandKind.Value
	};

	/// <summary>
	/// Value then Array; code 309 uses it, as do both definitions that FindRecordByName builds on
	/// the fly in Formula mode.
	/// </summary>
	internal static OperandKind[] AltPairKinds = new OperandKind[2]
	{
		OperandKind.Value,
		OperandKind.Array
	};

	/// <summary>
	/// Two References then a Value; used by С and СТРОКА and by one name-only entry.
	/// </summary>
	internal static OperandKind[] LeadingZeroThreeKinds = new OperandKind[3]
	{
		OperandKind.Reference,
		OperandKind.Reference,
		OperandKind.Value
	};

	/// <summary>
	/// Three References then a Value; used by З and СТОЛБЕЦ.
	/// </summary>
	internal static OperandKind[] LeadingZeroFourKinds = new OperandKind[4]
	{
		OperandKind.Reference,
		OperandKind.Reference,
		OperandKind.Reference,
		OperandKind.Value
	};

	/// <summary>
	/// All table definitions in ascending Code order; null until LoadRecordTable runs, and each
	/// lookup method checks for that null to trigger the load. FindRecordByCode's binary search
	/// depends on the ordering, so a new row must go between its neighbours by code, not at the
	/// end.
	/// </summary>
	private static RecordDefinition[] Records;

	/// <summary>
	/// This first instance exists before any load and is the object LoadRecordTable locks on the
	/// first time. That method then assigns a new Hashtable, so the object held by this field
	/// changes after loading.
	/// </summary>
	private static Hashtable RecordsByName = new Hashtable();

	/// <summary>
	/// Stores every argument as given with no validation; the kind array is kept by reference, not
	/// copied.
	/// </summary>
	internal RecordDefinition(ushort code, string name, int minArgs, int maxArgs, OperandKind[] argKinds, OperandKind resultKind)
	{
		Code = code;
		Name = name;
		// The int counts are narrowed to byte without a range check. Under C#'s default unchecked
		// context, 256 would be stored as 0 and -1 as 255, so callers must stay within 0..255.
		MinArgs = (byte)minArgs;
		MaxArgs = (byte)maxArgs;
		ArgKinds = argKinds;
		ResultKind = resultKind;
	}

	internal static void ClearState()
	{
	}

	internal static void ResetState()
	{
	}

	/// <summary>
	/// Reports whether name is one of fourteen fixed strings, which are exactly the names of the
	/// Records rows with codes 0 through 13. A null name gives false before any table is touched.
	/// </summary>
	internal static bool IsFlagName(string name)
	{
		string text = name;
		if (text == null)
		{
			return false;
		}
		// The set is built into the shared LookupTables.LookupTable129 on the first call that
		// finds it null, then reused on later calls; the constructor argument is only a capacity
		// hint.
		if (LookupTables.LookupTable129 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
			dictionary.Add("АБСОЛЕТ", 0);
			dictionary.Add("ЕСУММ", 1);
			dictionary.Add("НЗ", 2);
			dictionary.Add("ДЗ", 3);
			dictionary.Add("СТЕПЕНЬ", 4);
			dictionary.Add("СТЕПЕНЬ1", 5);
			dictionary.Add("СТЕПЕНЬ2", 6);
			dictionary.Add("СТЕПЕНЬ3", 7);
			dictionary.Add("СТЕПЕНЬ4", 8);
			dictionary.Add("СТЕПЕНЬННФИ", 9);
			dictionary.Add("СТЕПЕНЬННХ", 10);
			dictionary.Add("СТЕПЕНЬННТ", 11);
			dictionary.Add("СТЕПЕНЬХИ2", 12);
			dictionary.Add("СТЕПЕНЬХИ2ОБР", 13);
			LookupTables.LookupTable129 = dictionary;
		}
		int value;
		// Only membership matters; the int values stored with the keys are never read here. The
		// default string comparer is case-sensitive, so НЗ matches but нз does not.
		return LookupTables.LookupTable129.TryGetValue(text, out value);
	}

	/// <summary>
	/// Looks only at the parent's name, never at the node itself. A node with no parent, or a
	/// parent whose Name() is null, gives false.
	/// </summary>
	internal static bool HasRecordName(DocumentNode node)
	{
		if (node.Parent() == null)
		{
			return false;
		}
		string text = node.Parent().Name();
		if (text == null)
		{
			return false;
		}
		// Five fixed single-letter names count as a match. For example, a parent named Т gives
		// true, while any other name falls through to the last comparison and gives false.
		if (text == "Й")
		{
			return true;
		}
		if (text == "Т")
		{
			return true;
		}
		if (text == "Ф")
		{
			return true;
		}
		if (text == "Ё")
		{
			return true;
		}
		return text == "Н";
	}

	/// <summary>
	/// Adds a caller-defined record under the upper-cased name unless that key already holds an
	/// entry. In that case the call does nothing and the existing definition, whether from the
	/// table or from an earlier registration, stays.
	/// </summary>
	internal static void RegisterRecord(string name, int minArgs, int maxArgs, OperandKind[] argKinds, OperandKind resultKind)
	{
		// Loading first matters because LoadRecordTable replaces RecordsByName with a new table,
		// which would drop any record added before it ran. A later explicit call to
		// LoadRecordTable drops registrations in the same way.
		if (Records == null)
		{
			LoadRecordTable();
		}
		// The Hashtable indexer yields null for a missing key, which is what this test relies on.
		// ToUpper uses the current culture. Because FindRecordByName does no case conversion, a
		// record registered as "abc" is found only by looking up "ABC".
		if (RecordsByName[name.ToUpper()] == null)
		{
			// The stored definition keeps name in its original case and gets code byte.MaxValue;
			// it never enters Records, so FindRecordByCode never returns it.
			RecordsByName.Add(name.ToUpper(), new RecordDefinition(byte.MaxValue, name, minArgs, maxArgs, argKinds, resultKind));
		}
	}

	/// <summary>
	/// Rebuilds Records and RecordsByName from scratch under a Monitor lock. Each call discards
	/// both previous tables, including every record RegisterRecord had added.
	/// </summary>
	internal static void LoadRecordTable()
	{
		// Holds the object that was locked, so the finally block can release it after
		// RecordsByName has been reassigned.
		Hashtable hashtable = null;
		bool lockTaken = false;
		try
		{
			// The lock target is captured in the local before RecordsByName is replaced inside the
			// block, so the Exit in finally runs on the same object that was entered. Calling Exit
			// on the new Hashtable instead would throw SynchronizationLockException. The ref flag
			// becomes true only once the lock is held, so finally never releases a lock that was
			// not taken.
			Monitor.Enter(hashtable = RecordsByName, ref lockTaken);
			// Each row gives code, name, minimum and maximum argument count, per-position kinds
			// and result kind. Rows ascend by code with gaps, for example nothing between 52 and
			// 56 or between 78 and 82, so a search for 54 returns null. The codes climb past 255
			// up to 480, which the ushort Code field allows.
			Records = new RecordDefinition[266]
			{
				new RecordDefinition(0, "АБСОЛЕТ", 0, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(1, "ЕСУММ", 2, 3, ReversedPairKinds, OperandKind.Reference),
				new RecordDefinition(2, "НЗ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(3, "ДЗ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(4, "СТЕПЕНЬ", 0, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(5, "СТЕПЕНЬ1", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(6, "СТЕПЕНЬ2", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(7, "СТЕПЕНЬ3", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(8, "СТЕПЕНЬ4", 0, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(9, "СТЕПЕНЬННФИ", 0, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(10, "СТЕПЕНЬННХ", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(11, "СТЕПЕНЬННТ", 2, 255, ReversedPairKinds, OperandKind.Value),
				new RecordDefinition(12, "СТЕПЕНЬХИ2", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(13, "СТЕПЕНЬХИ2ОБР", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(14, "СТЕПЕНЬХ", 2, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(15, "СТЕПЕНЬХФИ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(16, "СТЕПЕНЬФ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(17, "СТЕПЕНЬФИ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(18, "СТЕПЕНЬХХИ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(19, "СТЕПЕНЬХ2", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(20, "СТЕПЕНЬ12КН", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(21, "СТЕПЕНЬ12КК", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(22, "СТЕПЕНЬ12РЯД", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(23, "СТЕПЕНЬ12СТРЕДН", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(24, "СТЕПЕНЬ12КВРОТКЛ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(25, "СТЕПЕНЬ12ДИСПР", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(26, "СТЕПЕНЬ12ДИСП", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(27, "СТЕПЕНЬ12ИНДЕКС", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(28, "СТЕПЕНЬ12СМЕЩ", 2, 3, ReversedPairKinds, OperandKind.Value),
				new RecordDefinition(29, "ГИПЕРССЫЛКА", 2, 4, PairKinds, OperandKind.Reference),
				new RecordDefinition(30, "СТЕПЕНЬ12ИНДЕКС2", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(31, "СТЕПЕНЬ12ТЕНДЕНЦИЯ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(32, "СТЕПЕНЬ12РОСТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(33, "СТЕПЕНЬ12ЛИНЕЙН", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(34, "СТЕПЕНЬ12ДАТА", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(35, "СТЕПЕНЬ12ВРЕМЯ", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(36, "СТЕПЕНЬ12ДНЕЙ360_", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(37, "СТЕПЕНЬЧСТРОКА", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(38, "СТЕПЕНЬЧДЕНЬ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(39, "СТЕПЕНЬМЕСЯЦ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(40, "ДНЕЙ360", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(41, "ФИНБС", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(42, "ФИННЧИС", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(43, "СТЕПЕНЬФИНУРОВАТС", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(44, "СТЕПЕНЬФИНДСТАВКА", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(45, "ФИННАЧКУМ", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(46, "ФИННПЗ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(47, "ФИННОМНОЖ", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(48, "АЙСТРАНИЦА", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(49, "С", 1, 4, LeadingZeroThreeKinds, OperandKind.Array),
				new RecordDefinition(50, "З", 1, 3, LeadingZeroFourKinds, OperandKind.Array),
				new RecordDefinition(51, "СТРОКА", 1, 4, LeadingZeroThreeKinds, OperandKind.Array),
				new RecordDefinition(52, "СТОЛБЕЦ", 1, 4, LeadingZeroFourKinds, OperandKind.Array),
				new RecordDefinition(56, "СТЕПЕНЬ12ЧИСТВНДОХ", 3, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(57, "СТЕПЕНЬ12ЧИСТНЗ", 3, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(58, "ФИННОРМ", 3, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(59, "ФИННОРМ1", 3, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(60, "ФИННЭФФЕКТ", 3, 6, ScalarKinds, OperandKind.Value),
				new RecordDefinition(61, "ВРУБЛЬ", 3, 3, PairKinds, OperandKind.Value),
				new RecordDefinition(62, "ФРУБЛЬ", 1, 2, PairKinds, OperandKind.Value),
				new RecordDefinition(63, "АДРЕС", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(64, "ПОИСКЭЛ", 2, 3, ReversedPairKinds, OperandKind.Value),
				new RecordDefinition(65, "ЧИСЛСТОЛБ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(66, "ЧИСЛСТРОК", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(67, "СМЕЩ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(68, "ДВССЫЛ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(69, "НАЙТИ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(70, "ПСТР", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(71, "ЗАМЕНИТЬ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(72, "ПРОПИСН", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(73, "СТРОЧН", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(74, "СЖПРОБЕЛЫ", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(75, "СИМВОЛ", 1, 1, UnsetKinds, OperandKind.Value),
				new RecordDefinition(76, "СЧЕТЗ", 1, 1, UnsetKinds, OperandKind.Value),
				new RecordDefinition(77, "СЧИТАТЬПУСТОТЫ", 1, 1, UnsetKinds, OperandKind.Value),
				new RecordDefinition(78, "НАЙТИБ", 3, 5, PairKinds, OperandKind.Reference),
				new RecordDefinition(82, "ТЧИСЛО", 2, 3, ScalarKinds, OperandKind.Reference),
				new RecordDefinition(83, "ЗНАЧЕН", 1, 1, ListKinds, OperandKind.Array),
				new RecordDefinition(86, "ТИП", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(97, "АРАБСКОЕ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(98, "В2ДВ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(99, "ЧАСТНОЕ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(100, "ОСТАТ", 2, 255, ReversedPairKinds, OperandKind.Reference),
				new RecordDefinition(101, "КОРЕНЬ", 3, 4, MixedFourKinds, OperandKind.Value),
				new RecordDefinition(102, "ЦЕЛОЕ", 3, 4, MixedFourKinds, OperandKind.Value),
				new RecordDefinition(105, "ЛОЖЬ", 1, 1, UnsetKinds, OperandKind.Value),
				new RecordDefinition(109, "ЛОГ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(111, "ТРАНСП", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(112, "ПРОСМОТР", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(113, "ВЫБОР", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(114, "ДАТАЗНАЧ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(115, "ТЕКСТ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(116, "ЗНАЧ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(117, "ВРЕМЯЗНАЧ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(118, "СТЕПЕНЬ12ИНДЕКС2", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(119, "ВИДИСТРАНИЦ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(120, "СТЕПЕНЬ12КИСТ", 3, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(121, "ИСТИНА", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(124, "ПЛТ", 2, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(125, "ЕЧИСЛО", 1, 2, ReversedPairKinds, OperandKind.Value),
				new RecordDefinition(126, "ТЕНДЕНЦИЯ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(127, "РОСТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(128, "ЛИНЕЙН", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(129, "ПРОСМОТРР", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(130, "ОТБР", 1, 1, UnsetKinds, OperandKind.Value),
				new RecordDefinition(131, "ОКРВВЕРХ", 1, 1, UnsetKinds, OperandKind.Value),
				new RecordDefinition(140, "ДОЛЯГОДА", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(141, "ГОД", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(142, "МЕСЯЦ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(143, "ДЕНЬ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(144, "ЧАС", 4, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(148, "СТРОКА1", 1, 2, ScalarKinds, OperandKind.Reference),
				new RecordDefinition(162, "ОЧИСТСТР", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(163, "ОКРВНИЗ", 1, 1, ListKinds, OperandKind.Value),
				new RecordDefinition(164, "ОКРВВЕРХ", 1, 1, ListKinds, OperandKind.Array),
				new RecordDefinition(165, "ОКРВВНИЗ", 2, 2, ListKinds, OperandKind.Array),
				new RecordDefinition(167, "ЧИС", 4, 6, ScalarKinds, OperandKind.Value),
				new RecordDefinition(168, "НОЧИС", 4, 6, ScalarKinds, OperandKind.Value),
				new RecordDefinition(169, "ДЛИНСТР", 0, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(170, "СЦЕПИТЬ", 1, 2, ReversedPairKinds, OperandKind.Value),
				new RecordDefinition(171, "ЛЕВБ", 3, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(172, "ПОИСК2", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(173, "ТИПОШ", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(174, "НДВ", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(175, "ПСТРБ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(176, "ЧБ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(177, "ПРАВБ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(178, "ЗАМЕНИТЬБ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(179, "ПОИСКБ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(180, "ПОИСКБ2", 0, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(181, "ПОИСКЗАМЕНА", 0, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(182, "ОТБРБ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(183, "РУБЛЬ", 0, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(184, "БАТТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(185, "ФИКСПОЗИЦИЯ", 1, 2, ReversedPairKinds, OperandKind.Value),
				new RecordDefinition(186, "ВВОД", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(187, "ЗАМЕН", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(188, "ФИКСИРОВАННЫЙ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(189, "ДАТАТЕКСТ", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(190, "РАВНОЗНАЧ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(193, "ТСУММ2", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(194, "ТСУММ2", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(195, "СУММКВПЛАТ", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(196, "СУММКВРАЗН", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(197, "ХИДВ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(198, "СТЬЮДЕНТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(199, "ПРОБ", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(204, "ПСОВЕТ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(205, "ПСОВЕТ", 2, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(206, "ПСОВЕТ", 2, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(207, "ПСОВЕТ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(208, "ПСОВЕТ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(209, "ПСОВЕТ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(210, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(211, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(212, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(213, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(214, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(215, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(216, "ПСОВЕТ", 2, 3, MixedThreeKinds, OperandKind.Value),
				new RecordDefinition(219, "ПСОВЕТ", 2, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(220, "ПСОВЕТ", 2, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(221, "ПСОВЕТ", 0, 0, ScalarKinds, OperandKind.Value),
				new RecordDefinition(222, "ПСОВЕТ", 5, 7, ScalarKinds, OperandKind.Value),
				new RecordDefinition(227, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(228, "ПСОВЕТ", 1, 255, ListKinds, OperandKind.Value),
				new RecordDefinition(229, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(230, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(231, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(232, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(233, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(234, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(235, "ПСОВЕТ", 3, 3, UnsetKinds, OperandKind.Value),
				new RecordDefinition(244, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(247, "ПСОВЕТ", 4, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(252, "ПСОВЕТ", 2, 2, UnsetKinds, OperandKind.Array),
				new RecordDefinition(261, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(268, "ПСОВЕТ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(269, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(270, "ПСОВЕТ", 3, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(271, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(272, "ПСОВЕТ", 3, 5, ScalarKinds, OperandKind.Value),
				new RecordDefinition(273, "ПСОВЕТ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(274, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(275, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(276, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(277, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(278, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(279, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(280, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(281, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(282, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(283, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(284, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(285, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(286, "ПСОВЕТ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(287, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(288, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(289, "ПСОВЕТ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(290, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(291, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(292, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(293, "ПСОВЕТ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(294, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(295, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(296, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(297, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(298, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(299, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(300, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(301, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(302, "ПСОВЕТ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(303, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(304, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(305, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(306, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(307, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(308, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(309, "ПСОВЕТ", 3, 3, AltPairKinds, OperandKind.Value),
				new RecordDefinition(310, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(311, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(312, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(313, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(314, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(315, "ПСОВЕТ", 2, 2, ListKinds, OperandKind.Value),
				new RecordDefinition(316, "ПСОВЕТ", 4, 4, TripleKinds, OperandKind.Value),
				new RecordDefinition(317, "ПСОВЕТ", 3, 4, TripleKinds, OperandKind.Value),
				new RecordDefinition(318, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(319, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(320, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(321, "ПСОВЕТ", 0, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(322, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(323, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(324, "ПСОВЕТ", 2, 3, PairKinds, OperandKind.Value),
				new RecordDefinition(325, "ПСОВЕТ", 2, 2, PairKinds, OperandKind.Value),
				new RecordDefinition(326, "ПСОВЕТ", 2, 2, PairKinds, OperandKind.Value),
				new RecordDefinition(327, "ПСОВЕТ", 2, 2, PairKinds, OperandKind.Value),
				new RecordDefinition(328, "ПСОВЕТ", 2, 2, PairKinds, OperandKind.Value),
				new RecordDefinition(329, "ПСОВЕТ", 2, 2, PairKinds, OperandKind.Value),
				new RecordDefinition(330, "ПСОВЕТ", 1, 255, ListKinds, OperandKind.Value),
				new RecordDefinition(331, "ПСОВЕТ", 2, 2, PairKinds, OperandKind.Value),
				new RecordDefinition(332, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(336, "ПСОВЕТ", 0, 255, ScalarKinds, OperandKind.Value),
				new RecordDefinition(337, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(342, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(343, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(344, "ПСОВЕТ", 2, 255, ReversedPairKinds, OperandKind.Value),
				new RecordDefinition(345, "ПСОВЕТ", 2, 3, TripleWithMiddleKinds, OperandKind.Value),
				new RecordDefinition(346, "ПСОВЕТ", 2, 2, TripleWithMiddleKinds, OperandKind.Value),
				new RecordDefinition(347, "ПСОВЕТ", 1, 1, UnsetKinds, OperandKind.Value),
				new RecordDefinition(350, "ПСОВЕТ", 4, 4, ScalarKinds, OperandKind.Value),
				new RecordDefinition(351, "ПСОВЕТ", 3, 3, ScalarKinds, OperandKind.Value),
				new RecordDefinition(352, "ПСОВЕТ", 1, 1, ScalarKinds, OperandKind.Value),
				new RecordDefinition(353, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(354, "ПСОВЕТ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(358, "ПСОВЕТ", 2, 255, ScalarKinds, OperandKind.Value),
				new RecordDefinition(359, "ПСОВЕТ", 1, 2, ScalarKinds, OperandKind.Value),
				new RecordDefinition(360, "ПСОВЕТ", 1, 1, UnsetKinds, OperandKind.Value),
				new RecordDefinition(361, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(362, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(363, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(364, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(365, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(366, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(367, "ПСОВЕТ", 1, 255, UnsetKinds, OperandKind.Value),
				new RecordDefinition(480, "ПСОВЕТ", 2, 2, ScalarKinds, OperandKind.Value)
			};
			// A new, empty table; from here on the name map holds only what this method adds.
			RecordsByName = new Hashtable();
			// Keys each table row by its Name exactly as written, with no upper-casing, unlike
			// RegisterRecord.
			for (int i = 0; i < Records.Length; i++)
			{
				if (Records[i] != null)
				{
					RecordsByName.Add(Records[i].Name, Records[i]);
				}
			}
			// The definitions from here to the end of the block go only into RecordsByName, each
			// with code byte.MaxValue. None of them is in Records, so FindRecordByCode cannot
			// reach any of them.
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 3, UnsetKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 3, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 3, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 5, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 255, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 255, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 255, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			// The only use of QuadKinds, with exactly four arguments to match its four positions.
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 4, 4, QuadKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 5, 7, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 5, 7, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 6, 7, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 6, 7, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 4, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 4, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 4, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 4, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 4, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 4, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 6, 6, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 6, 6, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 4, 5, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 4, 5, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 4, 5, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 5, 6, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			// The widest fixed ranges in the file, 8 to 9 arguments, still fit in the byte count
			// fields.
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 8, 9, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 8, 9, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 7, 8, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 7, 8, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 6, 7, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 4, 5, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 5, 6, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 4, 5, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 3, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 3, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 3, ScalarKinds, OperandKind.Value));
			// Takes only 2 to 3 arguments but is given the three-position LeadingZeroThreeKinds,
			// the same array used by С and СТРОКА.
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 3, LeadingZeroThreeKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 3, ReversedPairKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 6, 7, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 4, 5, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 5, 6, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 3, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 3, 3, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 255, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 2, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 255, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 1, ScalarKinds, OperandKind.Value));
			RecordsByName.Add("", new RecordDefinition(byte.MaxValue, "", 1, 2, ScalarKinds, OperandKind.Value));
		}
		finally
		{
			// Runs even when building the tables throws, so the lock is not left held after a
			// failure.
			if (lockTaken)
			{
				Monitor.Exit(hashtable);
			}
		}
	}

	/// <summary>
	/// Returns true for null and for any name absent from a fixed list, and false for a listed
	/// name. The result is the inverse of a membership test: МАКС gives false, while an unlisted
	/// name gives true.
	/// </summary>
	internal static bool IsReservedName(string name)
	{
		string text = name;
		if (text == null)
		{
			return true;
		}
		// Built on first use into LookupTables.LookupTable130, a separate field from the one
		// IsFlagName fills, and reused afterwards; the constructor argument is only a capacity
		// hint.
		if (LookupTables.LookupTable130 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(94);
			dictionary.Add("МАКС", 0);
			dictionary.Add("МИН", 1);
			dictionary.Add("ПСтд", 2);
			dictionary.Add("СРЗНАЧ", 3);
			dictionary.Add("ПРОДУКТ", 4);
			dictionary.Add("КОРЕНЬКВ", 5);
			dictionary.Add("ОСТАТОКОТДЕЛ", 6);
			dictionary.Add("ТЕХТ", 7);
			dictionary.Add("ТДСТРВРЕМЯ", 8);
			dictionary.Add("ДЕНЬНЕД", 9);
			dictionary.Add("ДЕНЬГОДА", 10);
			dictionary.Add("ВЕБДЕНЬГОДА", 11);
			dictionary.Add("ВЕБДЕНЬ", 12);
			dictionary.Add("ВРЕМЗНАЧ", 13);
			dictionary.Add("ПОИСКПОЗ", 14);
			dictionary.Add("ИНФОРМ", 15);
			dictionary.Add("СТОЛБЕЦ", 16);
			dictionary.Add("ЧИСЛОСТОЛБ", 17);
			dictionary.Add("СТРОКА", 18);
			dictionary.Add("ЧИСЛОСТРОК", 19);
			dictionary.Add("ОБЛАСТИ", 20);
			dictionary.Add("ПРОСТОБЕЗТОЧ", 21);
			dictionary.Add("ЕНД", 22);
			dictionary.Add("ЕНА", 23);
			dictionary.Add("ЕОШ", 24);
			dictionary.Add("ЕТЕКСТ", 25);
			dictionary.Add("ЕНЕТЕКСТ", 26);
			dictionary.Add("ЕСЧЁТНОЕ", 27);
			dictionary.Add("ЕЧИСЛО", 28);
			dictionary.Add("ЕЛОГИЧ", 29);
			dictionary.Add("ЕССЫЛКА", 30);
			dictionary.Add("ЕОШИБКА", 31);
			dictionary.Add("ЕОШИБКА2", 32);
			dictionary.Add("ЕЧЁТН", 33);
			dictionary.Add("ЕНЕЧЁТ", 34);
			dictionary.Add("НОМСТОЛБ", 35);
			dictionary.Add("НОМСТРОКИ", 36);
			dictionary.Add("СТОЛБЦЫ", 37);
			dictionary.Add("СТРОКИ", 38);
			dictionary.Add("ДАТА", 39);
			dictionary.Add("ДЕНЬ", 40);
			dictionary.Add("МЕСЯЦ", 41);
			dictionary.Add("ГОД", 42);
			dictionary.Add("ВРЕМЯ", 43);
			dictionary.Add("ЧАС", 44);
			dictionary.Add("МИНУТЫ", 45);
			dictionary.Add("СЕКУНДЫ", 46);
			dictionary.Add("НЕИЗВ", 47);
			dictionary.Add("ЭТОФОРМУЛА", 48);
			dictionary.Add("ПОДСТАВИТЬ", 49);
			dictionary.Add("СИМВОЛСТРАН", 50);
			dictionary.Add("ПОРЯДКОВЫЙ", 51);
			dictionary.Add("РИМСКОЕ", 52);
			dictionary.Add("ММУЛЬТ", 53);
			dictionary.Add("СУММПРОИЗВ", 54);
			dictionary.Add("ПЕРСЕНТИЛЬ", 55);
			dictionary.Add("ПЕРСЕНТИЛЬ2", 56);
			dictionary.Add("КВАРТИЛЬ", 57);
			dictionary.Add("КВАРТИЛЬ2", 58);
			dictionary.Add("СТАТЬЯПРОЦЕНТА", 59);
			dictionary.Add("ИСКЛЕВЦЕПОЧКИ", 60);
			dictionary.Add("КВАРТИЛЬ2X", 61);
			dictionary.Add("ПЕРСЕНТИЛЬ2X", 62);
			dictionary.Add("ИСКЛПУСТСТР", 63);
			dictionary.Add("СУММКВ", 64);
			dictionary.Add("КОРРЕЛ", 65);
			dictionary.Add("ПЕРСЕНТИЛЬX", 66);
			dictionary.Add("КВАРТИЛЬX", 67);
			dictionary.Add("ПЕРСЕНТИЛЬ1", 68);
			dictionary.Add("ВЫСОТА", 69);
			dictionary.Add("СИМВОЛ", 70);
			dictionary.Add("ЮНИКОД", 71);
			dictionary.Add("ЮНИСИМВ", 72);
			dictionary.Add("ТЕКСТОБЪЕДИНИТЬ", 73);
			dictionary.Add("ЕСЛИОШИБКА", 74);
			dictionary.Add("ВРЕМЯ", 75);
			dictionary.Add("ОТБР", 76);
			dictionary.Add("ОКРОТВНИЗ_ТОЧН", 77);
			dictionary.Add("ОКРОТВВЕРХ_ТОЧН", 78);
			dictionary.Add("ОКРВНИЗ_ТОЧН", 79);
			dictionary.Add("ОКРВВЕРХ_ТОЧН", 80);
			dictionary.Add("ПРОБЕЛЫ", 81);
			dictionary.Add("ЦЕЛОЕ", 82);
			dictionary.Add("ЕФОРМУЛА", 83);
			dictionary.Add("МОТВР", 84);
			dictionary.Add("СКВРОГЛ", 85);
			dictionary.Add("ЕНЕ", 86);
			dictionary.Add("ТИП", 87);
			dictionary.Add("НАИБОЛЬШИЙ", 88);
			dictionary.Add("НАИМЕНЬШИЙ", 89);
			dictionary.Add("ЕССЫЛКАНА", 90);
			dictionary.Add("МУМНОЖ", 91);
			dictionary.Add("МОБР", 92);
			dictionary.Add("МОПРЕД", 93);
			LookupTables.LookupTable130 = dictionary;
		}
		int value;
		// Negated, so a hit means the name is listed and yields false. Matching is case-sensitive:
		// the list holds the mixed-case ПСтд, so ПСтд gives false but ПСТД gives true.
		return !LookupTables.LookupTable130.TryGetValue(text, out value);
	}

	/// <summary>
	/// Binary search over Records by Code. Returns null when no row has that code, such as 54 in a
	/// gap or 255, and never returns definitions held only in RecordsByName.
	/// </summary>
	internal static RecordDefinition FindRecordByCode(int code)
	{
		if (Records == null)
		{
			LoadRecordTable();
		}
		int low = 0;
		// Requires every slot of Records to be non-null and sorted ascending by Code. With 266
		// rows, the search makes at most 9 probes before the bounds cross.
		int high = Records.Length - 1;
		while (low <= high)
		{
			// + binds tighter than >>, so this is (low + high) / 2 rounded down. On the first
			// pass, low 0 and high 265 give middle 132.
			int middle = low + high >> 1;
			int current = Records[middle].Code;
			// Together, the two nested tests mean equality. Both current >= code and current <=
			// code hold only on a match. A current above code moves the upper bound below middle,
			// and a current below code moves the lower bound above it.
			if (current >= code)
			{
				if (current <= code)
				{
					return Records[middle];
				}
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}
		// Reached when the bounds cross, meaning code falls in a gap, lies below 0 or lies above
		// 480.
		return null;
	}

	/// <summary>
	/// Looks a name up in RecordsByName after making sure the tables are loaded; returns null when
	/// nothing is stored under that key.
	/// </summary>
	internal static RecordDefinition FindRecordByName(string name, GridlineMode mode)
	{
		if (Records == null)
		{
			LoadRecordTable();
		}
		// In Formula mode, two single-letter names bypass the table. Each call builds a new
		// definition, so two lookups of the same name return different objects, neither of which
		// is stored anywhere. Their codes 1 and 28 also belong to the table rows ЕСУММ and
		// СТЕПЕНЬ12СМЕЩ, so a later FindRecordByCode on either number yields those rows instead.
		if (mode == GridlineMode.Formula && name != null)
		{
			if (name == "Х")
			{
				return new RecordDefinition(1, "ПРОДУКТ", 2, 3, AltPairKinds, OperandKind.Reference);
			}
			if (name == "Ц")
			{
				return new RecordDefinition(28, "ПСТД", 2, 3, AltPairKinds, OperandKind.Value);
			}
		}
		// Exact, case-sensitive key match with no upper-casing, so a record added through
		// RegisterRecord is found only under its upper-cased name.
		return (RecordDefinition)RecordsByName[name];
	}

	/// <summary>
	/// True only for 480, the highest and last code in Records. Every other value gives false,
	/// including the codes of all other table rows.
	/// </summary>
	internal static bool IsSpecialCode(int code)
	{
		return code == 480;
	}
}
