/*
 * Opens a stream named by an item's BaseName minus its first character. A first path segment, if
 * present, selects one child storage of the folder from _wordDocument.ᜃ(), and the remainder names
 * the stream opened there.
 */
using System;
using System.IO;

internal class StorageStreamProvider: IStreamProvider
{
	private const char PathSeparator = '/';
	private readonly IStorageRoot _wordDocument;


	internal StorageStreamProvider( IStorageRoot file )
	{
		_wordDocument = file;
	}

	public Stream OpenStream( BookmarkNode item )
	{
	    string storageName = item.BaseName.Substring( 1);
		FolderNode processingStorage = _wordDocument.ᜃ();
	    // IndexOf > 0 ignores a slash at index 0, and only one level is descended; e.g. "/A/B/C"
	    // gives storage "A" and stream name "B/C".
	    if ( storageName.IndexOf( '/' ) > 0 )
	    {
		    int slashIndex = storageName.IndexOf( '/' );
		    processingStorage = processingStorage.ᜀ( storageName.Substring(0, slashIndex));
		    storageName = storageName.Substring( slashIndex + 1);
	    }

	    return processingStorage.ᜂ(storageName);
	}
}
