// The two file readers 061's type detection uses (DocumentViewer.DetectFileType), held by no folder and written from
// that caller: the compound file reader, asked whether its root storage holds a "Workbook", "WordDocument" or
// "PowerPoint Document" stream (over the served OpenMcdf, which WelriTec uses too), and the package (zip) reader, asked
// for the part that names the kind of an Office Open XML file (over System.IO.Compression).
using System.IO;
using System.IO.Compression;

namespace Spire.OfficobvoVia.Forms
{
    internal class CompoundFileReader
    {
        private readonly OpenMcdf.RootStorage root;

        internal CompoundFileReader(Stream stream)
        {
            root = OpenMcdf.RootStorage.Open(stream, OpenMcdf.StorageModeFlags.LeaveOpen);
        }

        /// <summary>The root storage of the file.</summary>
        internal CompoundStorage GetRootStorage()
        {
            return new CompoundStorage(root);
        }
    }

    internal class CompoundStorage
    {
        private readonly OpenMcdf.Storage storage;

        internal CompoundStorage(OpenMcdf.Storage storage)
        {
            this.storage = storage;
        }

        /// <summary>Whether the storage holds an entry of that name.</summary>
        internal bool ContainsEntry(string name)
        {
            return storage.ContainsEntry(name);
        }
    }

    internal class OleCompoundFile
    {
        private readonly Stream stream;
        private ZipArchive archive;

        private OleCompoundFile(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>The package held in the stream.</summary>
        internal static OleCompoundFile Open(MemoryStream stream)
        {
            return new OleCompoundFile(stream);
        }

        /// <summary>Reads the package's part list (InvalidDataException when the stream is no zip package).</summary>
        internal void ReadParts()
        {
            archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
        }

        /// <summary>The part of that name, or null.</summary>
        internal ZipArchiveEntry GetEntry(string name)
        {
            return archive.GetEntry(name);
        }
    }
}
