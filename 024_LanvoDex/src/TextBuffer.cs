using System;
using System.Collections;

/// <summary>
/// Holds a text together with per-character marks and per-character attribute scopes.
/// </summary>
internal class TextBuffer : ITextCursor
{
	#region Public constructors

	/// <summary>
	/// Initializes an instance of the <see cref="TextBuffer"/> class.
	/// </summary>
	public TextBuffer()
	{
	}
	
	/// <summary>
	/// Initializes an instance of the class with a variable name.
	/// </summary>
	/// <param name="name">The name registered in the variable table.</param>
	public TextBuffer(string name)
	{
		// Text must be set first, because Initialize sizes Scopes and Marks from Text.Length.
		Text = "";
		Initialize();
		if (!VariableTable.ContainsKey(name))
		{
			VariableTable.Add(name, "");
		}
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="TextBuffer"/> class from another buffer.
	/// </summary>
	/// <param name="other">The buffer to copy from.</param>
	public TextBuffer(TextBuffer other)
	{
		CopyFrom(other);
	}
	#endregion

	#region Public properties

	/// <summary>
	/// Replaces the text and resets marks and scopes.
	/// </summary>
	public virtual string SetText
	{
		set
		{
			// Text comes before Initialize, which sizes from it. Initialize also replaces the
			// variable table, so every variable is dropped.
			Text = value;
			Initialize();
		}
	}
	
	string ITextCursor.SetText
	{
		set
		{
			this.SetText = value;
		}
	}

	/// <summary>
	/// Resets marks and scopes for the current text.
	/// </summary>
	public virtual string Reload
	{
		set
		{
			// The assigned value is ignored. Only the reset runs, and it also empties the variable
			// table.
			Initialize();
		}
	}
	
	/// <summary>
	/// Gets the table of variables.
	/// </summary>
	public virtual Hashtable VariableTable
	{
		get
		{
			return Variables;
		}
	}

	Hashtable ITextCursor.VariableTable
	{
		get
		{
			return this.VariableTable;
		}
	}
	
	/// <summary>
	/// Gets the attribute scope at the current position.
	/// </summary>
	public virtual IDictionary CurrentScope
	{
		get
		{
			return (IDictionary)Scopes[Position];
		}
	}

	IDictionary ITextCursor.CurrentScope
	{
		get
		{
			return this.CurrentScope;
		}
	}

	/// <summary>
	/// Gets the first position after the current one that is not a break mark.
	/// </summary>
	public virtual int SkipBreaksForward
	{
		get
		{
			int index = Position + 1;
			// This stops at a non-break mark or at Marks.Length.
			while (index < Marks.Length && Marks[index] == MarkBreak)
			{
				index++;
			}
			return index;
		}
	}
	
	int ITextCursor.SkipBreaksForward
	{
		get
		{
			return this.SkipBreaksForward;
		}
	}

	/// <summary>
	/// Gets the nearest position at or before the current one that is not a break mark.
	/// </summary>
	public virtual int SkipBreaksBackward
	{
		get
		{
			int index = Position;
			// When the current mark is not a break, this returns Position itself.
			while (index > 0 && Marks[index] == MarkBreak)
			{
				index--;
			}
			return index;
		}
	}
	
	int ITextCursor.SkipBreaksBackward
	{
		get
		{
			return this.SkipBreaksBackward;
		}
	}

	/// <summary>
	/// Gets the start index.
	/// </summary>
	public virtual int StartIndex
	{
		get
		{
			return start;
		}
	}
	
	int ITextCursor.StartIndex
	{
		get
		{
			return this.StartIndex;
		}
	}
	
	/// <summary>
	/// Gets the end index.
	/// </summary>
	public virtual int EndIndex
	{
		get
		{
			return finish;
		}
	}
	
	int ITextCursor.EndIndex
	{
		get
		{
			return this.EndIndex;
		}
	}
	
	/// <summary>
	/// Gets or sets the current position.
	/// </summary>
	public virtual int Position2
	{
		get
		{
			return Position;
		}
		set
		{
			Position = value;
		}
	}
	
	int ITextCursor.Position2
	{
		get
		{
			return this.Position2;
		}
	}
	#endregion

	#region Public methods

	/// <summary>
	/// Adds an attribute to every character of a range and adjusts the marks around it.
	/// </summary>
	/// <param name="key">The attribute key.</param>
	/// <param name="values">The values per position; the last one is used for the remaining positions.</param>
	/// <param name="from">The first position of the range.</param>
	/// <param name="to">The last position of the range.</param>
	public virtual void Annotate(TextBuffer key, object[] values, int from, int to)
	{
		from = Math.Max(from, 0);
		to = Math.Min(to, Text.Length - 1);
		// A close mark at the range start moves to the position before it if that one is a break.
		// Otherwise the previous mark is cleared.
		if (from > 0 && Marks[from] == MarkClose)
		{
			if (Marks[from - 1] == MarkBreak)
			{
				Marks[from - 1] = MarkClose;
			}
			else
			{
				Marks[from - 1] = MarkNone;
			}
		}
		// A mark just after the range is relaxed: close becomes none, break becomes open.
		if (to + 1 < Marks.Length && Marks[to + 1] == MarkClose)
		{
			Marks[to + 1] = MarkNone;
		}
		else if (to + 1 < Marks.Length && Marks[to + 1] == MarkBreak)
		{
			Marks[to + 1] = MarkOpen;
		}
		for (int index = from; index <= to; index++)
		{
			Marks[index] = MarkNone;
			// The index is absolute, not counted from the start of the range. With three values,
			// positions 0, 1, 2 and 3 get values 0, 1, 2 and 2. A range starting at 5 gets value 2
			// everywhere.
			int valueIndex = Math.Min(index, values.Length - 1);
			((IDictionary)Scopes[index])[key] = values[valueIndex];
		}
	}

	/// <summary>
	/// Returns the value of a variable, or null when it is not set.
	/// </summary>
	public virtual object GetVariable(string name)
	{
		// A missing name and a stored null both return null.
		if (Variables.ContainsKey(name))
		{
			return Variables[name];
		}
		return null;
	}

	/// <summary>
	/// Returns the first position after the current one whose attribute differs from the current one.
	/// </summary>
	public virtual int CountCommonScopes(TextBuffer key)
	{
		int index = Position;
		// The Hashtable indexer returns null for an absent key, so absent and null-valued
		// attributes are treated the same.
		object value = CurrentScope[key];
		if (value != null)
		{
			// The do-while always advances once, so the result is at least Position + 1.
			do
			{
				index++;
			}
			while (index < Scopes.Count && value.Equals(((IDictionary)Scopes[index])[key]));
		}
		else
		{
			do
			{
				index++;
			}
			while (index < Scopes.Count && ((IDictionary)Scopes[index])[key] == null);
		}
		return index;
	}
	
	int ITextCursor.CountCommonScopes(TextBuffer key)
	{
		return this.CountCommonScopes(key);
	}
	
	/// <summary>
	/// Returns the first position after the current one whose scope differs from the given one.
	/// </summary>
	public virtual int IndexOfScope(Hashtable scope)
	{
		int index = Position;
		// Hashtable does not override Equals, so this compares references. It stops at the first
		// scope that is a different object, even one with equal contents.
		do
		{
			index++;
		}
		while (scope.Equals(Scopes[index]));
		return index;
	}

	/// <summary>
	/// Walks back from the current position while the attribute stays the same.
	/// </summary>
	public virtual int CountScopesBetween(TextBuffer key)
	{
		// The walk starts at Position. Example: Position 5, with scopes 2 to 4 sharing its value
		// and scope 1 not, returns 2.
		int index = Position;
		object value = CurrentScope[key];
		try
		{
			if (value != null)
			{
				while (value.Equals(((IDictionary)Scopes[index - 1])[key]))
				{
					index--;
				}
			}
			else
			{
				while (((IDictionary)Scopes[index - 1])[key] == null)
				{
					index--;
				}
			}
		}
		catch (ArgumentOutOfRangeException)
		{
		}
		return index;
	}
	
	int ITextCursor.CountScopesBetween(TextBuffer key)
	{
		return this.CountScopesBetween(key);
	}
	
	/// <summary>
	/// Walks back from the current position while the scope equals the given one.
	/// </summary>
	public virtual int CountScopesMatching(Hashtable scope)
	{
		int index = Position;
		try
		{
			// This is reference equality, the same as in IndexOfScope.
			while (scope.Equals(Scopes[index - 1]))
			{
				index--;
			}
		}
		catch (ArgumentOutOfRangeException)
		{
		}
		return index;
	}

	/// <summary>
	/// Retrieves the current character.
	/// </summary>
	public virtual char CurrentChar()
	{
		// Chars is keyed by position. A missing key yields null, and unboxing that to char throws.
		return (char)Chars[Position];
	}
	
	char ITextCursor.CurrentChar()
	{
		return this.CurrentChar();
	}

	/// <summary>
	/// Returns the first character.
	/// </summary>
	public virtual char FirstVariableChar()
	{
		if (Chars.Count > 0)
		{
			return (char)Chars[0];
		}
		return '\0';
	}
	
	char ITextCursor.FirstVariableChar()
	{
		return this.FirstVariableChar();
	}

	/// <summary>
	/// Retrieves the last character.
	/// </summary>
	public virtual char LastChar()
	{
		return (char)Chars[Chars.Count - 1];
	}
	
	char ITextCursor.LastChar()
	{
		return this.LastChar();
	}

	/// <summary>
	/// Retrieves the character after the current one, or the current one at the end.
	/// </summary>
	public virtual char NextChar()
	{
		// At the last position, the current character is returned again.
		if (Position + 1 <= Chars.Count - 1)
		{
			return (char)Chars[Position + 1];
		}
		return (char)Chars[Position];
	}
	
	char ITextCursor.NextChar()
	{
		return this.NextChar();
	}
	
	/// <summary>
	/// Retrieves the character before the current one, or the first one near the start.
	/// </summary>
	public virtual char PreviousChar()
	{
		// At Position 0 or 1, this yields Chars[0].
		if (Position - 1 >= 1)
		{
			return (char)Chars[Position - 1];
		}
		return (char)Chars[0];
	}

	char ITextCursor.PreviousChar()
	{
		return this.PreviousChar();
	}

	/// <summary>
	/// Moves to a position and returns its character, or a blank when it is out of range.
	/// </summary>
	public virtual char CharAt(int index)
	{
		// Position is updated even when the blank is returned for an out-of-range index.
		Position = index;
		if (Chars.Count - 1 < index)
		{
			return ' ';
		}
		if (index < 0)
		{
			return ' ';
		}
		return (char)Chars[index];
	}
	
	char ITextCursor.CharAt(int index)
	{
		return this.CharAt(index);
	}
	#endregion
	
	#region Private methods
	
	/// <summary>
	/// Resets variables, characters, scopes and marks for the current text.
	/// </summary>
	private void Initialize()
	{
		Variables = new Hashtable();
		Scopes = new ArrayList();
		Chars = new Hashtable();
		finish = Text.Length;
		
		for (int count = 0; count < Text.Length; count++)
		{
			Scopes.Add(new Hashtable());
			Chars.Add(count, Text[count]);
		}
		
		Marks = new int[Text.Length];
		// Every mark is set to MarkNone explicitly, so the reset follows that constant.
		for (int index = 0; index < Marks.Length; index++)
		{
			Marks[index] = MarkNone;
		}
	}
	
	/// <summary>
	/// Copies the state of another buffer.
	/// </summary>
	/// <param name="other">The buffer to copy from.</param>
	private void CopyFrom(TextBuffer other)
	{
		int length;
		char ch;
		char[] characters;
		int j;
		
		// With the base getter, both buffers share one table object.
		Variables = other.VariableTable;
		
		length = other.EndIndex - other.StartIndex;
		finish = length;
		Scopes = new ArrayList(length);
		Marks = new int[length];
		
		ch = other.FirstVariableChar();
		characters = new char[length];
		j = 0;
		
		while (j < length)
		{
			characters[j] = ch;
			Chars.Add(j, ch);
			Marks[j] = MarkNone;
			// Each scope is a new Hashtable, so Add calls on this buffer leave the other buffer's
			// dictionaries unchanged.
			Scopes.Add(new Hashtable(other.CurrentScope));
			ch = other.CharAt(other.Position2 + 1);
			j++;
		}
		Text = new string(characters);
	}
	#endregion

	#region Fields(字段)

	/// <summary>
	/// Characters keyed by position.
	/// </summary>
	internal Hashtable Chars = new Hashtable();

	/// <summary>
	/// Mark of each character.
	/// </summary>
	internal int[] Marks;
	
	/// <summary>
	/// The current position.
	/// </summary>
	internal int Position;
	
	/// <summary>
	/// The text.
	/// </summary>
	internal string Text;
	
	/// <summary>
	/// Variable table.
	/// </summary>
	internal Hashtable Variables = new Hashtable();
	
	/// <summary>
	/// Attribute scope of each character.
	/// </summary>
	internal ArrayList Scopes = new ArrayList();

	/// <summary>
	/// Mark that opens a section.
	/// </summary>
	internal static int MarkOpen;
	
	/// <summary>
	/// Mark that closes a section.
	/// </summary>
	internal static int MarkClose;
	
	/// <summary>
	/// Mark for a break.
	/// </summary>
	internal static int MarkBreak;
	
	/// <summary>
	/// No mark.
	/// </summary>
	internal static int MarkNone;
	
	/// <summary>
	/// The start index.
	/// </summary>
	private int start;
	
	/// <summary>
	/// The end index.
	/// </summary>
	private int finish;
	#endregion
	
	#region Static constructors(静态构造函数)
	
	/// <summary>
	/// Performs static initialization of the <see cref="TextBuffer"/>.
	/// </summary>
	static TextBuffer()
	{   
		MarkOpen=2;
		MarkClose=3;
		MarkBreak=1;
		// MarkNone is 0, the default value of a new int array element.
		MarkNone=0;
	}
	#endregion
}
