/*
 * Holds the name table, namespace manager and optional NavigatorFactory for the documents it
 * creates. CreateDocument uses the factory when one is set and otherwise constructs a DomDocument
 * directly. It then binds the given namespace URI to the empty prefix and appends the doctype.
 */
using System;

using System.Runtime.CompilerServices;
using System.Xml;

internal class XmlContext : XmlContextBase
{
   private XmlNameTable nameTable;
   private XmlNamespaceManager namespaceManager;
   private NavigatorFactory factory;
   private string feature;
   /// <summary>
   /// Uses a NameTable of its own; the internal constructor accepts a table to share atomized names
   /// with other XML objects.
   /// </summary>
   public XmlContext(NavigatorFactory factory, string feature) : this(new NameTable(), factory, feature) { }

   [SpecialName]
   internal XmlNameTable NameTable()
   {
       return nameTable;
   }

   internal XmlContext(XmlNameTable nameTable, NavigatorFactory factory, string feature)
   {
       namespaceManager = new XmlNamespaceManager(nameTable);
       this.nameTable = nameTable;
       this.factory = factory;
       this.feature = feature;
   }

   [SpecialName]
   internal XmlNamespaceManager NamespaceManager()
   {
       return namespaceManager;
   }

   [SpecialName]
   internal NavigatorFactory Resolver()
   {
       return factory;
   }

   /// <summary>
   /// The version is ignored and the match is ordinal and case-insensitive; a null stored feature
   /// makes this throw.
   /// </summary>
   public bool HasFeature(string feature, string version)
   {
       return this.feature.Equals(feature, StringComparison.OrdinalIgnoreCase);
   }

   public DocumentTypeNode CreateDocumentType(string qualifiedName, string publicId,
       string systemId)
   {
       return new DocumentTypeNode(qualifiedName, publicId, systemId, null, null);
   }

   public DomDocument CreateDocument(string namespaceUri, string qualifiedName,
       DocumentTypeNode docType)
   {
       DomDocument document = null;

       if (factory == null)
       {
           document = new DomDocument(this);
       }
       else
       {
           document = factory.__n5feceb66ffc86f38d952786c(this);
       }

       document.NamespaceManager().AddNamespace("", namespaceUri);

       document.AppendChild(docType);

       return document;
   }

   /// <summary>
   /// Returns this context whatever arguments are passed.
   /// </summary>
   public object GetService(string feature, string version)
   {
       return this;
   }
}
