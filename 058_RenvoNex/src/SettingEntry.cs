/// <summary>
/// Holds a named entry with an optional description, a value array and two flags. Empty strings and
/// empty arrays passed in are stored as null, so callers test only for null. Hidden reports true
/// only while Enabled is also true.
/// </summary>
internal class SettingEntry
{
    private string _name;
    private bool _keepSoundBody;
    private string[] _mailAddresses;
    private string _sendName;
    private bool _keepSuffix;

    /// <summary>
    /// Returns the argument only when it is non-null and has at least one character; otherwise
    /// returns null.
    /// </summary>
    private static string CheckNull(string str)
    {
        return str != null && str.Length > 0 ? str : null;
    }

    /// <summary>
    /// Same rule for arrays: a zero-length array becomes null.
    /// </summary>
    private static string[] CheckNull(string[] array)
    {
        return array != null && array.Length > 0 ? array : null;
    }

    /// <summary>
    /// Enabled starts true here, while Description stays null and Hidden starts false.
    /// </summary>
    public SettingEntry(string name)
    {
        this._name = CheckNull(name);
        this._keepSoundBody = true;
    }

    public SettingEntry(string name, bool keepSoundBody)
    {
        this._name = CheckNull(name);
        this._keepSoundBody = keepSoundBody;
    }

    /// <summary>
    /// Delegates with keepSuffix false, so Hidden starts false.
    /// </summary>
    public SettingEntry(string name, bool keepSoundBody, string sendName)
        : this(name, keepSoundBody, sendName, false)
    {
    }

    internal SettingEntry(string name, bool keepSoundBody, string sendName, bool keepSuffix)
    {
        this._name = CheckNull(name);
        this._sendName = CheckNull(sendName);
        this._keepSoundBody = keepSoundBody;
        this._keepSuffix = keepSuffix;
    }

    public string Name
    {
        get { return this._name; }
    }

    public string Description
    {
        get { return this._sendName; }
    }

    public bool Enabled
    {
        get { return this._keepSoundBody; }
    }

    internal void SetEnabled(bool isKeep)
    {
        this._keepSoundBody = isKeep;
    }

    public string[] Values
    {
        get
        {
            return _mailAddresses;
        }
        // Assigning an empty array stores null, so the getter then returns null rather than an
        // empty array.
        set
        {
            this._mailAddresses = CheckNull(value);
        }
    }

    public bool Hidden
    {
        get
        {
            return Enabled && _keepSuffix;
        }
        // The flag is stored as given, but the getter still reports false while Enabled is false.
        set
        {
            this._keepSuffix = value;
        }
    }
}
