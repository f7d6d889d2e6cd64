/*
 * Mutable layout state made of floats for position, target, speed, size, start and spacing, plus
 * flags. Each is exposed as a getter/setter method pair. Derived checks combine these fields, and
 * two integer gaps are computed on first use and then cached. The horizontal gap is |position −
 * target| and the vertical gap is |position − start|, each truncated to an int. A cached gap keeps
 * its value even if the setters later change those fields. CompareTo sorts items by ascending
 * horizontal gap, while LayoutItemComparer sorts them by descending gap.
 */
using System;

internal class LayoutItem : IComparable
{
    private float position;

    private float target;

    private float speed;

    private float width;

    private float height;

    private float start;

    private float spacing;

    private bool enabled;

    private bool locked;

    private bool dirty;

    private bool active;

    private bool stopped;

    private bool visible;

    private bool reversed;

    private bool looping;

    private bool paused;

    /// <summary>
    /// Stays −1 until Order is set.
    /// </summary>
    private int order = -1;

    /// <summary>
    /// int.MinValue marks a gap that has not yet been computed, in this field and in verticalGap.
    /// </summary>
    private int horizontalGap = -2147483648;

    private int verticalGap = -2147483648;

    public float Width()
    {
        return width;
    }

    public void Width(float value)
    {
        width = value;
    }

    public float Height()
    {
        return height;
    }

    public void Height(float value)
    {
        height = value;
    }

    public float Start()
    {
        return start;
    }

    public void Start(float value)
    {
        start = value;
    }

    public float Spacing()
    {
        return spacing;
    }

    public void Spacing(float value)
    {
        spacing = value;
    }

    public float Position()
    {
        return position;
    }

    public void Position(float value)
    {
        position = value;
    }

    public float Target()
    {
        return target;
    }

    public void Target(float value)
    {
        target = value;
    }

    public float Speed()
    {
        return speed;
    }

    public void Speed(float value)
    {
        speed = value;
    }

    public bool Enabled()
    {
        return enabled;
    }

    public void Enabled(bool value)
    {
        enabled = value;
    }

    /// <summary>
    /// True only when NumericHelper.ᜀ of position against 0.0 with 0.005 is not positive, the item
    /// is not enabled and it is not dirty.
    /// </summary>
    public bool IsSettled()
    {
        if (NumericHelper.ᜀ(Position(), 0.0, 0.005) > 0)
        {
            return false;
        }

        if (Enabled())
        {
            return false;
        }

        return !Dirty();
    }

    public int Order()
    {
        return order;
    }

    public void Order(int value)
    {
        order = value;
    }

    public bool Looping()
    {
        return looping;
    }

    public void Looping(bool value)
    {
        looping = value;
    }

    public bool Paused()
    {
        return paused;
    }

    public void Paused(bool value)
    {
        paused = value;
    }

    /// <summary>
    /// True when the item is not stopped, position is ≤ 0 and target is positive. It is also true
    /// when position is positive and target exceeds it by more than 1: position 2 with target 3.5
    /// gives true, but target 3 gives false. In every other case it returns the stopped flag.
    /// </summary>
    public bool NeedsAdvance()
    {
        if (!stopped && Position() <= 0f && Target() > 0f)
        {
            return true;
        }

        if (Position() > 0f && Target() - Position() > 1f)
        {
            return true;
        }

        return stopped;
    }

    public void Stopped(bool value)
    {
        stopped = value;
    }

    public bool Visible()
    {
        return visible;
    }

    public void Visible(bool value)
    {
        visible = value;
    }

    public bool Reversed()
    {
        return reversed;
    }

    public void Reversed(bool value)
    {
        reversed = value;
    }

    /// <summary>
    /// Uses exact float comparisons, so it is true only when position, target and start are all
    /// exactly 0.
    /// </summary>
    public bool IsAtRest()
    {
        if (position != 0f)
        {
            return false;
        }

        if (target != 0f)
        {
            return false;
        }

        return Start() == 0f;
    }

    public bool Locked()
    {
        return locked;
    }

    public void Locked(bool value)
    {
        locked = value;
    }

    public bool Dirty()
    {
        return dirty;
    }

    public void Dirty(bool value)
    {
        dirty = value;
    }

    public bool Active()
    {
        return active;
    }

    public void Active(bool value)
    {
        active = value;
    }

    internal int GetHorizontalGap()
    {
        if (horizontalGap != int.MinValue)
        {
            return horizontalGap;
        }

        // The cast truncates toward zero: position 3.2 and target 7.9 give 4.7, which becomes 4.
        horizontalGap = (int)Math.Abs(Position() - Target());
        return horizontalGap;
    }

    internal int GetVerticalGap()
    {
        if (verticalGap != int.MinValue)
        {
            return verticalGap;
        }

        verticalGap = (int)Math.Abs(Position() - Start());
        return verticalGap;
    }

    public int CompareTo(object obj)
    {
        // An object that isn't a LayoutItem throws InvalidCastException, and null fails at
        // other.GetHorizontalGap().
        LayoutItem other = (LayoutItem)obj;
        return GetHorizontalGap().CompareTo(other.GetHorizontalGap());
    }
}
