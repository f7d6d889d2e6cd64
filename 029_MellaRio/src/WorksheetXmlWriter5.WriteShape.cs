/*
 * Writes spreadsheet drawing and external-workbook markup. WriteShape emits one anchor element per
 * shape: a shape-type attribute, two cell anchors, any stored type streams, then an
 * alternate-content block when the shape has XML streams, blob streams or child shapes.
 * CheckChartNecessary scans a shape collection for alternate content. SelectExternalRelations
 * chooses how an external workbook reference is written and hands regular links to
 * BuildExternalRelations, which creates the workbook relation and writes the external book
 * element.
 */
#region Namespaces

using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

#endregion

internal partial class WorksheetXmlWriter5
{
    /// <summary>
    /// netAnchor indexes this shape's entries in the worksheet's alternate contents, which are
    /// stored two per shape, so it is doubled below; for example, netAnchor 3 selects entries 6 and
    /// 7.
    /// </summary>
    internal void WriteShape(XmlWriter writer, XlsShape shape, WorksheetPartWriter info, RelationsCollection relations,
        int netAnchor)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        if (shape == null)
            throw new ArgumentNullException(g_strShape);

        if (info == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        shape.GetType();
        writer.WriteStartElement(Names.Anchor, Namespaces.Sheet);

        //取得Shape类型名
        ShapeXmlWriter anchor = new ShapeXmlWriter();
        // The attribute must come before any child element, because XmlWriter accepts attributes
        // only while the start tag is still open.
        writer.WriteAttributeString(Names.ShapeType, ShapeXmlWriter.GetName(shape));
        // The first anchor is the top-left corner and the second is the bottom-right corner, each
        // given as a cell plus an offset inside that cell.
        anchor.WriteCellAnchor(writer, Namespaces.Sheet, shape.LeftColumn,
            shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 3));
        anchor.WriteCellAnchor(writer, Namespaces.Sheet, shape.RightColumn,
            shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 3));

        // Type streams are copied through SerializeStream ahead of any alternate content.
        if (shape.typeStreams != null)
        {
            for (int i = 0; i < shape.typeStreams.Count; i++)
                this.SerializeStream(writer, shape.typeStreams[i]);
        }

        if (shape.xmlStreams != null || shape.blobStreams != null || shape.ChildShapes.Count > 0)
        {
            writer.WriteStartElement(Names.AlternateContent, MarkupCompatibilityNamespace);
            netAnchor *= 2;

            // The shape's own pair is used when its first index is in range; otherwise the first
            // pair is the fallback when at least two entries exist, and with neither, nothing from
            // the worksheet is written.
            if (this.GetCurrentWorksheet().AlternateContents != null
                && netAnchor < this.GetCurrentWorksheet().AlternateContents.Count)
            {
                this.SerializeStream(writer, this.GetCurrentWorksheet().AlternateContents[netAnchor]);
                this.SerializeStream(writer, this.GetCurrentWorksheet().AlternateContents[netAnchor + 1]);
            }
            else if (this.GetCurrentWorksheet().AlternateContents != null
                && 1 < this.GetCurrentWorksheet().AlternateContents.Count)
            {
                this.SerializeStream(writer, this.GetCurrentWorksheet().AlternateContents[0]);
                this.SerializeStream(writer, this.GetCurrentWorksheet().AlternateContents[1]);
            }

            // Key -1 in relationIndexMap lists the child-shape indices of pictures written before
            // any XML stream; key i lists pictures written right after XML stream i. Each picture
            // gets its relation id from GetRelationId before it is serialized.
            if (shape.relationIndexMap != null && shape.relationIndexMap.ContainsKey(-1))
            {
                List<int> listIndexes = shape.relationIndexMap[-1];
                for (int i = 0; i < listIndexes.Count; i++)
                {
                    XlsBitmapShape bitmapShape = shape.ChildShapes[listIndexes[i]] as XlsBitmapShape;
                    ShapeXmlWriter3 readerWriter = null;
                    // Helpers are looked up by the child's runtime type, so a child with no
                    // registered helper is skipped.
                    if (this.m_hashShapeHelpers.TryGetValue(shape.ChildShapes[listIndexes[i]].GetType(), out readerWriter))
                    {
                        PictureShapeSerializer pictureWriter = (PictureShapeSerializer)readerWriter;
                        string strRelId = pictureWriter.GetRelationId(info, bitmapShape, relations);
                        pictureWriter.SerializePicture(writer, bitmapShape, strRelId,
                            info, Namespaces.Sheet);
                    }
                }
            }

            // For each chart child, SerializeChart writes the chart part and returns its relation
            // id and path. The prolog references that id, then the chart's own relations file is
            // written at the path minus its first character.
            for (int i = 0; i < shape.ChildShapes.Count; i++)
            {
                if (shape.ChildShapes[i] is XlsChartShape)
                {
                    XlsChartShape chartShape = (XlsChartShape)shape.ChildShapes[i];
                    XlsChart chart = chartShape.ChartObject;
                    ChartShapeWriter chartWriter = new ChartShapeWriter();
                    string strChartPath;
                    string strRelId = chartWriter.SerializeChart(info, chart, out strChartPath);
                    chartWriter.SerializeProlog(writer, chartShape, strRelId, info, true);
                    info.WriteRelationsFile(chart.Relations, strChartPath.Substring(1));
                }
            }

            if (shape.xmlStreams != null)
            {
                for (int i = 0; i < shape.xmlStreams.Count; i++)
                {
                    this.SerializeStream(writer, shape.xmlStreams[i]);
                    if (shape.relationIndexMap != null && shape.relationIndexMap.ContainsKey(i))
                    {
                        List<int> listIndexes = shape.relationIndexMap[i];
                        for (int j = 0; j < listIndexes.Count; j++)
                        {
                            XlsBitmapShape bitmapShape = shape.ChildShapes[listIndexes[j]] as XlsBitmapShape;
                            ShapeXmlWriter3 readerWriter = null;
                            if (this.m_hashShapeHelpers.TryGetValue(shape.ChildShapes[listIndexes[j]].GetType(), out readerWriter))
                            {
                                PictureShapeSerializer pictureWriter = (PictureShapeSerializer)readerWriter;
                                string strRelId = pictureWriter.GetRelationId(info, bitmapShape, relations);
                                pictureWriter.SerializePicture(writer, bitmapShape, strRelId,
                                    info, Namespaces.Sheet);
                            }
                        }
                    }
                }
            }

            // Extra streams come last, after every XML stream and its pictures.
            if (shape.extraStreams != null)
            {
                foreach (Stream stream in shape.extraStreams)
                    this.SerializeStream(writer, stream);
            }

            // Closes the alternate-content element opened above.
            writer.WriteEndElement();
        }

        // Every shape gets an empty child-shapes element, written just before its anchor element
        // is closed.
        writer.WriteElementString(XmlSerializationHelper.ChildShapes, Namespaces.Sheet, string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true at the first shape with alternate content enabled, and false when none has it,
    /// including an empty collection.
    /// </summary>
    public static bool CheckChartNecessary(IShapes shapes)
    {
        foreach (XlsShape shape in shapes)
        {
            if (shape.EnableAlternateContent)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The checks run in order: add-in functions and internal references produce no relations, OLE
    /// links go to WriteExternalLink, and all other workbooks go to BuildExternalRelations.
    /// </summary>
    public RelationsCollection SelectExternalRelations(
        XmlWriter writer, XlsExternWorkbook externalWorkbook)
    {
        if (externalWorkbook.IsAddInFunctions)
            return null;

        if (externalWorkbook.IsInternalReference)
            return null;

        if (externalWorkbook.IsOleLink)
            return WriteExternalLink(writer, externalWorkbook);

        return BuildExternalRelations(writer, externalWorkbook);
    }

    public RelationsCollection BuildExternalRelations(
        XmlWriter writer, XlsExternWorkbook externalWorkbook)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        if (externalWorkbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        if (externalWorkbook.IsInternalReference)
            return null;

        if (externalWorkbook.IsAddInFunctions)
            return null;

        RelationsCollection relations = new RelationsCollection();
        // A single relation id is generated for the workbook; the relation element written below
        // refers to it.
        string strWorkBookId = relations.GenerateRelationId();
        string strPath = workbook.DecodeName(externalWorkbook.URL);

        bool bExistFile = true;

        bool bIsRelativePath;
        // A path that matches the prefix check counts as absolute; any other path counts as
        // relative unless it starts with '/'.
        if (strPath.StartsWith(RecordTableEnumerator.b("", 13))
            || strPath.StartsWith(RecordTableEnumerator.b("", 13)))
            bIsRelativePath = false;
        else
            bIsRelativePath = !(strPath[0] == '/');

        if (bIsRelativePath)
        {
            // Existence is tested on disk only for relative paths that fail both marker checks;
            // every other path is treated as existing, and an existing relative path is given a
            // leading backslash.
            if (!strPath.Contains(RecordTableEnumerator.b("", 13))
                && !strPath.StartsWith(RecordTableEnumerator.b("", 13)))
                bExistFile = File.Exists(strPath);

            if (bExistFile)
                strPath = Names.BackSlash + strPath;
        }

        // The location type follows the existence result: Namespaces.Dom when the file exists,
        // Namespaces.Top when it does not.
        string strLocationType;
        if (bExistFile)
            strLocationType = Namespaces.Dom;
        else
            strLocationType = Namespaces.Top;

        // The relation is stored under the generated id with the path, the location type and a
        // true flag, and the collection is returned to the caller.
        relations[strWorkBookId] = new NamedFlag(strPath, strLocationType, true);

        writer.WriteStartElement(Names.ExternBook, Namespaces.Main);
        writer.WriteStartElement(Names.Relation);
        writer.WriteAttributeString(Names.Id, Namespaces.R, strWorkBookId);

        // Sheet names, extern names and worksheet entries are written in this order inside the
        // relation element, before both elements are closed.
        this.WriteSheetNames(writer, externalWorkbook);
        this.WriteExternNames(writer, externalWorkbook);
        this.WriteWorksheetEntries(writer, externalWorkbook);
        writer.WriteEndElement();//Names.Relation
        writer.WriteEndElement();//Names.ExternBook
        return relations;
    }
}
