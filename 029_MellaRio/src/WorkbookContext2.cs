/*
 * Holds the lookup tables and named expressions used while processing one workbook. The
 * constructor creates every table empty and reads the default row height from the owner's sheets.
 * Named entries are stored as ExpressionWriter objects and rendered on request.
 */
using System.Collections;
using System.Xml;
using MellaRio;


internal partial class WorkbookContext2{internal  double DefaultRowHeight;internal Workbook2 Owner ;internal Hashtable IndexTable ;internal Hashtable LookupTable ;internal Hashtable Entries ;    internal Hashtable BorderTable ;internal Hashtable FillTable ;internal Hashtable
StyleTable ;internal Hashtable NumberFormatTable ;internal Hashtable NameTable ;internal RecordTable6 Options ;    internal Hashtable RelationTable;internal Hashtable ReferenceTable ;internal ArrayList SheetList ;internal LookupTables2 Palette ;internal string Label="";
/// <summary>
/// Returns null for an unknown name; otherwise the entry renders itself and receives the whole
/// Entries table as an argument.
/// </summary>
internal Hashtable CacheTable ;internal string GetEntry(string name){ExpressionWriter entry =(ExpressionWriter)Entries[name];if(entry==null){return null;}
// Hashtable.Add throws on a duplicate or null name, so each name can be added only once.
return entry.Render(Entries);}internal void AddEntry(string name,string expression,ArrayList arguments){    Entries.Add(name,new ExpressionWriter(expression,arguments));}internal WorkbookContext2 (Workbook2 owner){Owner =owner;
DefaultRowHeight =Owner.Sheets().rii();IndexTable =new Hashtable();LookupTable =new Hashtable();BorderTable =new Hashtable();Entries =new Hashtable();StyleTable =new Hashtable();NumberFormatTable =new Hashtable();NameTable =new Hashtable();RelationTable =new Hashtable();FillTable =new Hashtable();ReferenceTable =new Hashtable();SheetList =new ArrayList();  Palette=new LookupTables2();CacheTable=new Hashtable();}}
