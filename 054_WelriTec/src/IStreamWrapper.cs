internal interface IStreamWrapper : System.IDisposable {
    IReader Reader {
        get;
    }
    spr6334 GetWriter();
    void Close();
    void Load(System.IO.Stream stream);
}
