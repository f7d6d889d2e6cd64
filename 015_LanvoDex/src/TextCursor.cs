/// <summary>
/// Holds a text with three per-character tables: a char map, an array of state codes and a list of
/// Hashtables (scopes) mapping keys to values. A cursor index selects the current character and
/// scope. The scanning methods walk forward or back from the cursor while states or scope values
/// stay the same, and return the boundary index. Initialize, reached through SetText or the string
/// constructor, builds all tables from Text and must run before any index-based call. ApplyScopes
/// writes values across a range and adjusts the states of its neighbours.
/// </summary>
internal class TextCursor : ITextCollection
{
    /// <summary>
    /// One entry per character, each holding one of the four State codes. Initialize sets them all
    /// to StateEmpty.
    /// </summary>
    internal int[] CharStates;

    /// <summary>
    /// CharAt also moves this as a side effect, even to an index outside the text.
    /// </summary>
    internal int CursorIndex;

    /// <summary>
    /// Maps each index from 0 to Length - 1 to the character of Text at that index.
    /// </summary>
    internal System.Collections.Hashtable CharMap = new System.Collections.Hashtable();

    internal string Text;

    internal System.Collections.Hashtable Properties = new System.Collections.Hashtable();

    /// <summary>
    /// One Hashtable per character. After Initialize its count equals the text length.
    /// </summary>
    internal System.Collections.ArrayList Scopes = new System.Collections.ArrayList();

    /// <summary>
    /// The static constructor assigns these same four values again.
    /// </summary>
    internal static int StateFree = 2;

    internal static int StateOpening = 3;

    internal static int StateSeen = 1;

    internal static int StateEmpty = 0;

    private int startOffset;

    private int endOffset;

    public TextCursor()
    {
    }

    /// <summary>
    /// Initialize replaces Properties, so A_0 must be added as a key only afterwards. Its value is
    /// an empty string.
    /// </summary>
    public TextCursor(string A_0)
    {
        this.Text  = "";
        this.Initialize();

        if (!GetProperties().ContainsKey(A_0))
        {
            GetProperties().Add(A_0, "");
        }
    }

