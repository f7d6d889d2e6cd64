/*
 * Wraps an output stream or XmlContentWriter in an AttributeSink and answers IItemLabelProvider
 * queries about the shapes of an optional document. Shape names are gathered on the first
 * GetShapeName call and cached for later calls. Picture markup is handed to the optional
 * DocumentFieldWriter, and every resolve request shares one in-memory stream.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;

internal class ShapeTreeWalker : IItemLabelProvider
{
   private AttributeSink writer;

   private readonly WelriTec.Document document;

   private readonly DocumentFieldWriter fieldWriter;

   /// <summary>
   /// The two names here are also written as fixed defaults by StyleSerializer.WriteStyles.
   /// </summary>
   private static readonly System.Collections.Hashtable reservedNames;

   private System.Collections.Generic.Dictionary<int, string> shapeNames;

   private bool modified;

   /// <summary>
   /// Created once per walker and passed to every request that CreateResolveRequest builds.
   /// </summary>
   private System.IO.Stream outputStream = (System.IO.Stream)new System.IO.MemoryStream();

   /// <summary>
   /// Every other constructor chains down to this one or its XmlContentWriter counterpart, so a
   /// writer always exists; the document and field writer stay null unless a longer overload is
   /// used.
   /// </summary>
   internal ShapeTreeWalker(System.IO.Stream A_0)
   {
      writer = new AttributeSink(A_0, Encoding.UTF8, true, true);
   }

   internal ShapeTreeWalker(System.IO.Stream A_0, WelriTec.Document A_1)
      : this(A_0)
   {
      document = A_1;
   }

   internal ShapeTreeWalker(System.IO.Stream A_0, WelriTec.Document A_1, DocumentFieldWriter A_2)
      : this(A_0, A_1)
   {
      fieldWriter = A_2;
   }

   internal ShapeTreeWalker(XmlContentWriter A_0)
   {
      writer = new AttributeSink(A_0, true, true);
   }

   internal ShapeTreeWalker(XmlContentWriter A_0, WelriTec.Document A_1)
      : this(A_0)
   {
      document = A_1;
   }

   internal ShapeTreeWalker(XmlContentWriter A_0, WelriTec.Document A_1, DocumentFieldWriter A_2)
      : this(A_0, A_1)
   {
      fieldWriter = A_2;
   }

   [SpecialName]
   internal DocumentFieldWriter Options()
   {
      return this.fieldWriter;
   }

   static ShapeTreeWalker()
   {
      reservedNames = new System.Collections.Hashtable();
      reservedNames.Add((object)"htmlbody0", (object)"htmlbody0");
      reservedNames.Add((object)"li-kthlabel", (object)"li-kthlabel");
   }

   string IItemLabelProvider.GetShapeName(int A_0)
   {
      // The cache is built only once, so shapes added to the document after the first call are not
      // seen.
      if (this.shapeNames == null)
      {
         this.shapeNames = new System.Collections.Generic.Dictionary<int, string>();
         using (System.Collections.Generic.List<WelriTec.DocumentObject>.Enumerator enumerator = this.document.GetChildElements(WelriTec.Documents.DocumentObjectType.Shape, true).GetEnumerator())
         {
            while (enumerator.MoveNext())
            {
               string valid = ((WelriTec.Fields.Shape.ShapeBase)((object)enumerator.Current)).Name;
               // Only names starting with _GoBack are kept, keyed by the integer that
               // ValueFormatter.Format derives from the name.
               if (!valid.StartsWith("_GoBack"))
                  continue;
               this.shapeNames[ValueFormatter.Format(valid)] = valid;
            }
         }
      }
      // An id with no cached name makes the Dictionary indexer throw KeyNotFoundException.
      return this.shapeNames[A_0];
   }

   [SpecialName]
   string IItemLabelProvider.GetTitle()
   {
      return "_GoBack";
   }

   [SpecialName]
   string IItemLabelProvider.GetPrefix()
   {
      return "_bookmark";
   }

   [SpecialName]
   System.Collections.ArrayList IItemLabelProvider.GetItems()
   {
      return new System.Collections.ArrayList();
   }

   [SpecialName]
   public bool IsModified()
   {
      return this.modified;
   }

   [SpecialName]
   public void SetModified(bool A_0)
   {
      this.modified = A_0;
   }

   public string SerializePicture(WelriTec.Fields.DocPicture A_0)
   {
      // Needs a walker built with a DocumentFieldWriter, since Options returns that field as is.
      return this.Options().GetPictureMarkup(A_0, false, (WelriTec.Fields.DocOleObject)null);
   }

   [SpecialName]
   public ResolveRequest CreateResolveRequest()
   {
      return new ResolveRequest(this.document, this.outputStream, string.Empty, DocumentOptionsBase.ForFormat(WelriTec.FileFormat.WordML));
   }

   [EditorBrowsable(EditorBrowsableState.Never)]
   public string ConvertBytes(byte[] A_0)
   {
      return string.Empty;
   }

   [EditorBrowsable(EditorBrowsableState.Never)]
   public string ConvertString(string A_0)
   {
      return string.Empty;
   }
}
