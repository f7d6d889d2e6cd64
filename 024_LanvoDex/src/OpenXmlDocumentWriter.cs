/// <summary>
/// Converts a Word binary file into an Open XML package. The stream overload loads the file and
/// builds a DocumentContext2 from it, then calls the context overload. That overload builds the
/// settings, numbering, page tree and layout parts in a fixed order, adds each one to
/// LayoutOptions, and finally writes the zip package to the destination.
/// </summary>
internal class OpenXmlDocumentWriter
{
    internal static void WriteDocument(System.IO.Stream source, System.IO.Stream destination)
    {
        WordBinaryFile wordFile = new WordBinaryFile();
        wordFile.LoadFromStream(source);

        DocumentContext2 context = new DocumentContext2();
        context.agvm(wordFile);

        WriteDocument(context, destination);
    }

    internal static void WriteDocument(DocumentContext2 context, System.IO.Stream destination)
    {
        // The OpenXml namespace choice is set before any part is created, so every builder below
        // runs under it.
        ConfigurationManager.agqj().agqj(ConfigurationManager.NamespacesType.OpenXml);

        ZipPackage package = new ZipPackage();
        LayoutOptions options = new LayoutOptions(package);
        // Each part is added to options right after it is built, in the same order as the steps
        // that follow.
        options.yjg(context.agve());

        SettingsPart settings = new SettingsPart();
        settings.aaax().assn(true);
        settings.__n6b86b273ff34fce19d6b804e(context, options);
        options.yjg(settings);

        NumberingBuilder numbering = new NumberingBuilder();
        numbering.__n5feceb66ffc86f38d952786c(context);
        options.yjg(numbering);

        PageTreeBuilder pageTree = new PageTreeBuilder();
        pageTree.Populate(context);
        options.yjg(pageTree);

        LayoutBuilder2 layout = new LayoutBuilder2();
        // The layout step gets the same options that already hold the parts added before it.
        layout.Layout(context, options);
        options.yjg(layout);

        options.yjj();
        options.yjk();

        options.yjg(context.agvf());
        options.yjg();
        options.yji();

        // PackageCloser.apjx is given the package before vkc writes it to the destination, so this
        // call has to stay ahead of the write.
        PackageCloser.apjx(package, false);
        package.vkc(destination);
    }
}
