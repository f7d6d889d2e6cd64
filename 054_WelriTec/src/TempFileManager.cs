using WelriTec;
using System;
using System.Collections;
using System.IO;

internal class TempFileManager
{
    private readonly string directory;
    private readonly ArrayList tempFiles = new ArrayList();

#if WELRITEC_TEMPFILEMANAGER_REQUEST_UNUSED // named by nothing built; ResolveRequest is declared nowhere and settled by no twin
    internal TempFileManager(ResolveRequest request) => this.directory = request.aabh.fko();
#endif

    internal Stream CreateTempStream()
    {
        if (!this.DirectoryExists())
            return new MemoryStream();
        string path = Path.Combine(this.directory, string.Format(BookmarkStart.b("", 2), (object) Guid.NewGuid()));
        FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
        this.tempFiles.Add(new TempFile(stream, path));
        return stream;
    }

    internal void DeleteTempFiles()
    {
        foreach (TempFile tempFile in this.tempFiles)
        {
            tempFile.Stream().Close();
            File.Delete(tempFile.Path());
        }
    }

    internal bool DirectoryExists() => SupportUtils.HasText(this.directory);

    private class TempFile
    {
        private readonly FileStream stream;
        private readonly string path;

        internal TempFile(FileStream stream, string path)
        {
            this.stream = stream;
            this.path = path;
        }

        public FileStream Stream() => this.stream;

        public string Path() => this.path;
    }
}
