/// <summary>
/// Represents options used when writing a message.
/// </summary>
internal sealed class WriteOptions : TransportHolder{

    private DefaultOnly2 _source;
    
    private bool _enabled = true;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="WriteOptions"/> class.
    /// </summary>
    public WriteOptions() : base(StorageKind.Default) { }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="WriteOptions"/> class.
    /// </summary>
    public WriteOptions(DefaultOnly2 source, bool enabled) : this() {
        SetSource(source);
        SetEnabled(enabled);
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="WriteOptions"/> class.
    /// </summary>
    public WriteOptions(DefaultOnly2 source) : this(source, true) { }
    
    public DefaultOnly2 GetSource() {
        return _source;
    }
    
    public void SetSource(DefaultOnly2 value) {
        _source = value;
    }
    
    public bool GetEnabled() {
        return _enabled;
    }
    
    public void SetEnabled(bool value) {
        _enabled = value;
    }
    
    /// <summary>
    /// Returns the default options.
    /// </summary>
    public static WriteOptions CreateDefault() {
        return new WriteOptions(DefaultOnly2.Default, true);
    }
}
