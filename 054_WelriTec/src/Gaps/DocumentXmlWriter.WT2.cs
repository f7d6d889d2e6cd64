// The docx part writer's XML writer under the name several halves use (writer; DocumentXmlWriter.24.cs holds it as xmlWriter).
internal partial class DocumentXmlWriter
{
	private System.Xml.XmlWriter writer { get { return xmlWriter; } }
}
