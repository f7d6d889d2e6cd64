// Plain stand-in for EdmLib, the SOLIDWORKS PDM interop: the vault types PdmService calls, as interfaces; no PDM server.
using System;

namespace EdmLib
{
    public interface EdmVault5
    {
        bool IsLoggedIn { get; }

        IEdmFolder5 RootFolder { get; }

        void LoginAuto(string vaultName, int parentWindow);
    }

    public interface EdmVault : EdmVault5
    {
    }

    public interface IEdmFolder5
    {
        int ID { get; }

        IEdmFile5 GetFile(string fileName);

        IEdmFolder5 GetSubFolder(string folderName);
    }

    public interface IEdmFile5
    {
        bool IsLocked { get; }

        string GetLocalPath(int folderId);

        object GetLocalFileDate(ref object folderId);

        object GetLocalFileSize(ref object folderId);

        void Refresh();
    }
}
