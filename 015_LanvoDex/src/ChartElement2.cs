/*
 * Holds a chart element's enabled flag, a threshold and two option sets. The option sets are
 * created on first read, so their getters never return null.
 */
using System.Drawing.Text;

class ChartElement2
{
    private int threshold = 150;

    private ElementConfig primaryOptions;

    private ElementConfig secondaryOptions;

    private bool isEnabled;

    internal int Threshold
    {
        get
        {
            return this.threshold;
        }
        // Values outside 0 to 500 are ignored without error and the previous value stays; the
        // starting value is 150, so setting 600 leaves it at 150.
        set
        {
            if (value < 0 || value > 500)
            {
                return;
            }
            this.threshold = value;
        }
    }

    internal ElementConfig SecondaryOptions
    {
        get
        {
            if (this.secondaryOptions == null)
            {
                this.secondaryOptions = new ElementConfig();
            }
            return this.secondaryOptions;
        }
    }

    internal ElementConfig PrimaryOptions
    {
        get
        {
            if (this.primaryOptions == null)
            {
                this.primaryOptions = new ElementConfig();
            }
            return this.primaryOptions;
        }
    }

    internal bool IsEnabled
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }
}
