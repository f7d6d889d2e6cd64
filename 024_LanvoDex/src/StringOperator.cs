/*
 * Holds a Label and a Text string that read back as empty rather than null; ᜋ copies both into a
 * new instance, and ᜀ derives its result from Text alone.
 */
using sprx;

internal partial class StringOperator : sprᶌ
{
    public StringOperator()
    {
    }

    public string Label
    {
        get
        {
            if (spf == null)
            {
                spf = string.Empty;
            }
            return spf;
        }
        set
        {
            spf = value;
        }
    }

    public string Text
    {
        get
        {
            if (spe == null)
            {
                spe = string.Empty;
            }
            return spe;
        }
        set
        {
            spe = value;
        }
    }

    public override abe ᜋ()
    {
        StringOperator fallThrough = new StringOperator();
        fallThrough.Label = Label;
        fallThrough.Text = Text;
        ᜀ(fallThrough);
        return fallThrough;
    }

    protected override aqp ᜀ(sprᝈ context)
    {
        // An empty Text, including one that was null, yields aqp.ទ instead of calling sprᠿ.ᜀ.
        if (Text.Length != 0)
        {
            return sprᠿ.ᜀ(Text);
        }
        return aqp.ទ;
    }
}
