/// <summary>
/// Holds a page name and an enabled flag that starts true; the Name setter silently ignores null,
/// "uri" and "user" (compared after ToLower), keeping the previous name.
/// </summary>
internal class PageSettings2
{
    private string name;

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            if (value == null || value.ToLower() == "uri" || value.ToLower() == "user")
            {
                return;
            }
            name = value;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    private bool isEnabled = true;
}
