/// <summary>
/// Holds a text, an integer level and an enabled flag as assembly metadata; the constructor sets
/// all three once and read-only properties expose them, so the values cannot change after
/// construction.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly)]
[global::System.Runtime.InteropServices.ComVisible(false)]
public sealed class ProductInfoAttribute:System.Attribute
{
    string text;
    bool enabled;
    int level;
    /// <summary>
    /// Positional arguments in an attribute usage must follow this order (text, level, enabled),
    /// which differs from the field declaration order.
    /// </summary>
    public ProductInfoAttribute(string text,int level,bool enabled)
    {
        this.text=text;
        this.level=level;
        this.enabled=enabled;
    }
    public string Text
    {
        get
        {
            return text;
        }
    }
    public bool Enabled
    {
        get
        {
            return enabled;
        }
    }
    public int Level
    {
        get
        {
            return level;
        }
    }
}
