internal partial class StringListReader : spr951 {
    public StringListReader(spr5682 source) : base(source) {
    }
    /// <summary>
    /// Ignores index and hands out the list's strings in turn. With three strings, successive calls
    /// return items 0, 1, 2, then 0 again.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(int index)
    {
        // An empty list returns string.Empty and leaves the cursor tqo untouched.
        if (this.rpu().xsn().Count == 0)
        {
            return string.Empty;
        }
        string result = this.rpu().xsn()[this.tqo];
        this.tqo++;
        if (this.tqo == this.rpu().xsn().Count)
        {
            this.tqo = 0;
        }
        return result;
    }
}
