/// <summary>
/// Reads and writes a record as an int flag word, then a payload, then a handler only when the
/// record is active. Serialize and Deserialize must keep this field order matched. HasSameKey
/// compares two items by their payload keys alone.
/// </summary>
internal class ContentItem : RecordBase {

    bool active;
    internal bool GetActive() {
        return active;
    }

    internal void SetActive(bool A_0) {
        active=A_0;
    }
    StateBody payload;
    internal StateBody GetPayload() {
        return payload;
    }

    internal void SetPayload(StateBody A_0) {
        payload=A_0;
    }

    FlagRecordBase handler;
    internal FlagRecordBase GetHandler() {
        return handler;
    }
    internal void SetHandler(FlagRecordBase A_0) {
        handler=A_0;
    }

    protected override void Deserialize(System.IO.BinaryReader A_0) {
        int flags=BinaryHelper.ReadInt(A_0);
        SetPayload(new StateBody());
        GetPayload().Read(A_0);
        // When bit 0 is set, such as for flags 1 or 3, reading stops here, and active stays false
        // with no handler.
        if((flags&1)==1) {
            return;
        }
        SetActive(true);
        SetHandler(new ValidatingStateHandler());
        // A ShiftedFlagRecord is used only when ValidatingStateHandler rejects the stream.
        if(!((ValidatingStateHandler)GetHandler()).Accepts(A_0)) {
            SetHandler(new ShiftedFlagRecord());
        }
        GetHandler().Read(A_0);
    }

    protected override void Serialize(System.IO.BinaryWriter A_0) {
        // Writes 0 when active and 1 when not, so reading the word back restores the same active
        // state.
        int flags=GetActive() ? 0 : 1;
        BinaryHelper.WriteInt(A_0,flags);
        GetPayload().Write(A_0);
        if(GetActive()) {
            GetHandler().Write(A_0);
        }
    }

    public bool HasSameKey(ContentItem A_0) {
        return GetPayload().GetKey()==A_0.GetPayload().GetKey();
    }

    public ContentItem() {
    }
}
