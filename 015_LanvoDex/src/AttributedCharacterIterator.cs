/*
 * Holds a string with one attribute table per character and lets callers walk it by index, like a
 * character iterator. SetText and the string constructor go through Initialize, which rebuilds the
 * character map, the per-position attribute tables and the runFlags array from text, and also
 * clears the attribute key table. AddAttribute writes values into the per-position tables and
 * edits runFlags. The RunStart and RunLimit overloads then find run boundaries around position,
 * either from those flags or by comparing attribute values. Navigation methods read the characters
 * map, and only Index(int) and SetIndex move position.
 */
using System;
using System.Collections;

internal class AttributedCharacterIterator : IAttributedCharacterIterator
{
	/// <summary>
	/// Maps each int index to its char; filled only by Initialize or CopyFrom.
	/// </summary>
	internal Hashtable characters = new Hashtable();
	internal Hashtable attributeKeys = new Hashtable();
	internal ArrayList runAttributes = new ArrayList();
	/// <summary>
	/// One marker per character holding FlagNone, FlagStart, FlagContinue or FlagEnd; RunStart()
	/// and RunLimit() treat FlagContinue as belonging to the run of the position before it.
	/// </summary>
	internal int[] runFlags;
	/// <summary>
	/// May lie outside 0..text.Length-1 after SetIndex or Index(int), which store it without
	/// checking.
	/// </summary>
	internal int position;
	internal string text;
	internal static int FlagEnd;
	internal static int FlagStart;
	internal static int FlagContinue;
	internal static int FlagNone;
	/// <summary>
	/// Stays 0 in the shown code, so EndIndex minus BeginIndex is the character count that CopyFrom
	/// uses.
	/// </summary>
	private int beginIndex = 0;
	private int endIndex = 0;

	public AttributedCharacterIterator()
	{
	}

	public AttributedCharacterIterator(string attribute)
	{
		text = "";
		// Initialize runs first because it replaces attributeKeys; adding the key afterwards keeps
		// it.
		Initialize();
		if (!AllAttributeKeys().ContainsKey(attribute)) {
			AllAttributeKeys().Add(attribute,"");
		}
	}

	/// <summary>
	/// Copy constructor
	/// </summary>
	public AttributedCharacterIterator(AttributedCharacterIterator other)
	{
		CopyFrom(other);
	}

	#region IAttributedCharacterIterator Members

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetText(string value)
	{
		text = value;
		// Replacing the text also discards every attribute key, per-position attribute and run
		// flag.
		Initialize();
	}

