/*
 * Renders pages into a PackageWriter backed by a MemoryStream. This can run step by step through
 * Begin, AddPages and End, or in a single Export call. Both paths turn on font embedding and
 * compression in the caller's settings. The returned stream is rewound to its start only when it
 * holds data.
 */
using System.IO;
using System.Collections;

internal class PdfExporter
{
    PageRenderer renderer;
    PackageWriter packageWriter;

    /// <summary>
    /// Changes the caller's options before the package writer opens. Begin must run before AddPages
    /// or End, because both use the renderer and writer created here.
    /// </summary>
    public void Begin(ExportSettings settings)
    {
        this.renderer = new PageRenderer();

        settings.GetOptions().SetEmbedFonts(true);
        settings.GetOptions().SetCompress(true);

        this.packageWriter = new PackageWriter(settings, new MemoryStream());
        this.packageWriter.Open();
    }

    /// <summary>
    /// Passes the resources from the writer's own settings, which are the ones given to Begin.
    /// </summary>
    public void AddPages(ArrayList pages)
    {
        this.renderer.Render(pages, this.packageWriter, this.packageWriter.GetSettings().GetOptions().Resources);
    }

    /// <summary>
    /// Closes the package writer before reading its stream length. An empty stream is returned
    /// without seeking.
    /// </summary>
    public Stream End()
    {
        this.packageWriter.Close();

        if (this.packageWriter.GetStream().Length > 0)
        {
            this.packageWriter.GetStream().Seek(0, SeekOrigin.Begin);
        }

        return this.packageWriter.GetStream();
    }

    /// <summary>
    /// Runs the same sequence as Begin, AddPages and End but keeps no state. Here the options are
    /// set after the writer is built and before Open.
    /// </summary>
    public static Stream Export(ArrayList pages, ExportSettings settings)
    {
        PageRenderer pageRenderer = new PageRenderer();

        MemoryStream output = new MemoryStream();
        PackageWriter writer = new PackageWriter(settings, output);
        settings.GetOptions().SetEmbedFonts(true);
        settings.GetOptions().SetCompress(true);
        writer.Open();

        pageRenderer.Render(pages, writer, settings.GetOptions().Resources);

        writer.Close();
        if (output.Length > 0)
        {
            output.Seek(0, SeekOrigin.Begin);
        }

        return output;
    }
}
