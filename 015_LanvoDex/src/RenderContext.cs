/// <summary>
/// Wraps a PdfDocumentWriter and hands out object ids through NextId, which pre-increments a
/// counter starting at zero, so the first id is 1. Each property calls the writer again on every
/// access instead of caching the result. The exception is Adapter, which returns the one
/// ContentWriter3 created with this context in the constructor.
/// </summary>
class RenderContext {

      private int lastId;
      private PdfDocumentWriter writer;

      private ContentWriter3 adapter;

      // Constructors
      public RenderContext(PdfDocumentWriter writer) 
      {
            this.writer = writer;
            adapter = new ContentWriter3(this);
      }

      internal int NextId() 
      {
            return ++this.lastId;
      }

      internal PdfWriterSettings Primary 
      {  get 
         { return writer.Settings(); }
      }
      internal ResourceRegistry2 Secondary 
      {  get 
         { return writer.CatalogRoot(); }
      }
      internal ResourceList Tertiary 
      {  get 
         { return writer.Catalog(); }
      }
      internal PdfAnnotationCollection2 Quaternary 
      {  get 
         { return writer.ObjectTable(); }
      }
      internal ResourceList3 Quinary 
      {  get 
         { return writer.CatalogObject(); }
      }
      internal DocumentInfo3 Senary 
      {  get 
         { return writer.OutputOptions(); }
      }
      internal ContentWriter3 Adapter 
      {  get 
         { return this.adapter; }
      }

      internal PdfSecurityHandler Fallback 
      {  get 
         { return this.writer.SecurityHandler(); }
      }
}
