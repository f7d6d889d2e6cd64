/*
 * Holds three flags, with enabled and visible on by default and locked off, plus a context format
 * that is MainFont unless a format is given.
 */
using System.Windows;

internal class ToggleOptions : ConfigBase {
    private bool locked;

    private bool enabled = true;

    private bool visible = true;

    public ToggleOptions() {
        Context = BuiltinFormat.MainFont;
    }

    public ToggleOptions(BuiltinFormat format) {
        Context = format;
    }

    internal ToggleOptions(ConfigBase source) {
        Context = BuiltinFormat.MainFont;
        // Context is set before this call, so anything CopyFrom assigns overrides the MainFont
        // default.
        CopyFrom(source);
    }

    public bool Enabled {
        get { return enabled; }
        set { enabled = value; }
    }

    public bool Visible {
        get { return visible; }
        set { visible = value; }
    }

    public bool Locked {
        get { return locked; }
        set { locked = value; }
    }
}
