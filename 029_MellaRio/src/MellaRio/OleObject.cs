// Written from their callers (the .xlsx load and save of embedded and linked OLE objects:
// WorksheetXmlReader.ReadSparklines/.ReadCells read the sheet's oleObjects element into OleObject; WorksheetPartWriter writes the
// embedded object's part and reads it back; WorksheetXmlWriter5.WriteExternalLink/.WriteOleObjectsElement write the oleObject elements; OleObjectTypeMapper
// maps the kinds to and from their program ids): an OLE object of a sheet, the sheet's collection of them, and the
// object kinds. The kinds carry no numbers of their own in the code or the specs (in memory only).
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio
{
    // The program an OLE object belongs to (the kinds OleObjectTypeMapper maps to and from their ProgIDs).
    public enum OleObjectType
    {
        AdobeAcrobatDocument,
        Package,
        Bitmap,
        MediaClip,
        Equation,
        GraphChart,
        Excel97to2003Worksheet,
        ExcelBinaryWorksheet,
        ExcelChart,
        ExcelMacroWorksheet,
        ExcelWorksheet,
        PowerPoint97to2003Presentation,
        PowerPoint_97_2003_Slide,
        PowerPointMacroPresentation,
        PowerPointMacroSlide,
        PowerPointPresentation,
        PowerPointSlide,
        Word97to2003Document,
        WordDocument,
        WordMacroDocument,
        VisioDrawing,
        OpenDocumentPresentation,
        OpenDocumentSpreadsheet,
        OpenOfficeSpreadsheet,
        OpenOfficeText,
        OpenOfficeSpreadsheet1_1,
        OpenOfficeText_1_1,
        VideoClip,
        WaveSound,
        WordPadDocument,
        MIDISequence,
        OpenDocumentText
    }
}

namespace MellaRio.Core
{
    // An OLE object of a sheet as the sheet hands it out (the writers cast it to OleObject).
    public interface IOleObject
    {
    }
}

// The OLE objects of a sheet, in the order they were read or added (XlsWorksheet.OleObjects).
internal class OleObjectCollection : CollectionExtended<IOleObject>, IOleObjects
{
    internal OleObjectCollection(IApplicationContext application, object parent)
        : base(application, parent)
    {
    }
}

// An embedded or linked OLE object of a sheet (ECMA-376 oleObject): its kind, how it is shown and held, the part
// or storage that holds its data, the relation it is written under, and the shape that shows it.
internal class OleObject : IOleObject
{
    private readonly XlsWorksheet m_sheet;
    private MellaRio.OleObjectType m_objectType;
    private DVAspect m_displayAspect = DVAspect.DVASPECT_CONTENT;
    private OleLinkType m_linkType = OleLinkType.Embed;
    private string m_oleLink;
    private string m_linkPath;
    private int m_formulaIndex;
    private int m_objectIndex;
    private ValueHolder2 m_objectProperties;
    private string m_relationId;
    private string m_relationType;
    private string m_contentType;
    private string m_storageName;
    private bool m_isContainer;
    private Stream m_containerStream;
    private byte[] m_data;

    internal OleObject(XlsWorksheet sheet)
    {
        m_sheet = sheet;
    }

    internal MellaRio.OleObjectType GetObjectType() { return m_objectType; }
    internal void SetObjectType(MellaRio.OleObjectType value) { m_objectType = value; }

    // Shown as its content or as an icon (ECMA-376 dvAspect).
    internal DVAspect GetDisplayAspect() { return m_displayAspect; }
    internal void SetDisplayAspect(DVAspect value) { m_displayAspect = value; }

    internal OleLinkType GetOleLinkType() { return m_linkType; }
    internal void SetOleLinkType(OleLinkType value) { m_linkType = value; }

    // The relation id the embedded object was read under.
    internal void SetOleLink(string value) { m_oleLink = value; }

    // The file a linked object points at (the external workbook's URL).
    internal void SetLinkPath(string value) { m_linkPath = value; }

    // The number the oleObject element carries (the reader's own name for it).
    internal void SetFormulaIndex(int value) { m_formulaIndex = value; }

    // The index of the external workbook a linked object's link formula names.
    internal int GetObjectIndex() { return m_objectIndex; }

    // The objectPr element as read (its anchor and picture relation).
    internal ValueHolder2 GetObjectProperties() { return m_objectProperties; }
    internal void SetObjectProperties(ValueHolder2 value) { m_objectProperties = value; }

    // The relation id of the embedded part in the sheet's relations (made when the sheet is written).
    internal string GetRelationId() { return m_relationId; }
    internal void SetRelationId(string value) { m_relationId = value; }

    internal string GetRelationType() { return m_relationType; }
    internal void SetRelationType(string value) { m_relationType = value; }

    internal string GetContentType() { return m_contentType; }
    internal void SetContentType(string value) { m_contentType = value; }

    // The name of the embedded part (or of the storage inside the container).
    internal string GetStorageName() { return m_storageName; }
    internal void SetStorageName(string value) { m_storageName = value; }

    // The object's data is the whole container stream (written back as it is).
    internal bool GetIsContainer() { return m_isContainer; }
    internal void SetIsContainer(bool value) { m_isContainer = value; }

    internal Stream GetContainerStream() { return m_containerStream; }
    internal void SetContainerStream(Stream value) { m_containerStream = value; }

    internal void SetData(byte[] value) { m_data = value; }

    // The sheet's shape that shows the object: the one whose id the oleObject element gave.
    internal XlsShape GetShape()
    {
        IShapes shapes = m_sheet.Shapes;
        for (int i = 0; i < shapes.Count; i++)
        {
            XlsShape shape = shapes[i];
            if (shape != null && shape.ShapeId == m_formulaIndex)
                return shape;
        }
        return null;
    }
}
