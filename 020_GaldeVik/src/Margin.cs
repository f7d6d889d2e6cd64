/*
 * Holds four non-negative integer margins (top, right, bottom, left) and notifies subscribed
 * handlers whenever one edge is changed through its property. The property setters validate, store
 * and then raise the notification; the constructors and the bulk setters write the fields directly
 * and raise nothing. Handlers are kept in one delegate field that is swapped atomically, so they
 * can be added and removed from several threads without locks. Equality and hashing both use
 * exactly the four stored values.
 */
using System;
using System.Threading;

internal class Margin
{
    private int leftMargin;

    private int topMargin;

    private int rightMargin;

    private int bottomMargin;

    /// <summary>
    /// Combined invocation list of change handlers; null when nobody is subscribed, and only
    /// replaced whole by the compare-and-swap loops below.
    /// </summary>
    private Margin.ValueChangedHandler valueChanged;

    /// <summary>
    /// Starts with all four edges at zero.
    /// </summary>
    internal Margin() : this(0, 0, 0, 0)
    {
    }

    internal Margin(int top, int right, int bottom, int left)
    {
        this.SetMargins(top, right, bottom, left);
    }

    public void SetAll(int value)
    {
        this.SetMargins(value, value, value, value);
    }

    public void Set(int top, int right, int bottom, int left)
    {
        this.SetMargins(top, right, bottom, left);
    }

    /// <summary>
    /// Shared by the constructors, SetAll and Set; assigns the fields without the negative check or
    /// the change notification the properties apply.
    /// </summary>
    private void SetMargins(int top, int right, int bottom, int left)
    {
        this.topMargin = top;
        this.rightMargin = right;
        this.bottomMargin = bottom;
        this.leftMargin = left;
    }

    public override bool Equals(object obj)
    {
        object result;
        // Reference shortcut; otherwise null or any non-Margin object yields false, and all four
        // edges must match for true.
        if (this == obj)
        {
            result = true;
        }
        else
        {
            if (obj is Margin)
            {
                Margin margin = (Margin)obj;
                if (margin.topMargin == this.topMargin)
                {
                    if (margin.rightMargin == this.rightMargin)
                    {
                        if (margin.bottomMargin == this.bottomMargin)
                        {
                            if (margin.leftMargin == this.leftMargin)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            result = false;
        }
        return (bool)result;
    }

    public override int GetHashCode()
    {
        uint top = (uint)this.topMargin;
        uint right = (uint)this.rightMargin;
        uint bottom = (uint)this.bottomMargin;
        uint left = (uint)this.leftMargin;
        // Rotates right, bottom and left by 13, 26 and 7 bits before XOR-ing them with top, so
        // that equal values on different edges don't cancel out. Example: top=1, right=1, others 0
        // gives 1 ^ 8192 = 8193. Casting to uint keeps the bit pattern of negative values written
        // by SetMargins.
        return (int)(top ^ (right << 13 | right >> 19) ^ (bottom << 26 | bottom >> 6) ^ (left << 7 | left >> 25));
    }

    public override string ToString()
    {
        string[] array = new string[9];
        array[0] = "{ ";
        array[1] = this.Top.ToString();
        array[2] = " LM = ";
        array[3] = this.Right.ToString();
        array[4] = " RM = ";
        array[5] = this.Bottom.ToString();
        array[6] = " TM = ";
        array[7] = this.Left.ToString();
        array[8] = " }";
        return string.Concat(array);
    }

    public int Left
    {
        get
        {
            return this.leftMargin;
        }
        set
        {
            // Zero is accepted; a negative value throws before the field changes, so no
            // notification is sent.
            if (value < 0)
            {
                throw new Exception("value");
            }
            this.leftMargin = value;
            // Raised after the store, so handlers reading Left already see the new value; the int
            // widens to the float carried by the event args.
            this.OnValueChanged(Margin.ValueChangedEventArgs.Edge2.Left, value);
        }
    }

    public int Top
    {
        get
        {
            return this.topMargin;
        }
        set
        {
            if (value < 0)
            {
                throw new Exception("value");
            }
            this.topMargin = value;
            this.OnValueChanged(Margin.ValueChangedEventArgs.Edge2.Top, value);
        }
    }

    public int Right
    {
        get
        {
            return this.rightMargin;
        }
        set
        {
            if (value < 0)
            {
                throw new Exception("value");
            }
            this.rightMargin = value;
            this.OnValueChanged(Margin.ValueChangedEventArgs.Edge2.Right, value);
        }
    }

    public int Bottom
    {
        get
        {
            return this.bottomMargin;
        }
        set
        {
            if (value < 0)
            {
                throw new Exception("value");
            }
            this.bottomMargin = value;
            this.OnValueChanged(Margin.ValueChangedEventArgs.Edge2.Bottom, value);
        }
    }

    internal void AddValueChanged(Margin.ValueChangedHandler handler)
    {
        Margin.ValueChangedHandler current = this.valueChanged;
        for (;;)
        {
            Margin.ValueChangedHandler x = current;
            Margin.ValueChangedHandler value = (Margin.ValueChangedHandler)Delegate.Combine(x, handler);
            // Stores the combined list only if the field still holds the snapshot x; otherwise the
            // returned current value becomes the new snapshot and the loop retries, so a
            // concurrent add or remove is never lost.
            current = Interlocked.CompareExchange<Margin.ValueChangedHandler>(ref this.valueChanged, value, x);
            if (current == x)
            {
                break;
            }
        }
    }

    internal void RemoveValueChanged(Margin.ValueChangedHandler handler)
    {
        Margin.ValueChangedHandler current = this.valueChanged;
        for (;;)
        {
            Margin.ValueChangedHandler x = current;
            // Removing a handler that isn't in the list leaves the list as it was, and the loop
            // still finishes on its first successful swap.
            Margin.ValueChangedHandler value = (Margin.ValueChangedHandler)Delegate.Remove(x, handler);
            current = Interlocked.CompareExchange<Margin.ValueChangedHandler>(ref this.valueChanged, value, x);
            if (current == x)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Invokes handlers synchronously on the caller's thread, with this Margin as sender; an
    /// exception from a handler propagates into the property setter after the field is already
    /// updated.
    /// </summary>
    private void OnValueChanged(Margin.ValueChangedEventArgs.Edge2 edge, float value)
    {
        Margin.ValueChangedEventArgs e = new Margin.ValueChangedEventArgs(edge, value);
        if (this.valueChanged != null)
        {
            this.valueChanged(this, e);
        }
    }

    /// <summary>
    /// Immutable record of which edge changed and its new value.
    /// </summary>
    internal class ValueChangedEventArgs : EventArgs
    {
        private Margin.ValueChangedEventArgs.Edge2 edge;

        private float value;

        internal ValueChangedEventArgs(Margin.ValueChangedEventArgs.Edge2 edge, float value)
        {
            this.edge = edge;
            this.value = value;
        }

        internal Margin.ValueChangedEventArgs.Edge2 Edge
        {
            get
            {
                return this.edge;
            }
        }

        internal float Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Numbered in the same top, right, bottom, left order as the constructor parameters.
        /// </summary>
        internal enum Edge2
        {
            Top = 0,
            Right = 1,
            Bottom = 2,
            Left = 3
        }
    }

    internal delegate void ValueChangedHandler(object sender, Margin.ValueChangedEventArgs e);
}
