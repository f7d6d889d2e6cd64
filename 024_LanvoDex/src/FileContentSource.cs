internal partial class FileContentSource : StreamSourceBase
{
    /// <summary>
    /// The private parameterless constructor leaves the path unset and can be used only from inside
    /// this class.
    /// </summary>
    private FileContentSource()
    {
    }
    
    public FileContentSource(string path)
    {
        zno = path;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public string FilePath()
    {
        return zno;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFilePath(string path)
    {
        zno = path;
    }
    
    /// <summary>
    /// Each call opens the stored path again as a new read-only stream, which the caller must
    /// dispose; a null path or a missing file makes File.OpenRead throw.
    /// </summary>
    public override System.IO.Stream OpenStream()
    {
        return System.IO.File.OpenRead(zno);
    }
    
    public override object __n4e07408562bedb8b60ce05c1()
    {
        return new FileContentSource(zno);
    }
}
