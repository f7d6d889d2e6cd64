/// <summary>
/// Holds two label/index pairs as plain settable values. The label getters never return null: a
/// null assigned through the setter is kept until the next read, which replaces it with an empty
/// string and stores that. Indices start at zero and labels start empty, and no member is abstract,
/// so subclasses need to add nothing.
/// </summary>
internal abstract class TextStyleSettings
{
    private string secondaryLabel = string.Empty;

    private int primaryIndex;

    private string primaryLabel = string.Empty;

    private int secondaryIndex;

    public string PrimaryLabel
    {
        get
        {
            if (primaryLabel == null)
            {
                primaryLabel = string.Empty;
            }
            return primaryLabel;
        }
        set
        {
            primaryLabel = value;
        }
    }

    public int PrimaryIndex
    {
        get
        {
            return primaryIndex;
        }
        set
        {
            primaryIndex = value;
        }
    }

    public string SecondaryLabel
    {
        get
        {
            if (secondaryLabel == null)
            {
                secondaryLabel = string.Empty;
            }
            return secondaryLabel;
        }
        set
        {
            secondaryLabel = value;
        }
    }

    public int SecondaryIndex
    {
        get
        {
            return secondaryIndex;
        }
        set
        {
            secondaryIndex = value;
        }
    }
}