    public TextCursor(TextCursor A_0)
    {
        this.CopyFrom(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetText(string A_0)
    {
        this.Text = A_0;
        this.Initialize();
    }

    /// <summary>
    /// Rebuilds every table from the current Text and discards all properties and scope values. A_0
    /// is not read.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void RefreshText(string A_0)
    {
        this.Initialize();
    }

    /// <summary>
    /// A_1 must hold at least one value, or the index below becomes -1. A_2 is only clamped at
    /// zero, so a positive A_2 must be below the text length. If A_2 ends up past A_3, the loop
    /// writes nothing.
    /// </summary>
    public virtual void
        ApplyScopes(TextCursor A_0, object[] A_1, int A_2, int A_3)
    {
        // The start is clamped to zero and the end to the last text index before any index is used.
        A_2 = System.Math.Max(A_2, 0);
        A_3 = System.Math.Min(A_3, Text.Length - 1);

        if (A_2 > 0 && CharStates[A_2] == StateOpening)
        {
            if (CharStates[A_2 - 1] == StateSeen)
            {
                CharStates[A_2 - 1] = StateOpening;
            }
            else
            {
                CharStates[A_2 - 1] = StateEmpty;
            }
        }

        // The character just past the range is touched only if it exists. StateOpening there
        // becomes StateEmpty, and StateSeen becomes StateFree.
        if (A_3 + 1 < CharStates.Length && CharStates[A_3 + 1] == StateOpening)
        {
            CharStates[A_3 + 1] = StateEmpty;
        }
        else if (A_3 + 1 < CharStates.Length && CharStates[A_3 + 1] == StateSeen)
        {
            CharStates[A_3 + 1] = StateFree;
        }

        // The range is inclusive at both ends. Each character in it is reset to StateEmpty and
        // maps A_0 to a value from A_1. The value index is the offset from A_2, capped at A_1's
        // last element, so with two values and i = A_2 + 5, A_1[1] is used. A value already set
        // for A_0 on that character is replaced.
        for (int i = A_2; i <= A_3; i++)
        {
            CharStates[i] = StateEmpty;
            int num = System.Math.Min(i - A_2, A_1.Length - 1);
            ((System.Collections.IDictionary) Scopes[i])[(object) A_0] = A_1[num];
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Collections.Hashtable GetProperties()
    {
        return Properties;
    }

    /// <summary>
    /// A missing key gives null.
    /// </summary>
    public virtual object GetProperty(string A_0)
    {
        if (Properties.ContainsKey(A_0))
        {
            return this.Properties[A_0];
        }

        return null;
    }

    /// <summary>
    /// The cursor must lie within 0..Scopes.Count - 1, or the ArrayList indexer throws.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Collections.IDictionary CurrentScope()
    {
        return (System.Collections.IDictionary) this.Scopes[this.CursorIndex];
    }

    /// <summary>
    /// Returns the first index after the cursor whose state is not StateSeen. For states [0,1,1,0]
    /// with the cursor at 0, it returns 3. The index is not bounded, so a StateSeen run must not
    /// reach the end.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual int CountMarked()
    {
        int i = this.CursorIndex;
        do
        {
            i++;
        }
        while (CharStates[i] == StateSeen);

        return i;
    }

    /// <summary>
    /// Returns the first index after the cursor whose value for A_0 differs from the current one;
    /// null counts as a value too. The result is capped at Scopes.Count. For values A, A, B with
    /// the cursor at 0, it returns 2.
    /// </summary>
    public virtual int IndexOfScope(TextCursor A_0)
    {
        int i = CursorIndex;
        object obj = this.CurrentScope()[A_0];
        if (obj != null)
        {
            do
            {
                i++;
            }
            while (i < Scopes.Count && obj.Equals(((System.Collections.IDictionary) Scopes[i])[A_0]));
        }
        else
        {
            do
            {
                i++;
            }
            while (i < Scopes.Count && ((System.Collections.IDictionary) Scopes[i])[A_0] == null);
        }

        return i;
    }

    /// <summary>
    /// Hashtable keeps reference Equals, so this advances while the scope is the very object A_0.
    /// There is no upper bound check.
    /// </summary>
    public virtual int IndexOfScopeTable(System.Collections.Hashtable A_0)
    {
        int i = CursorIndex;
        do
        {
            i++;
        }
        while (A_0.Equals(Scopes[i]));

        return i;
    }

    /// <summary>
    /// Walks back while the state is StateSeen. For states [3,1,1] with the cursor at 2, it returns
    /// 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual int ScopeStart()
    {
        int i = this.CursorIndex;
        while (CharStates[i] == StateSeen)
        {
            i--;
        }

        return i;
    }

    /// <summary>
    /// Walks back while the previous scope holds the same value for A_0. At index 0, reading
    /// Scopes[-1] throws, the exception is caught and 0 is returned. For values A, A, A with the
    /// cursor at 2, the result is 0.
    /// </summary>
    public virtual int LastIndexOfScope(TextCursor A_0)
    {
        int i = this.CursorIndex;
        object obj = this.CurrentScope()[A_0];
        try
        {
            if (obj != null)
            {
                while (obj.Equals(((System.Collections.IDictionary) Scopes[i - 1])[A_0]))
                {
                    i--;
                }
            }
            else
            {
                while (((System.Collections.IDictionary) Scopes[i - 1])[A_0] == null)
                {
                    i--;
                }
            }
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
            _ = ex.Message;
        }

        return i;
    }

    /// <summary>
    /// Uses the same catch to stop at index 0. It compares table references as IndexOfScopeTable
    /// does.
    /// </summary>
    public virtual int LastIndexOfTable(System.Collections.Hashtable A_0)
    {
        int i = this.CursorIndex;
        try
        {
            while (A_0.Equals(Scopes[i - 1]))
            {
                i--;
            }
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
            _ = ex.Message;
        }

        return i;
    }

    /// <summary>
    /// A cursor outside the text yields null, which cannot be unboxed to char.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual char CurrentChar()
    {
        return (char)this.CharMap[this.CursorIndex];
    }

    /// <summary>
    /// Text must be set first. Properties, Scopes and CharMap are replaced, not cleared.
    /// CursorIndex and startOffset are left as they were.
    /// </summary>
    private void Initialize()
    {
        Properties = new System.Collections.Hashtable();
        Scopes = new System.Collections.ArrayList();
        CharMap = new System.Collections.Hashtable();
        endOffset = Text.Length;
        for (int i = 0; i < Text.Length; i++)
        {
            Scopes.Add(new System.Collections.Hashtable());
            CharMap.Add(i, Text[i]);
        }

        CharStates = new int[Text.Length];
        for (int num = 0; num < CharStates.Length; num++)
        {
            CharStates[num] = StateEmpty;
        }
    }

    /// <summary>
    /// Properties is shared by reference with A_0. The first character is A_0's index 0. Each later
    /// character comes from CharAt(Position() + 1), which moves A_0's cursor forward one place.
    /// Each scope is a shallow copy of A_0's scope at its cursor at that moment. With three
    /// characters and A_0's cursor at 0, the copy reads indices 0, 1, 2, and A_0's cursor ends at
    /// 3. Indices past A_0's text give spaces.
    /// </summary>
    private void CopyFrom(TextCursor A_0)
    {
        Properties = A_0.GetProperties();
        int num = A_0.EndOffset() - A_0.StartOffset();
        endOffset = num;
        Scopes = new System.Collections.ArrayList(num);
        CharStates = new int[num];
        char c = A_0.FirstChar();
        char[] array = new char[num];
        for (int j = 0; j < num; j++)
        {
            array[j] = c;
            CharMap.Add(j, c);
            CharStates[j] = StateEmpty;
            Scopes.Add(new System.Collections.Hashtable(A_0.CurrentScope()));
            c = A_0.CharAt(A_0.Position() + 1);
        }

        Text = new string(array);
    }

    /// <summary>
    /// An empty text gives '\0'.
    /// </summary>
    public virtual char FirstChar()
    {
        if (CharMap.Count > 0)
        {
            return (char)CharMap[0];
        }

        return '\0';
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int StartOffset()
    {
        return startOffset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int EndOffset()
    {
        return endOffset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int Position()
    {
        return CursorIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetPosition(int A_0)
    {
        CursorIndex = A_0;
    }

    /// <summary>
    /// Has no empty check, unlike FirstChar.
    /// </summary>
    public virtual char LastChar()
    {
        return (char)CharMap[ (CharMap.Count - 1)];
    }

    /// <summary>
    /// At the last index, returns the current character. The cursor does not move.
    /// </summary>
    public virtual char NextChar()
    {
        if (CursorIndex + 1 <= CharMap.Count - 1)
        {
            return (char)CharMap[ (CursorIndex + 1)];
        }

        return (char)CharMap[CursorIndex];
    }

    /// <summary>
    /// Cursors at 1 or below all return index 0, so at 0 this returns the current character.
    /// </summary>
    public virtual char PreviousChar()
    {
        if (CursorIndex - 1 < 1)
        {
            return (char)CharMap[0];
        }

        return (char)CharMap[ (CursorIndex - 1)];
    }

    /// <summary>
    /// CharAt(-1) sets CursorIndex to -1 and returns a space. Any index past the end also returns a
    /// space.
    /// </summary>
    public virtual char CharAt(int A_0)
    {
        CursorIndex = A_0;
        if (CharMap.Count - 1 < A_0)
        {
            return ' ';
        }

        if (A_0 < 0)
        {
            return ' ';
        }

        return (char)CharMap[A_0];
    }

    static TextCursor()
    {
        StateFree = 2;
        StateOpening = 3;
        StateSeen = 1;
        StateEmpty = 0;
    }
}
