/// <summary>
/// Stores a name, description, sequence number and depth for derived elements. The name and
/// description getters replace a stored null with an empty string, so callers never receive null
/// from them.
/// </summary>
abstract class NamedElement
{
    string description = string.Empty;
    string name = string.Empty;
    int sequence;
    int depth;

    public string GetName()
    {
        if (null == name)
        {
            name = string.Empty;
        }
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public int GetSequence()
    {
        return sequence;
    }

    public void SetSequence(int value)
    {
        sequence = value;
    }

    public string GetDescription()
    {
        if (null == description)
        {
            description = string.Empty;
        }
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    public int GetDepth()
    {
        return depth;
    }

    public void SetDepth(int value)
    {
        depth = value;
    }
}
