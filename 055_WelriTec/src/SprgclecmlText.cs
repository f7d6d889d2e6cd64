/*
 * Casts list elements to TypedItem when read, and holds token flags, position, character and text,
 * which Reset clears and Create starts at position zero.
 */
using System.Collections;

internal class TypedItemList : System.Collections.ArrayList
{
    public TypedItem this[int index]
    {
        get
        {
            // Throws InvalidCastException if an element that is not a TypedItem was added through
            // the untyped ArrayList members.
            return (TypedItem)base[index];
        }
    }
}

class TokenState {
    internal const int NoPosition = (-1);

    internal bool Started;
    internal bool IsQuoted;
    internal bool IsEscaped;
    internal bool IsComplete;
    internal int Position;
    internal char CurrentChar;
    internal string Text;

    internal TokenState() {
        Reset();
    }
    internal void Reset() {
        Started = false;
        IsQuoted = false;
        IsEscaped = false;
        IsComplete = false;
        Position = NoPosition;
        CurrentChar = '\0';
        Text = null;
    }

    internal static TokenState Create() {
        TokenState state;
        state = new TokenState();
        // Differs from a new instance only by being started at position zero.
        state.Started = true;
        state.Position = 0;
        return state;
    }
}
