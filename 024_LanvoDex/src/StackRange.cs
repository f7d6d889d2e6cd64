/*
 * Represents a movable window over a shared ArrayList, tracked as a start index (currentPosition)
 * and a length (extent) whose exclusive end is Position. The property setters clamp against one
 * another so the window never runs past Stack.Count: moving the start keeps the end fixed, and
 * moving the end keeps the start fixed. ValueAt and the properties built on it index relative to
 * the start.
 */
using System;
using System.Collections;

internal class StackRange
{
    private ArrayList stack;

    private int extent;

    private int currentPosition;

    public StackRange(ArrayList stack)
    {
        if (stack == null)
        {
            throw new ArgumentNullException("stack");
        }
        this.stack = stack;
        // Must come before the Extent assignment: with extent still 0 this sets the start to 0 and
        // leaves extent at 0, and Extent is then clamped against the full list.
        CurrentPosition = 0;

        // Default extent is all of the current stack
        Extent = stack.Count;
    }

    public object Value
    {
        get
        {
            return ValueAt(0);
        }
    }

    public bool IsInterior
    {
        get
        {
            return Extent > 0;
        }
    }

    public object Last
    {
        get
        {
            return ValueAt(Extent - 1);
        }
    }

    public int CurrentPosition
    {
        get
        {
            return currentPosition;
        }
        set
        {
            // The old end is captured first, so the window changes from the front while its end
            // stays put; a start past the end is clamped to it, giving an empty window. Example:
            // from start 0, extent 5, setting 2 gives start 2, extent 3, and setting 7 gives start
            // 5, extent 0.
            int position = Position;

            currentPosition = (value > Position) ? Position : value;
            Extent = position - currentPosition;
        }
    }

    public int Position
    {
        get
        {
            return currentPosition + Extent;
        }
        set
        {
            // An end before the start collapses the window to empty at the start.
            int newExtent = (value < CurrentPosition) ? 0 : value - currentPosition;

            Extent = newExtent;
        }
    }

    public int Extent
    {
        get
        {
            return extent;
        }
        set
        {
            // Caps the window at the list end: with start 2 on a 5-item list, a value of 10
            // becomes 3.
            extent = (currentPosition + value > Stack.Count) ? Stack.Count - currentPosition : value;
        }
    }

    public ArrayList Stack
    {
        get
        {
            return stack;
        }
        set
        {
            stack = value;
        }
    }

    public object ValueAt(int index)
    {

        if (index < 0)
        {
            throw new ArgumentOutOfRangeException
                    ("index");
        }

        // Value and Last go through here, so both throw on an empty window.
        if (index >= Extent)
        {
            throw new ArgumentOutOfRangeException
                    ("index");
        }

        return stack[CurrentPosition + index];
    }

    public void Increment(int count)
    {
        // Moves the start forward and shrinks the window from the front; Decrement instead pulls
        // the end back.
        CurrentPosition += count;
    }

    public void Decrement(int count)
    {
        Position -= count;
    }

    public StackRange Clone()
    {
        // MemberwiseClone copies the fields, so the clone moves independently but shares the same
        // ArrayList.
        return (StackRange)MemberwiseClone();
    }
}
