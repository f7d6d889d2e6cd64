/*
 * Serializes one worksheet part as XML through an XmlTextWriter. The constructor pulls the
 * workbook, sheet context and string table from the SheetPartWriter and sizes a formula cache.
 * WriteWorksheetXml then opens the document and root element and calls the section writers in a
 * fixed order, because the output order of the child elements is the order of these calls. It
 * finishes by handing off to PropertiesWriter, closing the root and flushing. Most
 * collection-based section writers write nothing, not even their wrapper element, when their
 * source is null or empty.
 */
using System;
using System.Xml;
using System.Collections;
internal partial class SheetXmlWriter8
{
private Workbook3 context;
private SheetContext sheetContext;
private SheetPartWriter partWriter;
private StyleSheetBuilder stringTable;
private Hashtable formulaCache;
private bool isFormulaMode;
private ArrayList pendingItems;
private OptionsWrapper sheetOptions;
private string currentText = "";
internal StylesheetWriter extensions;
private int columnIndex;
internal SheetXmlWriter8(SheetPartWriter source, StyleSheetBuilder builder,OptionsWrapper options)
{
// The cache capacity comes from sheetContext.jsq().aeas(0) only when that value is positive.
// Otherwise the default constructor is used, since a negative capacity would make Hashtable throw.
partWriter=source;context=source.Formatter;sheetContext=source.Source;stringTable=builder;if(sheetContext.jsq().aeas(0)<=0)formulaCache=new System.Collections.Hashtable();else
formulaCache=new System.Collections.Hashtable(sheetContext.jsq().aeas(0));sheetOptions=options;isFormulaMode=options.IsEnabled();pendingItems=new ArrayList();}
internal void WriteWorksheetXml(System.Xml.XmlTextWriter writer)
{
// WriteCustomAttributes must run straight after WriteStartElement. XmlTextWriter throws if an
// attribute is written after child content has started.
writer.WriteStartDocument(true);writer.WriteStartElement("calcChain");WriteCustomAttributes(writer);WriteSheetHeader(writer);WriteViewSettings(writer);WriteRowElements(writer);
WriteSheetFormatProperties(writer);WriteRows(writer);WriteSheetData(writer);WriteOptionElements(writer);WriteAttributeGroup(writer);
// The item is written only when juj() reports a count above zero.
if(sheetContext.juj()>0)WriteItem(writer,sheetContext.jui());
WriteRawContent(writer);WriteDataValueElements(writer);WriteRecords(writer);WriteSections(writer);
WriteSheet(writer);WriteEntries(writer);WriteTrailingElements(writer);WriteRichTextRuns(writer);WriteRowBreaks(writer);
// Each of these four elements appears only when its source string is non-null, and that string is
// written verbatim as the count attribute.
if(partWriter.StringTable.aeyv!=null){writer.WriteStartElement("extLst");writer.WriteAttributeString("count",partWriter.StringTable.aeyv);writer.WriteEndElement();}
if(partWriter.Drawings.ivj!=null){writer.WriteStartElement("hyperlinks");writer.WriteAttributeString("count",partWriter.Drawings.ivj);writer.WriteEndElement();}
if(partWriter.Pictures.ivj!=null){writer.WriteStartElement("dataValidations");writer.WriteAttributeString("count",partWriter.Pictures.ivj);writer.WriteEndElement();}
if(partWriter.aexp!=null){writer.WriteStartElement("tableParts");writer.WriteAttributeString("count",partWriter.aexp);writer.WriteEndElement();}
WriteSheetEntries(writer);WriteLinkEntries(writer);WriteRawRecords(writer);WriteNamedRanges(writer);
// Passing this lets PropertiesWriter read this writer's state while writing the final section.
WriteSheetProperties(writer,this);
// Flush pushes any buffered output to the underlying stream before the caller uses it.
writer.WriteEndElement();writer.WriteEndDocument();writer.Flush();}
private void WriteRichTextRuns(System.Xml.XmlTextWriter writer)
{
RichTextRunList runs=sheetContext.jrs;
if(runs==null||runs.Count==0)return;
bool hasRanges=false;
// Pre-scans the runs so that cFRules is not written empty. For example, three runs that all have
// empty aybu lists produce no output at all.
for(int i=0;i<runs.Count;i++){RichTextRun run=runs[i];if(run.aybu!=null&&run.aybu.Count!=0){hasRanges=true;break;}}
if(!hasRanges)return;
writer.WriteStartElement("cFRules");
for(int i=0;i<runs.Count;i++){RichTextRun run=runs[i];
if(run.aybu==null||run.aybu.Count==0)continue;
// The id is built from the run's whole aybu list, from index 0 through Count.
writer.WriteStartElement("tableColumn");writer.WriteAttributeString("id",CellTokenMapper.aknf(run.aybu,0,run.aybu.Count));
// Each attribute below is written only when aybw returns false for its flag. Every value is "1"
// except type, which is "dataBar".
if(!run.aybw(RunFlags.Stroke))writer.WriteAttributeString("stroke","1");
if(!run.aybw(RunFlags.Fill))writer.WriteAttributeString("fill","1");
if(!run.aybw(RunFlags.DataBar))writer.WriteAttributeString("type","dataBar");
if(!run.aybw(RunFlags.IconId))writer.WriteAttributeString("iconId","1");
if(!run.aybw(RunFlags.Pivot))writer.WriteAttributeString("pivot","1");
if(!run.aybw(RunFlags.CustomIconId))writer.WriteAttributeString("customIconId","1");
if(!run.aybw(RunFlags.CustomIcons))writer.WriteAttributeString("customIcons","1");
if(!run.aybw(RunFlags.CfRule))writer.WriteAttributeString("cfRule","1");
writer.WriteEndElement();}
writer.WriteEndElement();}
private void WriteCustomAttributes(System.Xml.XmlTextWriter writer)
{
// The uid source depends on readiness: CachedValue2 when IsReady is false, akna otherwise.
if(!CellTokenMapper.IsReady)writer.WriteAttributeString("xr:uid",CellTokenMapper.CachedValue2);
else writer.WriteAttributeString("xr:uid",CellTokenMapper.akna);
// Declares the r prefix so that relationship-qualified attributes later in the document resolve.
writer.WriteAttributeString("xmlns","r",null,@"http://schemas.openxmlformats.org/officeDocument/2006/relationships");
if(sheetContext.jrn==null)return;
if(sheetContext.jrn.avpw.Count<=0)return;
// Extra attributes are copied in list order. Any item that is not an AttributeInfo throws
// InvalidCastException.
foreach(object a in sheetContext.jrn.avpw){AttributeInfo b=(AttributeInfo)a;writer.WriteAttributeString(b.njy,b.njz);}}
private void WriteSheetProperties(XmlTextWriter writer, SheetXmlWriter8 owner)
{
var a=new PropertiesWriter(partWriter);
a.gmt(writer,owner);}
private void WriteRawContent(XmlTextWriter writer)
{
// WriteRaw inserts the text unescaped, so avpu must already be well-formed XML for the output to
// parse.
if(sheetContext.jrn!=null&&sheetContext.jrn.avpu!=null)writer.WriteRaw(sheetContext.jrn.avpu);}
private void WriteRowBreaks(System.Xml.XmlTextWriter writer)
{
int count=partWriter.aexs.Count;
if(count==0)return;
writer.WriteStartElement("mergeCells");
// Writes one mergeCell per aexs entry, using the entry's title as ref and its contentType as t.
for(int i=0;i<count;i++){BinaryPart d=(BinaryPart)partWriter.aexs[i];writer.WriteStartElement("mergeCell");writer.WriteAttributeString("ref",d.title);
writer.WriteAttributeString("t",null,d.contentType);writer.WriteEndElement();}
writer.WriteEndElement();}
private void WriteNamedRanges(System.Xml.XmlTextWriter writer)
{
if(partWriter.aext.Count==0)return;
writer.WriteStartElement("watches");
// Writes one cellWatch per value in aext; the keys are not used.
foreach(string a in partWriter.aext.Values){writer.WriteStartElement("cellWatch");writer.WriteAttributeString("r",null,a);writer.WriteEndElement();}
writer.WriteEndElement();}
private void WriteSheetEntries(XmlTextWriter writer)
{
ArrayList a=partWriter.SharedEntries;int count=a.Count;
if(count==0)return;
writer.WriteStartElement("dataConsolidate");
for(int i=0;i<count;i++){CellContext3 d=(CellContext3)a[i];this.WriteSheetEntry(writer,d);}
writer.WriteEndElement();}
private void WriteSheetEntry(XmlTextWriter writer, CellContext3 entry)
{
writer.WriteStartElement("dataConsolidateItem");
if(entry.aeyp.ahhy()!=null)writer.WriteAttributeString("sheet",entry.aeyp.ahhy());
if(entry.aeyp.ahid())writer.WriteAttributeString("sumOnColumn","1");
// The function attribute and the nested useFirstColumn flag are written only when ahic() is true.
if(entry.aeyp.ahic()){writer.WriteAttributeString("function",entry.aeyp.ahis());
if(entry.aeyp.ahix())writer.WriteAttributeString("useFirstColumn","1");}
if(entry.aeyq!=null)writer.WriteAttributeString("sumOnRow",entry.aeyq);
if(entry.aeyr!=null)writer.WriteAttributeString("refersTo",null,entry.aeyr);
writer.WriteEndElement();}
private void WriteLinkEntries(System.Xml.XmlTextWriter writer)
{
if(sheetContext.jrn==null)return;
if(sheetContext.jrn.avpz.Count==0)return;
writer.WriteStartElement("sortState");
ArrayList a=sheetContext.jrn.avpz;
for(int i=0;i<a.Count;i++){ColumnSpan2 b=(ColumnSpan2)a[i];
writer.WriteStartElement("sortCondition");writer.WriteAttributeString("ref",b.avqn);
// The descending and sortBy attributes are written on every sortCondition.
writer.WriteAttributeString("descending",null,b.avqq);writer.WriteAttributeString("sortBy",b.avqo);
writer.WriteEndElement();}
writer.WriteEndElement();}
}
