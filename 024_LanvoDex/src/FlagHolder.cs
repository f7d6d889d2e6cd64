/// <summary>
/// Holds five independent boolean flags, each exposed through an internal property that reads and
/// writes its backing field directly, with no checks or side effects. All flags start false, as C#
/// bool fields do by default, and setting one flag never changes another.
/// </summary>
internal class FlagHolder
{
    // Fields
    private bool active;
    private bool ready;
    private bool dirty;
    private bool locked;
    private bool hidden;

    // Properties
    internal bool Active
    {
        get
        {
            return this.active;
        }
        set
        {
            this.active = value;
        }
    }

    internal bool Ready
    {
        get
        {
            return this.ready;
        }
        set
        {
            this.ready = value;
        }
    }

    internal bool Dirty
    {
        get
        {
            return this.dirty;
        }
        set
        {
            this.dirty = value;
        }
    }

    internal bool Locked
    {
        get
        {
            return this.locked;
        }
        set
        {
            this.locked = value;
        }
    }

    internal bool Hidden
    {
        get
        {
            return this.hidden;
        }
        set
        {
            this.hidden = value;
        }
    }
}
