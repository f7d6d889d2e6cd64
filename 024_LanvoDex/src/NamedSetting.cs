/*
 * Holds a name and a ToggleProperty. It writes them as two child nodes with fixed keys, the value
 * cast to AttributeValue, and it reports no action children.
 */
using System.Linq;
using System.Collections;

internal class NamedSetting : PropertyBase
{
    private string settingName;

    public string GetName()
    {
        return settingName;
    }

    public void SetName(string value)
    {
        settingName = value;
    }

    private ToggleProperty settingValue;

    public ToggleProperty GetValue()
    {
        return settingValue;
    }

    public void SetValue(ToggleProperty value)
    {
        settingValue = value;
    }

    public override ChildNode[] __n5feceb66ffc86f38d952786c()
    {
        ArrayList properties = new ArrayList();
        properties.Add(new ChildNode("TextPlaceholderData", settingName));
        properties.Add(new ChildNode("TextPlaceholderType", (AttributeValue)settingValue));
        return (ChildNode[])properties.ToArray(typeof(ChildNode));
    }

    /// <summary>
    /// Always a new empty array, whatever the setting holds.
    /// </summary>
    public NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[] { };
    }
}
