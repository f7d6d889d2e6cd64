using System;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartTextAreaWriter
{
    #region Methods
    #region Static

    /// <summary>
    /// Write's the overlayShape element into writer.
    /// </summary>
    /// <param name="writer">The stream to write</param>
    /// <param name="overlayShape">The overlay shape.</param>
    private static void WriteOverlayStream(XmlWriter writer, IChartTextArea overlayShape)
    {
        if (overlayShape == null)
            throw new ArgumentNullException("overlayShape");

        Stream stream = ((XlsChartTextArea)overlayShape).OverlayStream;
        if (stream != null)
        {
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }
    #endregion

    #endregion
}
