using LanvoDex.General.Paper.Dom;

/// <summary>
/// Defines a notation declaration.
/// </summary>
internal class NotationNode : DomNode
{
   private string name;
   private string publicId;
   private string systemId;

   /// <summary>
   /// Creates a new instance of a notation node.
   /// </summary>
   /// <param name="name">The name.</param>
   /// <param name="publicId">The public id.</param>
   /// <param name="systemId">The system id.</param>
   /// <param name="document">The parent document.</param>
   internal NotationNode(string name, string publicId, string systemId, DocumentNode document)
       : base(document)
   {
      this.name = document.GetNameTable().Add(name);
      this.publicId = publicId;
      this.systemId = systemId;
   }

   /// <summary>
   /// Gets the public identifier of the notation declaration.
   /// </summary>
   public string PublicId
   {
      get
      {
         return publicId;
      }
   }

   /// <summary>
   /// Gets the system identifier of the notation declaration.
   /// </summary>
   public string SystemId
   {
      get
      {
         return systemId;
      }
   }

   /// <summary>
   /// Gets the local name of this node.
   /// </summary>
   public override string Name
   {
      get
      {
         return name;
      }
   }

   /// <summary>
   /// Gets the node type.
   /// </summary>
   public override LanvoDex.General.Paper.Dom.NodeType Kind
   {
      get
      {
         return LanvoDex.General.Paper.Dom.NodeType.Notation;
      }
   }
}
