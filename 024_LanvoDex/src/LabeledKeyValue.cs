/// <summary>
/// Holds a label and a key that never read back as null; validation looks only at the key, and
/// cloning copies both strings into a new instance.
/// </summary>
internal class LabeledKeyValue : ColorBase
{
    private string label;
    private string key;

    public string Label
    {
        get
        {
            // A null field is replaced by an empty string on first read, so Validate can check
            // Length without a null test.
            if (label == null)
            {
                label = string.Empty;
            }
            return label;
        }
        set
        {
            label = value;
        }
    }

    public string Key
    {
        get
        {
            if (key == null)
            {
                key = string.Empty;
            }
            return key;
        }
        set
        {
            key = value;
        }
    }

    protected override ColorValue Validate(FilterContext context)
    {
        if (Key.Length == 0)
        {
            return ColorValue.ycb;
        }
        return ResultFactory.__n5feceb66ffc86f38d952786c(Key);
    }

    public override Color2 Clone()
    {
        LabeledKeyValue copy = new LabeledKeyValue();
        copy.Label = Label;
        copy.Key = Key;
        // Runs only after both strings are set on the copy.
        __n5feceb66ffc86f38d952786c(copy);
        return copy;
    }
}
