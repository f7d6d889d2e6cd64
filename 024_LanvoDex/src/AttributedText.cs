/*
 * Holds a string together with per-character lookup tables: a char table keyed by index, one
 * attribute dictionary per character, and a mark array. A caret index is the starting point for
 * every query. Initialize rebuilds all these tables from the current text, and CopyFrom builds
 * them from another instance. ApplyAttributes writes attribute values over a range and adjusts the
 * marks next to it. GetRunStart and GetCapacity walk the marks from the caret. GetRunLimit and
 * GetIndexOf compare attribute values forward and backward from the caret. CharAt also moves the
 * caret.
 */
using System;

internal class AttributedText : ITextMeasurer
{
    /// <summary>
    /// One entry per character, holding one of the four static mark values; Initialize and CopyFrom
    /// fill it with NoMark, and only ApplyAttributes changes it.
    /// </summary>
    internal int[] Marks;

    /// <summary>
    /// Start point for every run query; set by SetCaretIndex and by CharAt, even when the index is
    /// out of range.
    /// </summary>
    internal int caretIndex;

    internal string text;

    /// <summary>
    /// Maps each int index to its char; after Initialize its Count equals the text length.
    /// </summary>
    internal System.Collections.Hashtable characters = new System.Collections.Hashtable();

    /// <summary>
    /// Name-keyed table returned directly by GetTable; Initialize replaces it, and a copy made
    /// through CopyFrom shares this same table object.
    /// </summary>
    internal System.Collections.Hashtable properties = new System.Collections.Hashtable();

    /// <summary>
    /// One IDictionary per character, keyed by AttributedText objects used as attribute keys.
    /// </summary>
    internal System.Collections.ArrayList attributes = new System.Collections.ArrayList();

    /// <summary>
    /// The static constructor sets the mark values: NoMark 0, OpenMark 1, CloseMark 2, InnerMark 3.
    /// </summary>
    internal static int CloseMark;

    internal static int InnerMark;

    internal static int OpenMark;

    internal static int NoMark;

    /// <summary>
    /// Read by GetLineCount; CopyFrom subtracts it from the column count to get how many characters
    /// to copy.
    /// </summary>
    private int lineCount;

    private int columnCount;

    /// <summary>
    /// Until SetName runs Initialize, text and Marks stay null and the tables stay empty.
    /// </summary>
    public AttributedText()
    {
    }

    public AttributedText(string name)
    {
        // With empty text, every per-character table is empty, and the name is stored only as a
        // property key with an empty value.
        this.text = "";
        this.Initialize();
        // The name is added to the property table only once, after Initialize has replaced that
        // table, so the entry is kept.
        if (!GetTable().ContainsKey(name))
        {
            this.GetTable().Add(name, "");
        }
    }

