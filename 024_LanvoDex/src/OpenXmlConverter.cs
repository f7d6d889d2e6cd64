/*
 * Converts an input stream into an OpenXml package by loading it into a FileContext, reading that
 * into a WordDocument, then writing it out. Writing adds the settings, workbook, styles, shared
 * strings and property parts to an ApplyContext that records into an ActionCollection. That
 * collection is prepared and saved to the output only after the context is closed.
 */
using System.IO;
internal class OpenXmlConverter
{
	internal static void ConvertStream(Stream A_0, Stream A_1)
	{
		FileContext fileContext = new FileContext();
		fileContext.Load(A_0);
		WordDocument document = new WordDocument();
		document.ReadFrom(fileContext);
		WriteDocument(document, A_1);
	}

	internal static void WriteDocument(WordDocument A_0, Stream A_1)
	{
		// This is set first on the shared instance, so every part built below uses OpenXml
		// namespaces.
		OpenXmlOptions.Instance().SetNamespaces(OpenXmlOptions.NamespacesType.OpenXml);

		ActionCollection swriter = new ActionCollection();
		ApplyContext msgw = new ApplyContext(swriter);
		msgw.Add(A_0.Settings());
		WorkbookPart workbookPart = new WorkbookPart();
		workbookPart.Registry().SetEnabled(true);
		workbookPart.Render(A_0, msgw);
		msgw.Add(workbookPart);
		StylesPart stylesPart = new StylesPart();
		stylesPart.Build(A_0);
		msgw.Add(stylesPart);
		SharedStringsPart sharedStringsPart = new SharedStringsPart();
		sharedStringsPart.Build(A_0);
		msgw.Add(sharedStringsPart);
		PropertyGroup propertyGroup = new PropertyGroup();
		propertyGroup.Apply(A_0, msgw);
		msgw.Add(propertyGroup);
		msgw.WritePackageParts();
		msgw.WriteRelationships();
		msgw.Add(A_0.DocumentProperties());
		msgw.Flush();
		msgw.Close();

		PackageWriter.Prepare(swriter, false);
		swriter.Save(A_1);
	}
}
