/// <summary>
/// Converts a document read from one stream into a package written to another. The source is loaded
/// as a WordDocument and turned into a CellContext. Its parts are then written in a fixed order
/// through one ContentWriter4 before the package is passed the destination stream.
/// </summary>
internal class Pipeline {
    internal static void Pipe(System.IO.Stream source, System.IO.Stream destination) {
        WordDocument oooXls = new WordDocument();
        oooXls.LoadFromStream(source);

        CellContext book = new CellContext();
        book.agdk(oooXls);
        WritePackage(book, destination);
    }

    internal static void WritePackage(CellContext book, System.IO.Stream destination) {
        // The OpenXml namespace setting is applied globally before any part is written.
        AppConfig.afyp().afyp(AppConfig.NamespacesType.OpenXml);

        Package output = new Package();

        ContentWriter4 xmlWriter = new ContentWriter4(output);
        xmlWriter.xrk(book.agdk());

        WriterOptions documentPropertiesWriter = new WriterOptions();
        documentPropertiesWriter.zje().asao(true);
        documentPropertiesWriter.zje(book, xmlWriter);
        xmlWriter.xrk(documentPropertiesWriter);

        RelationshipWriter officeDocumentSettingsWriter = new RelationshipWriter();
        officeDocumentSettingsWriter.abss(book);
        xmlWriter.xrk(officeDocumentSettingsWriter);

        ContentTypeWriter excelWorkbookWriter = new ContentTypeWriter();
        excelWorkbookWriter.tfj(book);
        xmlWriter.xrk(excelWorkbookWriter);

        CoreWriter stylesWriter = new CoreWriter();
        stylesWriter.vln(book, xmlWriter);
        xmlWriter.xrk(stylesWriter);

        xmlWriter.xrn();
        xmlWriter.xro();
        xmlWriter.xrk(book.agdm());
        xmlWriter.xrk();
        xmlWriter.xrm();

        // Runs after every part has been written, before the package is given the destination
        // stream.
        Finalizer.aose(output, false);

        output.LoadStream(destination);
    }
}
