 /*
  * Serializes an external-workbook link and several worksheet-level XML elements through a
  * caller-supplied XmlWriter. WriteExternalLink builds a new RelationsCollection holding one
  * relation to the linked file, writes a small XML document that refers to that relation's id, and
  * returns the collection to the caller. The shape, legacy-drawing and OLE-object writers share
  * the worksheet's DataHolder relations: they reuse a relation id already stored there, or
  * generate one and register it with a null target, and then emit an element carrying that id. The
  * sheet-name, extern-name and worksheet-entry writers emit their container element only when
  * there is at least one item.
  */
 using System;
 using System.Collections.Generic;
 using System.IO;
 
 using Spire.License;
 using MellaRio;
 using MellaRio.Core;
 using MellaRio.Core.Spreadsheet;
 using MellaRio.Core.Spreadsheet.Collections;
 using MellaRio.Core.Spreadsheet.Shapes;
 using MellaRio.Core.Spreadsheet.XmlSerialization;
 
 internal partial class WorksheetXmlWriter5
 {
         /// <summary>
         /// Rejects null arguments, then derives the relation target from the workbook's decoded
         /// URL and picks one of two relation types depending on whether the target is treated as
         /// an existing file. The returned collection holds the single relation whose id is written
         /// into the XML below.
         /// </summary>
         public RelationsCollection WriteExternalLink(System.Xml.XmlWriter A_0, XlsExternWorkbook A_1)
         {
             if (A_0 == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0x10));
             if (A_1 == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0x10));
             RelationsCollection relsCollection = null;
             string id = null;
             string filename = null;
             bool exists = false;
             bool flag = false;
             relsCollection = new RelationsCollection();
             id = relsCollection.GenerateRelationId();
             // The name is decoded through this writer's workbook field, not through the A_1
             // parameter.
             filename = workbook.DecodeName(A_1.URL);
             exists = true;
             // A name counts as a candidate path only if it starts with neither of the two
             // prefixes and its first character is not '/'. Otherwise it is kept unchanged and
             // exists stays true.
             flag = !filename.StartsWith(RecordTableEnumerator.DecodeString("", 0x10))
                 && !filename.StartsWith(RecordTableEnumerator.DecodeString("", 0x10))
                 && filename[0] != '/';
             if (flag)
             {
                 // The disk check runs only when the name lacks one marker and does not start with
                 // another. For other candidate paths, exists keeps its initial true and the
                 // prefix is still added. When File.Exists returns false, the name stays
                 // unprefixed and the other relation type is chosen.
                 if (!filename.Contains(RecordTableEnumerator.DecodeString("", 0x10))
                     && !filename.StartsWith(RecordTableEnumerator.DecodeString("", 0x10)))
                     exists = File.Exists(filename);
                 if (exists)
                     filename = RecordTableEnumerator.DecodeString("", 0x10) + filename;
             }
             string type = exists ? RecordTableEnumerator.DecodeString("", 0x10) : RecordTableEnumerator.DecodeString("", 0x10);
             // Stored under the generated id, so the id attribute written below resolves to this
             // entry in the returned collection.
             relsCollection[id] = new NamedFlag(filename, type, true);
 
             // Passing true makes the XML declaration standalone.
             A_0.WriteStartDocument(true);
             A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 0x10), RecordTableEnumerator.DecodeString("", 0x10));
             A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 0x10));
             A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 0x10), RecordTableEnumerator.DecodeString("", 0x10), null, RecordTableEnumerator.DecodeString("", 0x10));
             A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 0x10), RecordTableEnumerator.DecodeString("", 0x10), id);
             A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 0x10), A_1.ProgramId);
             A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 0x10));
             A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 0x10));
             A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 0x10), RecordTableEnumerator.DecodeString("", 0x10));
             A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 0x10), RecordTableEnumerator.DecodeString("", 0x10));
             A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 0x10), RecordTableEnumerator.DecodeString("", 0x10));
             // The four end calls close, innermost first, the element with three fixed attributes,
             // its parent, the element carrying the relation id and ProgramId, and the root.
             A_0.WriteEndElement();
             A_0.WriteEndElement();
             A_0.WriteEndElement();
             A_0.WriteEndElement();
             return relsCollection;
         }
 
         /// <summary>
         /// Writes one tree table per external worksheet, in the order of the Worksheets
         /// collection's Values, inside a single wrapper element. When a sheet has
         /// AdditionalAttributes, that same dictionary is passed on and receives the index entry;
         /// otherwise a fresh dictionary is used for that sheet only.
         /// </summary>
         private void WriteWorksheetEntries(System.Xml.XmlWriter A_0, XlsExternWorkbook A_1)
	 {
	 	Dictionary<string, string> attrs = null;
	 	int cnt = A_1.Worksheets.Count;
	 	if (cnt <= 0)
	 		return;
	 	
	 	A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 1));
	 	for(int i = 0; i < cnt; i++)
	 	{
			XlsExternWorksheet _sheet = A_1.Worksheets.Values[i];
			attrs = _sheet.AdditionalAttributes;
			if (attrs == null)
				attrs = new Dictionary<string, string>();
			// Assigning by key overwrites any earlier index entry, so writing the same sheet again
			// does not add a duplicate.
			attrs[RecordTableEnumerator.DecodeString("", 1)] = _sheet.Index.ToString();
			
			WriteTreeTable(A_0, _sheet.CellRecords, null, RecordTableEnumerator.DecodeString("", 1), attrs, false);
	 	}
	 	A_0.WriteEndElement();
	}
 
         /// <summary>
         /// Uses SheetNumber rather than a collection count and asks GetSheetName for each
         /// position. With SheetNumber 3, for example, three child elements are written for indices
         /// 0, 1 and 2, each holding one name attribute.
         /// </summary>
         private void WriteSheetNames(System.Xml.XmlWriter A_0, XlsExternWorkbook A_1)
         {
             int i;
             string str;
             int count = A_1.SheetNumber;
             if (count <= 0)
                 return;
             A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 0x13));
             for (i = 0; i < count; i++)
             {
                 str = A_1.GetSheetName(i);
                 A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 0x13));
                 A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 0x13), str);
                 A_0.WriteEndElement();
             }
             A_0.WriteEndElement();
         }
 
         /// <summary>
         /// Wraps the extern names in one element, visiting them by position through GetEntryAt. An
         /// empty collection writes nothing at all.
         /// </summary>
         private void WriteExternNames(System.Xml.XmlWriter outerWriter, XlsExternWorkbook workbook)
         {
             if (outerWriter == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));
             if (workbook == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));
             ExternNameCollection names = workbook.ExternNames;
             int cnt = names.Count;
             if (cnt > 0)
             {
                 outerWriter.WriteStartElement(RecordTableEnumerator.DecodeString("", 11));
                 for (int i = 0; i < cnt; i++)
                     WriteExternName(outerWriter, names.GetEntryAt(i));
                 outerWriter.WriteEndElement();
             }
 
         }
 
         /// <summary>
         /// Writes one element per extern name, with the name always present and a second attribute
         /// only when ReservedHigh is nonzero. A zero value is therefore omitted rather than
         /// written as "0".
         /// </summary>
         private void WriteExternName(System.Xml.XmlWriter outerWriter, ExternName name)
         {
             if (outerWriter == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 15));
             if (name == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 15));
             ExternNameRecord desc = name.Record;
             outerWriter.WriteStartElement(RecordTableEnumerator.DecodeString("", 15));
             outerWriter.WriteAttributeString(RecordTableEnumerator.DecodeString("", 15), name.Name);
             if (desc.ReservedHigh() != 0)
                 outerWriter.WriteAttributeString(RecordTableEnumerator.DecodeString("", 15), desc.ReservedHigh().ToString());
             outerWriter.WriteEndElement();
         }
 
         private void WriteShapes(System.Xml.XmlWriter A_0, XlsWorksheet A_1)
         {
             if (A_0 == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 7));
             if (A_1 == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 7));
             string drawingName;
             WorksheetPartWriter holder = null;
             // Counts only shapes that are neither VML shapes nor autofilters. For example, 5
             // shapes with 3 VML shapes and 2 autofilters leaves 0, so the element is written only
             // if CheckChartNecessary returns true.
             if (A_1.Shapes.Count - A_1.VmlShapesCount - A_1.AutoFilters.Count <= 0 && !CheckChartNecessary(A_1.Shapes))
                 return;
 
             holder = A_1.DataHolder;
 
             drawingName = holder.GetChartRelationId();
             if (drawingName == null)
             {
                 // The new id is saved through SetChartRelationId, so a later call reuses it
                 // instead of generating another. It is registered in the holder's relations with
                 // a null target.
                 holder.SetChartRelationId(drawingName = holder.GetRelations().GenerateRelationId());
                 holder.GetRelations()[drawingName] = null;
             }
             A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 7));
             A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 7), RecordTableEnumerator.DecodeString("", 7), drawingName);
             A_0.WriteEndElement();
         }
 
         /// <summary>
         /// Follows the same reuse-or-generate pattern as WriteShapes, but keys off HasVmlShapes
         /// and the holder's drawing relation id. It also accepts any XlsWorksheetBase.
         /// </summary>
         internal void WriteLegacyDrawing(System.Xml.XmlWriter A_0, XlsWorksheetBase A_1)
         {

             if (A_0 == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));
             if (A_1 == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));
 
             string drawingName;
             WorksheetPartWriter holder = null;
 
             if (!A_1.HasVmlShapes)
                 return;
             else holder = A_1.DataHolder;
             drawingName = holder.GetDrawingRelationId();
             if (drawingName == null)
             {
                 holder.SetDrawingRelationId(drawingName = holder.GetRelations().GenerateRelationId());
                 holder.GetRelations()[drawingName] = null;
             }
             A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 11));
             A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 11), RecordTableEnumerator.DecodeString("", 11), drawingName);
             A_0.WriteEndElement();
         }
 
         /// <summary>
         /// Writes nothing unless HasOleObjects is set and the collection is non-empty. Each object
         /// gets a child element with its prog id and shape id. Embedded objects also carry a
         /// relation id, and linked objects carry a link reference and an update mode.
         /// </summary>
         private void WriteOleObjects(System.Xml.XmlWriter A_0, XlsWorksheet A_1)
         {
             if (A_0 == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
             if (A_1 == null)
                 throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
             if (!A_1.HasOleObjects)
                 return;
             if (A_1.OleObjects.Count == 0)
                 return;
 
             string id = null;
             WorksheetPartWriter dataHolder = A_1.DataHolder;
 
             A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 12));
             OleObjectCollection _objects = (OleObjectCollection)A_1.OleObjects;
             int i = 0;
             int cnt = _objects.Count;
             for (; i < cnt; i++)
             {
                 OleObject _obj = (OleObject)_objects[i];
 
                 if (_obj.GetOleLinkType() == MellaRio.OleLinkType.Embed)
                 {
                     id = _obj.GetRelationId();
                     if (id == null)
                     {
                         // A generated id is stored on the object, so the next write reuses it.
                         id = dataHolder.GetRelations().GenerateRelationId();
                         _obj.SetRelationId(id);
                     }
                     // Runs for every embedded object, even when its id already existed, so the id
                     // is present in the holder's relations each time the objects are written.
                     dataHolder.GetRelations()[id] = null;
                 }
 
                 A_0.WriteStartElement(RecordTableEnumerator.DecodeString("", 12));
                 A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 12), OleObjectTypeMapper.GetProgId(_obj.GetObjectType()));
 
                 if (_obj.GetDisplayAspect() == MellaRio.DVAspect.DVASPECT_ICON)
                 {
                     // Only the icon aspect is written, so other aspects are left out. Calling
                     // ToString on the enum value yields its member name.
                     A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 12), ((object)_obj.GetDisplayAspect()).ToString());
                 }
 
                 if (_obj.GetOleLinkType() == MellaRio.OleLinkType.Link)
                 {
                     // The object index is zero-based, but the link reference is one-based, so
                     // index 0 is formatted as 1.
                     int index = _obj.GetObjectIndex() + 1;
 
                     string linkStr = string.Format(RecordTableEnumerator.DecodeString("", 12), index);
 
                     A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 12), linkStr);
 
                     // Icon-aspect links get one update-mode value and all other links get the
                     // second.
                     string updateMode = _obj.GetDisplayAspect() == MellaRio.DVAspect.DVASPECT_ICON
                         ? RecordTableEnumerator.DecodeString("", 12)
                         : RecordTableEnumerator.DecodeString("", 12);
                     A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 12), updateMode);
                 }
 
                 A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 12), (_obj.GetShape() as XlsShape).ShapeId.ToString());
 
                 // This id is the one obtained in the embed branch above for this same object.
                 if (_obj.GetOleLinkType() == MellaRio.OleLinkType.Embed)
                     A_0.WriteAttributeString(RecordTableEnumerator.DecodeString("", 12), RecordTableEnumerator.DecodeString("", 12), id);
 
                 A_0.WriteEndElement();
             }
 
             A_0.WriteEndElement();
         }
 }
