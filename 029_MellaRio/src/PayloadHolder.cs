/// <summary>
/// Holds an optional byte array. PayloadLength gives its length, or 0 instead of failing when no
/// payload is set.
/// </summary>
internal class PayloadHolder {
    private byte[] payload;
    internal byte[] Payload {
        get {
            return payload;
        }
        set {
            payload = value;
        }
    }
    internal int PayloadLength {
        get {
            if (Payload != null) {
                return Payload.Length;
            }
            return 0;
        }
    }
    public PayloadHolder() {
    }
}