	void IAttributedCharacterIterator.SetText(string value)
	{
		SetText(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void Reset(string value)
	{
		Initialize();
	}

	public virtual void AddAttribute(AttributedCharacterIterator attribute, object[] values, int begin, int end) {
		// Clamps the range to the text, so begin -5 and end 100 on a 10-character text become 0
		// and 9.
		begin = Math.Max(begin, 0);
		end = Math.Min(end, text.Length - 1);
		// If the range begins where a run started, the position before it is re-marked: a
		// FlagContinue there becomes FlagStart, anything else becomes FlagNone.
		if (begin > 0 && runFlags[begin] == FlagStart) {
			if (runFlags[begin - 1] == FlagContinue) {
				runFlags[begin - 1] = FlagStart;
			} else {
				runFlags[begin - 1] = FlagNone;
			}
		}
		// The position just after the range is re-marked too: a FlagStart there becomes FlagNone
		// and a FlagContinue becomes FlagEnd.
		if (end + 1 < runFlags.Length && runFlags[end + 1] == FlagStart) {
			runFlags[end + 1] = FlagNone;
		} else if (end + 1 < runFlags.Length && runFlags[end + 1] == FlagContinue) {
			runFlags[end + 1] = FlagEnd;
		}
		// Hashtable.Add throws ArgumentException if a position in the range already holds this
		// attribute.
		for (int i = begin; i <= end; i++) {
			runFlags[i] = FlagNone;
			// The value index follows the absolute position and the last value repeats: with two
			// values, position 0 gets values[0] and every position from 1 up gets values[1], so a
			// range 3..5 gets values[1] throughout.
			int valueIndex = Math.Min(i, values.Length - 1);
			((IDictionary)runAttributes[i]).Add(attribute, values[valueIndex]);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual Hashtable AllAttributeKeys()
	{
		return attributeKeys;
	}

	Hashtable IAttributedCharacterIterator.AllAttributeKeys()
	{
		return AllAttributeKeys();
	}

	public virtual object GetAttribute(string attribute)
	{
		// Returns the value stored with the key in attributeKeys, not a per-position value;
		// unknown keys give null.
		if (!attributeKeys.ContainsKey(attribute)) {
			return null;
		}
		return attributeKeys[attribute];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual IDictionary CurrentAttributes()
	{
		return (IDictionary) runAttributes[position];
	}

	IDictionary IAttributedCharacterIterator.CurrentAttributes()
	{
		return CurrentAttributes();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int RunLimit() {
		// Returns the exclusive end of the flag-based run by skipping forward over FlagContinue
		// positions: position 2 with flag 3 FlagContinue and flag 4 FlagNone gives 4.
		int limit = position;
		do {
			limit++;
		} while (runFlags[limit] == FlagContinue);
		return limit;
	}

	int IAttributedCharacterIterator.RunLimit()
	{
		return RunLimit();
	}

	public virtual int RunLimit(AttributedCharacterIterator attribute)
	{
		int limit = position;
		// Scans forward while positions hold an equal value for the attribute, or also lack it
		// when the current position lacks it, stopping at the text end; a value shared by
		// positions 0..2 read from position 0 gives 3.
		object value = CurrentAttributes()[attribute];
		if (value != null) {
			do {
				limit++;
			} while (limit < runAttributes.Count && value.Equals(((IDictionary)runAttributes[limit])[attribute]));
		} else {
			do {
				limit++;
			} while (limit < runAttributes.Count && ((IDictionary)runAttributes[limit])[attribute] == null);
		}
		return limit;
	}

	int IAttributedCharacterIterator.RunLimit(AttributedCharacterIterator attribute)
	{
		return RunLimit(attribute);
	}

	public virtual int RunLimit(Hashtable attributes) {
		int limit = position;
		// Hashtable does not override Equals, so a following position matches only if its table is
		// the same instance as attributes.
		do {
			limit++;
		} while (attributes.Equals(runAttributes[limit]));
		return limit;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int RunStart()
	{
		// Walks back over FlagContinue positions: position 4 with flags 4 and 3 FlagContinue and
		// flag 2 FlagNone gives 2.
		int start = position;
		while (runFlags[start] == FlagContinue) {
			start--;
		}
		return start;
	}

	int IAttributedCharacterIterator.RunStart()
	{
		return RunStart();
	}

	public virtual int RunStart(AttributedCharacterIterator attribute)
	{
		// Starts one before position and compares with the table before that; the ArrayList
		// indexer's ArgumentOutOfRangeException at index -1 ends the walk. With equal values at
		// 0..3 and position 3, start goes 2, 1, 0 and 0 is returned when index -1 throws.
		int start = position - 1;
		object value = CurrentAttributes()[attribute];
		try {
			if (value != null) {
				while (value.Equals(((IDictionary)runAttributes[start - 1])[attribute])) {
					start--;
				}
			} else {
				while (((IDictionary)runAttributes[start - 1])[attribute] == null) {
					start--;
				}
			}
		} catch (ArgumentOutOfRangeException) {
		}
		return start;
	}

	int IAttributedCharacterIterator.RunStart(AttributedCharacterIterator attribute)
	{
		return RunStart(attribute);
	}

	public virtual int RunStart(Hashtable attributes)
	{
		// Uses the same reference comparison as RunLimit(Hashtable); stepping below index 0 throws
		// and the caught exception ends the loop.
		int start = position;
		try {
			while (attributes.Equals(runAttributes[start - 1])) {
				start--;
			}
		} catch (ArgumentOutOfRangeException) {
		}
		return start;
	}

	public virtual char Current() {
		return (char)characters[position];
	}

	char IAttributedCharacterIterator.Current() {
		return Current();
	}

	private void Initialize() {
		// Neither beginIndex nor position is reset, so an earlier position stays in place over the
		// new text.
		attributeKeys = new Hashtable();
		runAttributes = new ArrayList();
		characters = new Hashtable();
		endIndex = text.Length;
		for (int i = 0; i < text.Length; i++) {
			runAttributes.Add(new Hashtable());
			characters.Add(i, text[i]);
		}
		runFlags = new int[text.Length];
		for (int i = 0; i < runFlags.Length; i++) {
			runFlags[i] = FlagNone;
		}
	}

	private void CopyFrom(AttributedCharacterIterator other)
	{
		// Shares the other iterator's key table, while the per-position tables are copied into new
		// Hashtables below.
		attributeKeys = other.AllAttributeKeys();
		int num = other.EndIndex() - other.BeginIndex();
		endIndex = num;
		runAttributes = new ArrayList(num);
		runFlags = new int[num];
		char c = other.First();
		char[] array = new char[num];
		for (int num2 = 0; num2 < num; num2++) {
			array[num2] = c;
			// characters is still the empty table from the field initializer, because this
			// constructor skips Initialize.
			characters.Add(num2, c);
			runFlags[num2] = FlagNone;
			runAttributes.Add(new Hashtable(other.CurrentAttributes()));
			// Moves the other iterator's position, which ends num places past where copying began.
			c = other.SetIndex(other.Index() + 1);
		}
		text = new string(array);
	}

	public virtual char First()
	{
		if (characters.Count > 0) {
			return (char)characters[0];
		}
		// An empty text gives '\0' here, whereas SetIndex returns a space when out of range.
		return '\0';
	}

	char IAttributedCharacterIterator.First()
	{
		return First();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int BeginIndex()
	{
		return beginIndex;
	}

	int IAttributedCharacterIterator.BeginIndex()
	{
		return BeginIndex();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int EndIndex()
	{
		return endIndex;
	}

	int IAttributedCharacterIterator.EndIndex()
	{
		return EndIndex();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Index()
	{
		return position;
	}

	int IAttributedCharacterIterator.Index()
	{
		return Index();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void Index(int value)
	{
		position = value;
	}

	public virtual char Last()
	{
		return (char)characters[characters.Count - 1];
	}

	char IAttributedCharacterIterator.Last()
	{
		return Last();
	}

	public virtual char Next()
	{
		// Peeks at the following character without moving position; at the last index it returns
		// the current one.
		if (position + 1 <= characters.Count - 1) {
			return (char)characters[position + 1];
		}
		return (char)characters[position];
	}

	char IAttributedCharacterIterator.Next()
	{
		return Next();
	}

	public virtual char Previous()
	{
		// Also peeks without moving; positions 0 and 1 both return the first character.
		if (position - 1 >= 1) {
			return (char)characters[position - 1];
		}
		return (char)characters[0];
	}

	char IAttributedCharacterIterator.Previous()
	{
		return Previous();
	}

	public virtual char SetIndex(int index) {
		// position is stored before the range checks, so an out-of-range index still moves it
		// while a space is returned.
		position = index;
		if (characters.Count - 1 < index) {
			return ' ';
		}
		if (index < 0) {
			return ' ';
		}
		return (char)characters[index];
	}

	char IAttributedCharacterIterator.SetIndex(int index)
	{
		return SetIndex(index);
	}

	static AttributedCharacterIterator()
	{
		// AddAttribute and the flag-based RunStart and RunLimit compare runFlags against these
		// values, and Initialize fills runFlags with FlagNone.
		FlagEnd = 2;
		FlagStart = 3;
		FlagContinue = 1;
		FlagNone = 0;
	}

	#endregion
}
