/// <summary>
/// Stores display settings for a renderer: a scale, a level, a priority, an order and a set of flag
/// bits. Integer setters keep only the low byte of their input. Priority and order treat 255 as
/// unset and report it as -1.
/// </summary>
internal class RenderSettings
{
    private double scale = 1.0;
    private byte level;
    private byte priority = byte.MaxValue;
    private byte order = byte.MaxValue;
    /// <summary>
    /// Starts at 3, so GetFlagOne and GetFlagTwo return true and GetFlagFour returns false.
    /// </summary>
    private byte flags = 3;

    internal double GetScale()
    {
        return this.scale;
    }

    internal void SetScale(double A_0)
    {
        this.scale = A_0;
    }

    internal int GetLevel()
    {
        return this.level;
    }

    internal void SetLevel(int A_0)
    {
        this.level = (byte)A_0;
    }

    internal int GetPriority()
    {
        // SetPriority(-1) stores 255 in the default unchecked context, which comes back as -1.
        // SetPriority(300) stores 44.
        if (this.priority != byte.MaxValue)
        {
            return this.priority;
        }
        return -1;
    }

    internal void SetPriority(int A_0)
    {
        this.priority = (byte)A_0;
    }

    internal bool GetFlagFour()
    {
        return this.GetFlag(4);
    }

    internal void SetFlagFour(bool A_0)
    {
        this.SetFlag(4, A_0);
    }

    internal int GetOrder()
    {
        if (this.order != byte.MaxValue)
        {
            return this.order;
        }
        return -1;
    }

    internal void SetOrder(int A_0)
    {
        this.order = (byte)A_0;
    }

    internal bool GetFlagOne()
    {
        return this.GetFlag(1);
    }

    internal void SetFlagOne(bool A_0)
    {
        this.SetFlag(1, A_0);
    }

    internal bool GetFlagTwo()
    {
        return this.GetFlag(2);
    }

    internal void SetFlagTwo(bool A_0)
    {
        this.SetFlag(2, A_0);
    }

    private bool GetFlag(int A_0)
    {
        return (this.flags & A_0) != 0;
    }

    private void SetFlag(int A_0, bool A_1)
    {
        if (A_1)
        {
            this.flags |= (byte)A_0;
            return;
        }
        // Clears only the bits in A_0. With A_0 = 2 and flags = 3, the mask is 0xFD and flags
        // becomes 1.
        this.flags &= (byte)(~A_0);
    }
}
