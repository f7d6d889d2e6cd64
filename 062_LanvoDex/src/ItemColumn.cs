/// <summary>
/// Stacks items down a vertical column. Each Add places an item at Top plus the running offset plus
/// a per-item metric, sets its left edge to Left, and flags it when it runs past Height. It then
/// advances the offset. The ul members are explicit wrappers that forward to the public properties
/// and methods. Bounds converts between the four doubles and a single RectangleF.
/// </summary>
internal class ItemColumn : ul
{

    private double currentOffset;

    public double CurrentOffset
    {
        get
        {
            return currentOffset;
        }
    }

    double ul.ᜄ()
    {

        return this.CurrentOffset;
    }

    public void Advance(double amount)
    {

        currentOffset += amount;
    }

    void ul.ᜅ(double value)
    {

        this.Advance(value);
    }

    private double height;

    public double Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    void ul.ᜀ(double value)
    {

        this.Height = value;
    }



    private double top;

    public double Top
    {
        get
        {
            return top;
        }
        set
        {
            top = value;
        }
    }

    double ul.ᜃ()
    {

        return this.Top;
    }

    void ul.ᜃ(double value)
    {

        this.Top = value;
    }


    /// <summary>
    /// When set, Add places every item at vertical position 0 and ignores Top and the running
    /// offset.
    /// </summary>
    internal bool placeAtOrigin;



    private double width;

    public double Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    double ul.ᜁ()
    {

        return this.Width;
    }

    void ul.ᜁ(double value)
    {

        this.Width = value;
    }



    public double Left
    {
        get
        {
            return left;
        }
        set
        {
            left = value;
        }
    }


    double ul.ᜂ()
    {

        return this.Left;
    }

    void ul.ᜂ(double value)
    {

        this.Left = value;
    }


    private double left;


    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();




    /// <summary>
    /// The getter narrows each double to float, so it can lose precision. The setter writes the
    /// four sides back separately.
    /// </summary>
    public System.Drawing.RectangleF Bounds
    {
        get
        {
            return new System.Drawing.RectangleF((float)Left, (float)Top, (float)Width, (float)Height);
        }
        set
        {
            Left = (double)value.X;

            Top = (double)value.Y;

            Width = (double)value.Width;

            Height = (double)value.Height;
        }
    }



    public void Add(sprᧉ item, sprᲰ metricsProvider)
    {

        // One metrics object, looked up from the item's own key, supplies the placement offset,
        // the overflow test value and the advance amount.
        sprᤣ metrics = metricsProvider.ᜀ(item.ᜂ());

        if (placeAtOrigin)
        {

            item.ᜀ(0.0);
        }
        else
        {

            // For example, with top 10, currentOffset 20 and metrics.ᜀ() 5, the item is placed at
            // 35.
            item.ᜀ(top + currentOffset + metrics.ᜀ());
        }

        item.ᜁ(Left);

        // The first item is never flagged, even if it alone is taller than height. For later
        // items, height 100, offset 80 and ᜃ() 30 give 110 > 100, so the item is flagged.
        if (items.Count != 0)
        {

            item.ᜀ(metrics.ᜃ() + currentOffset > height);
        }
        else
        {

            item.ᜀ(false);
        }

        // The offset advances even for a flagged item, and also when placeAtOrigin is set.
        currentOffset += metrics.ᜁ();

        items.Add(item);
    }



    /// <summary>
    /// The offset is not rewound, so space taken by a removed item stays used.
    /// </summary>
    public void Remove(sprᧉ item)
    {

        items.Remove(item);
    }



    /// <summary>
    /// Spacing is skipped while the column is empty, so no gap appears before the first item.
    /// </summary>
    public void AdvanceIfNotEmpty(double amount)
    {

        if (items.Count == 0)
        {

            return;
        }

        currentOffset += amount;
    }

    void ul.ᜄ(double value)
    {

        this.AdvanceIfNotEmpty(value);
    }
}
