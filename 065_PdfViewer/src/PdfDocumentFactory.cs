/// <summary>
/// Lazily creates one shared factory with double-checked locking on syncRoot. It builds spr៉
/// objects from a stream or a file opened for reading, and passes saving on to the document.
/// </summary>
sealed class PdfDocumentFactory{static PdfDocumentFactory instance
;
    private static readonly object syncRoot = new object();

    public static PdfDocumentFactory GetInstance (
     ){
    if (
     
     instance==null
    	)
{
    	
   lock(
    syncRoot)    
   {
    // The second check inside the lock stops two threads that both saw null from each creating an
    // instance.
    if (instance==null)
    {
     instance=new PdfDocumentFactory();
    }
   }
   }return 
   instance;
    
     
     }

     public spr៉ Load ( global::System.IO.Stream    stream)
     {
     	return new spr៉ (stream);

     }

     	   public spr៉ Load(
      string
     	    
     fileName)
    {
    global::System.IO.FileInfo
     fileInfo = new    global::System.IO.FileInfo(
    fileName
     );

    return new spr៉(    fileInfo.OpenRead(
     )    );
     }

    public void SaveDocument(spr៉ document,    global::System.IO.Stream stream)
    {
    	
    document.    Save(stream);
    }

    }
