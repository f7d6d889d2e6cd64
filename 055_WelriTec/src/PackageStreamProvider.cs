/*
 * Serves the stream for a part reference by opening a reader on the PackageArchive2 entry whose
 * file name GetXmlFileName derives from the reference's Id.
 */
using System.IO;

internal class PackageStreamProvider : IStreamSource
{
    private readonly PackageArchive2 mxXmlToDoc;

    internal PackageStreamProvider(PackageArchive2 xmlToDoc)
    {
        this.mxXmlToDoc = xmlToDoc;
    }


    #region IStreamSource Members

    public System.IO.Stream GetStream( PartReference reference )
    {
        return this.mxXmlToDoc.OpenConverter().OpenReader( PackageArchive2.GetXmlFileName( reference.Id ) ).AsStream();
    }

    #endregion
}
