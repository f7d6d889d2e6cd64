internal interface IStreamWrapper : System.IDisposable {
    IReader Reader {
        get;
    }
#if WELRITEC_ISTREAMWRAPPER_GETWRITER_UNUSED // implemented and called by nothing built; spr6334 is declared nowhere and settled by no twin
    spr6334 GetWriter();
#endif
    void Close();
    void Load(System.IO.Stream stream);
}
