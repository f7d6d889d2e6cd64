/// <summary>
/// Holds descriptive text fields, all null until set, plus a Preferences object that the
/// constructor creates, so Preferences is never initially null.
/// </summary>
internal class Profile
{
    internal ShadowedShape Preferences;
    internal string Title;
    internal string Author;
    internal string Description;
    internal string Category;
    internal string Version;
    internal string Url;
    internal string Notes;
    internal Profile()
    {
        Preferences = new ShadowedShape();
    }
}