    public AttributedText(AttributedText source)
    {
        // Builds new char, mark and attribute tables from source, but keeps the source's property
        // table.
        this.CopyFrom(source);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetName(string value)
    {
        this.text = value;
        this.Initialize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void ResetLayout(string value)
    {
        this.Initialize();
    }

    public virtual void ApplyAttributes(AttributedText attribute, object[] values, int start, int end)
    {
        // Only the bounds are clamped to the text. Marks[end + 1] is read only when end is
        // below text.Length - 1. If start is above 0 and InnerMark, Marks[start - 1] is also read.
        start = System.Math.Max(start, 0);
        end = System.Math.Min(end, this.text.Length - 1);
        if (start > 0 && this.Marks[start] == AttributedText.InnerMark)
        {
            if (this.Marks[start - 1] == AttributedText.OpenMark)
            {
                this.Marks[start - 1] = AttributedText.InnerMark;
            }
            else
            {
                this.Marks[start - 1] = AttributedText.NoMark;
            }
        }
        // On the right neighbour, an InnerMark becomes NoMark and an OpenMark becomes CloseMark.
        if (end + 1 < this.Marks.Length && this.Marks[end + 1] == AttributedText.InnerMark)
        {
            this.Marks[end + 1] = AttributedText.NoMark;
        }
        else if (end + 1 < this.Marks.Length && this.Marks[end + 1] == AttributedText.OpenMark)
        {
            this.Marks[end + 1] = AttributedText.CloseMark;
        }
        int i = start;
        for (; i <= end; i++)
        {
            this.Marks[i] = AttributedText.NoMark;
            // The value index follows the absolute position, not the offset from start. For
            // example, with start 2 and two values, positions 2 and 3 both get values[1]. An empty
            // values array gives index -1, which throws IndexOutOfRangeException.
            int num = System.Math.Min(i, values.Length - 1);
            (this.attributes[i] as System.Collections.IDictionary)[attribute] = values[num];
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Collections.Hashtable GetTable()
    {
        // Returns the live table, so any change a caller makes changes this object.
        return this.properties;
    }

    /// <summary>
    /// Returns null for a missing name, and also for a name stored with a null value.
    /// </summary>
    public virtual object GetProperty(string name)
    {
        if (this.properties.ContainsKey(name))
        {
            return this.properties[name];
        }
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Collections.IDictionary GetDictionary()
    {
        // Throws ArgumentOutOfRangeException when the caret lies outside the attribute list.
        return this.attributes[this.caretIndex] as System.Collections.IDictionary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetCapacity()
    {
        int num = this.caretIndex;
        do
        {
            num++;
        }
        while (num < this.Marks.Length && this.Marks[num] == AttributedText.OpenMark);
        return num;
    }

    public virtual int GetRunLimit(AttributedText attribute)
    {
        int num = this.caretIndex;
        object obj = this.GetDictionary()[attribute];
        if (obj != null)
        {
            do
            {
                num++;
            }
            while (num < this.attributes.Count && obj.Equals((this.attributes[num] as System.Collections.IDictionary)[attribute]));
        }
        else
        {
            do
            {
                num++;
            }
            while (num < this.attributes.Count && (this.attributes[num] as System.Collections.IDictionary)[attribute] == null);
        }
        return num;
    }

    public virtual int IndexOfAttributes(System.Collections.Hashtable values)
    {
        int num = this.caretIndex;
        do
        {
            num++;
        }
        while (values.Equals(this.attributes[num]));
        return num;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetRunStart()
    {
        int num = this.caretIndex;
        while (num > 0 && this.Marks[num] == AttributedText.OpenMark)
        {
            num--;
        }
        return num;
    }

    public virtual int GetIndexOf(AttributedText attribute)
    {
        // The scan starts at the caret. Reaching the front of the list raises
        // ArgumentOutOfRangeException, which is caught so the last position reached is returned.
        int num = this.caretIndex;
        object obj = this.GetDictionary()[attribute];
        try
        {
            while (obj == null && (this.attributes[num - 1] as System.Collections.IDictionary)[attribute] == null)
            {
                num--;
            }
            while (obj != null && obj.Equals((this.attributes[num - 1] as System.Collections.IDictionary)[attribute]))
            {
                num--;
            }
        }
        catch (System.ArgumentOutOfRangeException)
        {
        }
        return num;
    }

    public virtual int LastIndexOfAttributes(System.Collections.Hashtable values)
    {
        int num = this.caretIndex;
        try
        {
            while (values.Equals(this.attributes[num - 1]))
            {
                num--;
            }
        }
        catch (System.ArgumentOutOfRangeException)
        {
        }
        return num;
    }

    public virtual char CurrentChar()
    {
        // If the caret has no entry, the null value cannot be unboxed to char, and a
        // NullReferenceException is thrown.
        return (char)this.characters[this.caretIndex];
    }

    private void Initialize()
    {
        this.properties = new System.Collections.Hashtable();
        this.attributes = new System.Collections.ArrayList();
        this.characters = new System.Collections.Hashtable();
        this.columnCount = this.text.Length;
        int num = 0;
        while (num < this.text.Length)
        {
            this.attributes.Add(new System.Collections.Hashtable());
            this.characters.Add(num, this.text[num]);
            num++;
        }
        this.Marks = new int[this.text.Length];
        int num2 = 0;
        while (num2 < this.Marks.Length)
        {
            this.Marks[num2] = AttributedText.NoMark;
            num2++;
        }
    }

    private void CopyFrom(AttributedText source)
    {
        this.properties = source.GetTable();
        // For example, with a column count of 10 and a line count of 0, ten characters are copied.
        int num = source.GetColumnCount() - source.GetLineCount();
        this.columnCount = num;
        this.attributes = new System.Collections.ArrayList(num);
        this.Marks = new int[num];
        char c = source.GetCurrentChar();
        char[] array = new char[num];
        int num2 = 0;
        while (num2 < num)
        {
            c = source.text[num2];
            array[num2] = c;
            this.characters.Add(num2, c);
            this.Marks[num2] = AttributedText.NoMark;
            // Each attribute dictionary is shallow-copied into a new Hashtable, so later writes on
            // the copy leave the source alone. Marks are reset rather than copied.
            this.attributes.Add(new System.Collections.Hashtable(source.attributes[num2] as System.Collections.IDictionary));
            c = source.NextChar();
            num2++;
        }
        this.text = new string(array);
    }

    public virtual char GetCurrentChar()
    {
        if (this.characters.Count > 0)
        {
            return (char)this.characters[0];
        }
        return '\0';
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetLineCount()
    {
        return this.lineCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetColumnCount()
    {
        return this.columnCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetLength()
    {
        // Returns the caret index, not the text length.
        return this.caretIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetCaretIndex(int index)
    {
        this.caretIndex = index;
    }

    public virtual char GetFirstChar()
    {
        return (char)this.characters[this.characters.Count - 1];
    }

    public virtual char NextChar()
    {
        if (this.caretIndex + 1 <= this.characters.Count - 1)
        {
            return (char)this.characters[this.caretIndex + 1];
        }
        return (char)this.characters[this.caretIndex];
    }

    public virtual char GetLastChar()
    {
        if (this.caretIndex - 1 >= 1)
        {
            return (char)this.characters[this.caretIndex - 1];
        }
        return (char)this.characters[0];
    }

    public virtual char CharAt(int index)
    {
        // The caret is set before the range check, so an out-of-range call still moves it, and a
        // space is returned.
        this.caretIndex = index;
        if (index >= 0 && this.characters.Count - 1 >= index)
        {
            return (char)this.characters[index];
        }
        return ' ';
    }

    static AttributedText()
    {
        AttributedText.CloseMark = 2;
        AttributedText.InnerMark = 3;
        AttributedText.OpenMark = 1;
        AttributedText.NoMark = 0;
    }
}
