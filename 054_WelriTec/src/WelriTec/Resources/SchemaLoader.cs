using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace WelriTec.Resources
{
	/// <summary>
	/// Class defining the logic for loading embedded schema resources.
	/// </summary>
	internal class SchemaLoader : SchemaResourceLoader
	{	
		/// <summary>
		/// String constant containing the resource location.
		/// </summary>
		protected const string ResourceNamespace = "WelriTec.Resources";
		/// <summary>
		/// Loads the XSD out of the embedded schema resource.
		/// </summary>
		/// <returns></returns>
		public static XmlSchema LoadSchema()
		{
            Stream stream = SchemaLoader.OpenResourceStream("DocumentFormatOpenXML.xsd");
            return XmlSchema.Read(stream, new ValidationEventHandler(SchemaResourceLoader.ValidationCallback));
	    }

        /// <summary>
        /// Loads the XSD out of the embedded schema resource by way of an XML document.
        /// </summary>
        /// <returns></returns>
        public XmlSchema LoadSchemaFromDocument()
        {
            Stream stream = SchemaLoader.OpenResourceStream("DocumentFormatOpenXML.xsd");

            XmlDocument doc = SchemaResourceLoader.LoadXmlDocument(stream);

            return (this.ReadSchema(doc));
        }
        
        /// <summary>
        ///  Helper method for accessing embedded schemas.
        /// </summary>
		/// <param name="schemaName">The name of the schema to retrieve.</param>
        /// <returns>Stream of the request XSD file.</returns>
		protected static Stream OpenResourceStream(string schemaName)
		{
		    Assembly executingAssembly = Assembly.GetExecutingAssembly();
			return executingAssembly.GetManifestResourceStream("WelriTec.Resources." + schemaName);
		}

		/// <summary>
		/// Opens the embedded schema when it is requested, otherwise defers to the base loader.
		/// </summary>
		/// <param name="resourceName">Name of the resource.</param>
		/// <param name="schemaLocation">Location of the schema.</param>
		/// <returns>Stream of the request XSD/DTD</returns>
		protected override Stream OpenResourceStream(string resourceName, string schemaLocation)
		{
		    if(schemaLocation == "DocumentFormatOpenXML.xsd")
                return SchemaLoader.OpenResourceStream(resourceName);

            return base.OpenResourceStream(resourceName, schemaLocation);
		}
	}
}
