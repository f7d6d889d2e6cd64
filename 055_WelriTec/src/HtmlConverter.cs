using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Provides methods to write the sections and fields of a document container.
/// </summary>
internal class HtmlConverter
{
	private HtmlConverter()
	{
	}

	/// <summary>
	/// Writes the document of the specified container.
	/// </summary>
	/// <param name="container">The doc container.</param>
	internal static void WriteToStream(DocumentContainer container)
	{
		WelriTec.Document document = container.GetDocument();
		WelriTec.Section newChild = new WelriTec.Section(document);
		container.AddSection(newChild);
		container.AddChildObject(newChild.Body);
		WriteDocument(container);
		container.UpdateState(DocumentObjectType.Body);
		container.UpdateState(DocumentObjectType.Section);
	}

	/// <summary>
	/// Writes the document.
	/// </summary>
	/// <param name="container">The doc container.</param>
	private static void WriteDocument(DocumentContainer container)
	{
		FieldParser fieldParser = container.GetFieldParser();
		fieldParser.ClearAndInit();
		string currentFieldName = fieldParser.GetCurrentFieldName();
		while (fieldParser.IsInField(currentFieldName))
		{
			string fieldName = fieldParser.GetCurrentFieldName();
			if (fieldName != null && fieldName == "")
			{
				Body body = (Body)container.GetCurrentBody();
				SectionWriter.Write(container, body.ParentSection);
			}
			else
			{
				ElementWriter.Write(container);
			}
		}
	}
}
