/// <summary>
/// Holds one ElementCollection, starting with a new empty one, read and replaced through an
/// overloaded Config getter and setter.
/// </summary>
internal class ConfigHolder
{
    private ElementCollection config;
    public ConfigHolder()
    {
        Config(new ElementCollection());
    }
    public ElementCollection Config()
    {
        return config;
    }
    public void Config(ElementCollection value)
    {
        config = value;
    }
}
