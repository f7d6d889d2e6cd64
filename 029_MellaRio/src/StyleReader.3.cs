/*
 * Reads worksheet-level XML from a package into the sheet objects held by a ParseContext2.
 * ReadSheetProperties first calls LoadWorkbook, which works out the sheet's part path, picks or
 * creates a SheetModel, reads the sheet's optional relationship file and runs a PartLoader over
 * the part in two passes. It then hands matching child elements on to ReadChildElements. When the
 * loaded part's metadata names a further relationship, LoadPartFromPath opens that target and
 * imports it through a nested StyleReader. The other methods walk child elements or attributes and
 * act on those whose local names match keys from ExcelStyle.CellsColor.b.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;

using ExcelStyle=MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

#region Partially parses data from workbook level
internal partial class StyleReader
{
	#region Parsing methods

	#region Others

	/// <summary>
	/// Scans only direct element children, skipping text and comment nodes, and reads a value from
	/// each child whose local name matches; that value is then tested together with whether the
	/// context's almt() reports NodeKind2.Binding.
	/// </summary>
	private void ReadChildValues(XmlElement A_0, ParseContext2 A_1)
	{
		int i;

		for(i = 0; 
			i < A_0.ChildNodes.Count; i++)
		{
			if(!(A_0.ChildNodes[i] is XmlElement))
				continue;
			XmlElement elem = 
				(XmlElement)A_0.ChildNodes[i];

			if(elem.LocalName != ExcelStyle.CellsColor.b("", 9))
				continue;

			string value = ValueConverter4.adrv(elem, 
				ExcelStyle.CellsColor.b("", 9));

			if(value == ExcelStyle.CellsColor.b("", 9) && 
				A_1.almt() == NodeKind2.Binding)
			{
				SheetBinding binding = (SheetBinding)A_1.alms;
			}
		}
	}

	/// <summary>
	/// ReadAttributes runs on the child found by adru before the loop, so sheet settings are in
	/// place before any content is parsed; each matching child is then parsed into its own
	/// CellTextWriter, whose runs go into the AttributeList from fqm().
	/// </summary>
	private void LoadEmbeddedPart(XmlElement A_0, ParseContext2 A_1)
	{
		bool bAll = false;
		XmlNodeList childNodes;
		XmlElement obj1ref;
		string localName;

		AttributeList panesSettingsRecord = A_1.alms.fqm();
		XmlElement sheetViewElement = ValueConverter4.adru(A_0, 
			ExcelStyle.CellsColor.b("", 13));

		if(sheetViewElement != null)
		{
			ReadAttributes(sheetViewElement, A_1);
		}

		// bAll is true only for the first matching child and is cleared after it, so
		// PartLoader.rri receives true once and false for every later match.
		bAll = true;
		childNodes = A_0.ChildNodes;

		int i;
		for(i = 0; 
			i < childNodes.Count; i++)
		{
			if(!(childNodes[i] is XmlElement))
				continue;
			obj1ref = (XmlElement)childNodes[i];
			localName = obj1ref.LocalName;

			if(localName == ExcelStyle.CellsColor.b("", 13))
			{
				CellTextWriter sstable = new CellTextWriter();
				XmlTextReader rdr = 
					CreateReader(obj1ref);

				// Keeps whitespace nodes so that spaces inside the text reach PartLoader.rri
				// rather than being dropped by the reader.
				rdr.WhitespaceHandling = WhitespaceHandling.All;

				PartLoader.rri(rdr, 
					sstable, bAll);

				sstable.WriteHyperlinkRuns(panesSettingsRecord, 
					aywr.ahgx());

				if(bAll)
				{
					bAll = false;
				}
			}
		}
	}

	private void ReadAttributes(XmlElement A_0, ParseContext2 A_1)
	{
		XmlAttribute attr;
		AttributeList panesSettingsRecord = A_1.alms.fqm();
		ColumnSet2 sheetSettingsRecord = A_1.alms.fmk();
		XmlElement pageBreakSettingsElement;
		XmlAttributeCollection attrs= A_0.Attributes;

		// Each attribute is tested against the if/else chain in order and only the first matching
		// branch runs for it; attributes that match no key are ignored.
		for(int i=0; i<attrs.Count; i++)
		{
			attr = attrs[i];

			if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				sheetSettingsRecord.ajsz(ValueConverter4.adtl(attr.Value));
				sheetSettingsRecord.ajsx(false);
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				sheetSettingsRecord.ajsv(ValueConverter4.adtl(attr.Value));
				sheetSettingsRecord.ajsx(false);
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				sheetSettingsRecord.ajsx(ValueConverter4.adtl(attr.Value));
				sheetSettingsRecord.ajsx(false);
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				sheetSettingsRecord.ajsw(
					ValueConverter4.adtl(attr.Value));
				sheetSettingsRecord.ajsx(false);
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				A_1.alms.flw(
					ValueConverter4.adst(attr.Value));
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				A_1.alms.flt(
					ValueConverter4.adst(attr.Value));
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				panesSettingsRecord.kxc(
					ValueConverter4.adtr(attr.Value));
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				panesSettingsRecord.kxa(
					ValueConverter4.advm(attr.Value));
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				// kwu becomes true for any attribute value that differs from the compared key.
				panesSettingsRecord.kwu = 
					attr.Value != ExcelStyle.CellsColor.b("", 8);
			}
			else if(attr.LocalName == ExcelStyle.CellsColor.b("", 8))
			{
				panesSettingsRecord.kxa(
					ValueConverter4.adtl(attr.Value));
			}
		}

		// This runs after the attribute loop, so when the child element exists, ajsw(true)
		// replaces any value an attribute branch passed to ajsw.
		pageBreakSettingsElement = ValueConverter4.adru(A_0, 
			ExcelStyle.CellsColor.b("", 8));

		if(pageBreakSettingsElement != null)
		{
			sheetSettingsRecord.ajsw(true);
		}
	}

	#endregion

	private void LoadWorkbook(ParseContext2 A_0)
	{
		SheetModel es = null;
		WorkbookContext s = null;
		Hashtable rIsht = null;

		// The cache is keyed by A_0.almh; an entry that is not a Cell5 makes this cast throw
		// before any reader is opened.
		Cell5 sheetInfo = 
			(Cell5)this.ObjectCache[
			A_0.almh];

		XmlTextReader rdr = null;
		XmlTextReader subrdr = null;

		string sSheetName = null;

		// A path that starts with the prefix key loses exactly its first character; any other path
		// keeps only its file name, without directories, and gets the prefix key in front.
		if(sheetInfo.lwu.StartsWith(ExcelStyle.CellsColor.b("", 5)))
		{
			sSheetName = sheetInfo.lwu.Substring(1);
		}
		else
		{
			sSheetName = 
				ExcelStyle.CellsColor.b("", 5) + 
				Path.GetFileName(sheetInfo.lwu);
		}

		rdr = PackageLoader.OpenXmlReader(_styles, 
			sSheetName);
		es = null;
		s = aywo.anic;

		// Embedded sheets always get a fresh SheetModel tied to ownerPackage.apjs(). Otherwise
		// ChannelMode.Reuse takes the model at index 0 of arfa(), and any other mode creates one
		// and adds it there; in both of those cases es.apiw() is passed to arfy().atff.
		if(isEmbedded)
		{
			es = new SheetModel(s, ownerPackage.apjs());
			ownerPackage.apjs().atff((BorderSettings)es.apiw());
		}
		else
		{
			if(s.areb() == ChannelMode.Reuse)
			{
				es = s.arfa().ofg(0);
			}
			else
			{
				es = new SheetModel(s);
				s.arfa().off(es);
			}
			s.arfy().atff((BorderSettings)es.apiw());
		}

		es.apkb().nys();
		// A new PartMetadata is created on every load and records the sheet name in allg; from
		// here on A_0.alms points at es.apiw(), which the later methods in this file read.
		es.apgq = new PartMetadata();
		es.apgq.allg = sSheetName;
		A_0.alms = es.apiw();
		A_0.alms.fks = new BookOptions(true);
		A_0.almu();

		//get the relationships for this sheet if exists
		rIsht = null;
		string relsPath = 
			ExcelStyle.CellsColor.b("", 5) + 
			Path.GetFileName(sSheetName) + 
			ExcelStyle.CellsColor.b("", 5);

		if(_styles.fbb(relsPath, true) != -1)
		{
			subrdr = PackageLoader.OpenXmlReader(_styles, 
				relsPath);

			rIsht = RelationsReader.aqfl(subrdr);
			subrdr.Close();
		}

		PartLoader loader = new PartLoader(aywo.anim, aywo, 
			es, rIsht);

		// Each pass opens a fresh reader because an XmlTextReader moves forward only and cannot be
		// rewound; rrg runs on the first reader and rrh on the second, in that order.
		rdr = PackageLoader.OpenXmlReader(_styles,
			sSheetName);
		loader.rrg(rdr);
		rdr.Close();

		//very important!! second pass for the data
		rdr = PackageLoader.OpenXmlReader(_styles,
			sSheetName);
		loader.rrh(rdr);
		rdr.Close();

		aywr.ahfz.adxa(
			sSheetName);

		// allf is read only after both passes have run; a non-null value sends the sheet on to
		// LoadPartFromPath.
		if(es.apgq.allf != null)
		{
			LoadPartFromPath(es, sSheetName);
		}
	}

	private void LoadPartFromPath(SheetModel A_0, string A_1)
	{
		// For A_1 = "dir/sheet1.xml", fileName is "sheet1.xml" and folder is "dir/". Unlike the
		// part relationship file further down, this relationship file is opened without an fbb
		// check.
		string fileName = Path.GetFileName(A_1);
		string folder = A_1.Substring(0, A_1.Length - fileName.Length);
		string relsPath = 
			folder + ExcelStyle.CellsColor.b("", 6) + 
			fileName + ExcelStyle.CellsColor.b("", 6);

		XmlTextReader rdr = PackageLoader.OpenXmlReader(_styles, 
			relsPath);
		Hashtable rels = RelationsReader.aqfl(rdr);
		rdr.Close();

		string relId = A_0.apgq.allf;

		// A null or empty relationship table, or one without the relId stored in allf, throws
		// FormulaException3 with ErrorCode.InvalidFile and names the path.
		if(rels == null || rels.Count == 0)
		{
			throw new FormulaException3(ErrorCode.InvalidFile, 
				relsPath + ExcelStyle.CellsColor.b("", 6));
		}

		if(!rels.ContainsKey(relId))
		{
			throw new FormulaException3(ErrorCode.InvalidFile, 
				relsPath + ExcelStyle.CellsColor.b("", 6) + relId);
		}

		Cell5 targetInfo = (Cell5)rels[relId];
		// adru resolves the target's lwu against A_1, and the result is stored in allh before the
		// part is read.
		string partPath = ValueConverter4.adru(A_1, targetInfo.lwu);
		string partName = Path.GetFileName(partPath);
		folder = partPath.Substring(0, partPath.Length - partName.Length);
		string partRelsPath = 
			folder + ExcelStyle.CellsColor.b("", 6) + 
			Path.GetFileName(partPath) + ExcelStyle.CellsColor.b("", 6);
		A_0.apgq.allh = partPath;

		Hashtable partRels = null;
		if(_styles.fbb(partRelsPath, true) != -1)
		{
			rdr = PackageLoader.OpenXmlReader(_styles, 
				partRelsPath);
			partRels = RelationsReader.aqfl(rdr);
			rdr.Close();
		}

		ArchiveEntry targetPart = _styles.fcw(partPath);
		Stream stream = _styles.fcd(targetPart);
		XmlDocument doc = XmlHelper.LoadFromStream(stream);
		stream.Close();

		// The nested reader gets the same aywo and _styles, with A_0 as its sheet, plus the parsed
		// document and the part's relationships, which stay null when no relationship file exists;
		// its pendingItems go to apjt().atez only when there is at least one.
		StyleReader reader = new StyleReader(aywo, A_0, 
			doc, partRels, _styles);
		reader.ImportChildElements();

		if(reader.pendingItems.Count > 0)
		{
			A_0.apjt().atez(reader.pendingItems);
		}

		aywr.ahfz.adxa(partPath);
	}

	/// <summary>
	/// Parses the worksheet level data
	/// </summary>
	/// <param name="A_0"> The root to the worksheet xml content </param>
	/// <param name="A_1"> The parse context </param>
	private void ReadSheetProperties(XmlElement A_0, ParseContext2 A_1)
	{
		// LoadWorkbook must run first because it sets A_1.alms and gives it a new BookOptions in
		// fks, and the lines below write to both.
		LoadWorkbook(A_1);
		XmlElement node = A_0;

		// When almj is false, the data sits under a child element found by adru; when it is true,
		// A_0 itself is read.
		if(!A_1.almj)
		{
			node = ValueConverter4.adru(A_0,
				ExcelStyle.CellsColor.b("", 17));
		}

		A_1.alms.flp(ValueConverter4.adrv(node,
			ExcelStyle.CellsColor.b("", 17)));
		A_1.alms.fks.lxr =  ValueConverter4.adrv(node, 
			ExcelStyle.CellsColor.b("", 17));

		//iterate the children nodes
		XmlNodeList childNodes = node.ChildNodes;
		for(int i = 0; i < childNodes.Count; i++)
		{
			if(!(childNodes[i] is XmlElement))
				continue;
			XmlElement elem = 
				(XmlElement)childNodes[i];
			String localName = elem.LocalName;

			if(localName == ExcelStyle.CellsColor.b("", 17))
				ReadChildElements(elem, A_1);
		}

		// The two optional attributes are applied only when present, each converted with advo; if
		// the element or an attribute is absent, fnw or fnu is not called.
		if(!A_1.almj)
		{
			XmlElement propsElement = ValueConverter4.adru(A_0,
				ExcelStyle.CellsColor.b("", 17));

			if(propsElement != null)
			{
				string value = ValueConverter4.adrv(propsElement, 
					ExcelStyle.CellsColor.b("", 17));
				if(value != null)
					A_1.alms.fnw(ValueConverter4.advo(value));

				value = ValueConverter4.adrv(propsElement, 
					ExcelStyle.CellsColor.b("", 17));
				if(value != null)
					A_1.alms.fnu(ValueConverter4.advo(value));
			}
		}
	}

	private void ReadChildElements(XmlElement A_0, ParseContext2 A_1)
	{
		// Only direct element children with the matching local name reach ParseStyleElement, in
		// document order.
		for(int i = 0; 
			i < A_0.ChildNodes.Count; i++)
		{
			if(!(A_0.ChildNodes[i] is XmlElement))
				continue;
			XmlElement elem = 
				(XmlElement)A_0.ChildNodes[i];

			String localName = elem.LocalName;

			if(localName ==  ExcelStyle.CellsColor.b("", 2))
			{
				ParseStyleElement(elem, A_1);
			}
		}
	}

	private void ReadWorksheet(System.Xml.XmlElement A_0, ParseContext2 A_1)
	{
		XmlElement sheetElement = A_0;

		// Any exception from ReadResource ends the method without reporting it, and a null alms
		// afterwards does the same, so the sheet content is not read in either case.
		try
		{
			ReadResource(A_1);
		}
		catch
		{
			return;
		}

		if(A_1.alms == null)
		{
			return;
		}

		XmlElement ext = sheetElement;
		if(!A_1.almj)
		{
			ext = ValueConverter4.adru(sheetElement,
				ExcelStyle.CellsColor.b("", 4));
		}

		A_1.alms.flp(ValueConverter4.adrv(ext, 
			ExcelStyle.CellsColor.b("", 4)));
		A_1.alms.fks.lxr = ValueConverter4.adrv(ext, 
			ExcelStyle.CellsColor.b("", 4));

		for(int i = 0; 
			i < ext.ChildNodes.Count; i++)
		{
			if(!(ext.ChildNodes[i] is XmlElement))
				continue;
			XmlElement elem = 
				(XmlElement)ext.ChildNodes[i];

			String localName = elem.LocalName;

			// Each child element goes to at most one of the three handlers, the first whose key
			// matches its local name; children that match none are skipped.
			if(localName == ExcelStyle.CellsColor.b("", 4))
			{
				ParseChildElements(elem, A_1);
			}
			else if(localName == ExcelStyle.CellsColor.b("", 4))
			{
				ReadStyleChildren(elem, A_1);
			}
			else if(localName == ExcelStyle.CellsColor.b("", 4))
			{
				ParseSheetFlags(elem, A_1);
			}
		}
	}
	#endregion
}

#endregion
