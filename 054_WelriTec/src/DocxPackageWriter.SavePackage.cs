/*
 * Builds one package part in memory: a namespace map is looked up, a writer is bound to a
 * MemoryStream, and entries are appended in a fixed order that depends on the writer's flags and
 * on the document's macro, template, custom XML, glossary and property settings. After the writer
 * is finished, the stream is added to the archive as a single entry, so every write must come
 * before that final call.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
	private void SavePackage()
	{
		// The map is needed at the next writer call, which registers one key with its namespace
		// before any entry is written.
		namespaceMap = adit.DocxNameSpace.aelb()[ColumnCollection.b("䃉乻俽刿匁䈃", 12)];
		MemoryStream ms = new MemoryStream();
		// The writer field and every WriteEntry call share ms, so they all build the same stream.
		writer = CreateWriter(ms);
		writer.vcr(ColumnCollection.b("䃉乻俽刿匁䈃", 12), namespaceMap[ColumnCollection.b("䃉乻俽刿匁䈃", 12)]);

		WriteEntry(ms, ColumnCollection.b("䃓乓丕丗㌙㼛䜝㸟㼡㰣搥倧䈩㴫刭刯䔱ᬳ%dŠt", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
		WriteEntry(ms, ColumnCollection.b("䈉伋䕍匏儑䌓Ɩ䰙倛䴝借椡唣唥伧", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));

		// Any one of these four conditions, including a non-empty object reference list, writes
		// the whole group of four entries.
		if (hasBitmap || GetObjectRefs().Count > 0 || hasBodyRefs || hasFooterRefs)
		{
			WriteEntry(ms, ColumnCollection.b("䃓乓丕丗㌙㼛䜝㸟㼡㰣搥倧䈩㴫刭刯䔱ᬳ%dŠt", 12), ColumnCollection.b("䬉匋Ɦ䴓吕䥗候Ɯ嬟倡推䵣嵥᭧", 12));
			WriteEntry(ms, ColumnCollection.b("䈉伋䕍匏儑䌓Ɩ䰙倛䴝借椡唣唥伧", 12), ColumnCollection.b("䬉匋Ɦ䴓吕䥗候Ɯ嬟倡推䵣嵥᭧", 12));
			WriteEntry(ms, ColumnCollection.b("䈉伋䕍匏儑䌓Ɩ䶙呛䍝ԟ䱡䰣別唧丩䔫匭", 12), ColumnCollection.b("䬉匋Ɦ䴓吕䥗候Ɯ嬟倡推䵣嵥᭧", 12));
			WriteEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}

		if (hasContent)
		{
			WriteEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}

		// Both macro flags must be set; a document that contains macros but does not have them
		// enabled skips this entry.
		if (adit.IsContainMacro && adit.IsMacroEnabled)
		{
			WriteEntry(ms, ColumnCollection.b("䈉伋䕍匏儑䌓Ɩ娙䛛挝䘟Ԡ䴣䴥丧儩䤫去䬯ၱȳʵ϶д౸จജ̼ਾ䈀", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
		}

		if (hasBodyRefs)
		{
			WriteEntryTable(ms);
		}
		// Runs on every save, between the body-reference table and the macro and template
		// branches.
		WritePendingProperties(ms);

		// Each branch writes exactly one of its two template or non-template entries; only the
		// macro branch can add a third when macros are present.
		if (adit.IsMacroEnabled)
		{
			if (adit.IsSaveTemplate)
			{
				WriteEscapedEntry(ms, ColumnCollection.b("䃉乻俽刿匁䈃", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
			}
			else
			{
				WriteEscapedEntry(ms, ColumnCollection.b("䃉乻俽刿匁䈃", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
			}
			if (adit.IsContainMacro)
			{
				WriteEscapedEntry(ms, ColumnCollection.b("䃉乻俽刿匁䈃", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
			}
		}
		else
		{
			if (adit.IsSaveTemplate)
			{
				WriteEscapedEntry(ms, ColumnCollection.b("䃉乻俽刿匁䈃", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
			}
			else
			{
				WriteEscapedEntry(ms, ColumnCollection.b("䃉乻俽刿匁䈃", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
			}
		}

		if (adit.CustomXMLContainer != null)
		{
			// Only items whose labels start with the given prefix are written, with NormalizeName
			// applied to the label as data.
			foreach (ContentItem item in adit.CustomXMLContainer.EnsureFiles().Values)
			{
				if (item.Label().StartsWith(ColumnCollection.b("", 12)))
				{
					string fldName = ColumnCollection.b("倉䌓Ɩ䰙倛䴝借椡唣唥伧᭩", 12) + item.Label();
					string data = NormalizeName(item.Label());
					WriteEscapedEntry(ms, fldName, data);
				}
			}
		}

		// Glossary items are written only when saving as a template, use NormalizeLowerName, and
		// have no label filter.
		if (adit.IsSaveTemplate && adit.GlossaryContainer != null)
		{
			foreach (ContentItem item in adit.GlossaryContainer.EnsureFiles().Values)
			{
				string fldName = ColumnCollection.b("倉䌓Ɩ䰙倛䴝借椡唣唥伧᭿䔽䜿圁", 12) + item.Label();
				string data = NormalizeLowerName(item.Label());
				WriteEscapedEntry(ms, fldName, data);
			}
		}

		if (GetIsFooterScope())
		{
			WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}
		if (commentsChanged)
		{
			WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}
		if (hasStyles)
		{
			WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}
		if (GetIsFieldUpdating())
		{
			WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}
		if (GetIsTrackingChanges())
		{
			WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}
		if (GetSkipEmptyFlag())
		{
			WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}

		if (hasFontTable)
		{
			WriteContainer(adit.DocxPackage, ms);
		}

		if (hasGlossary)
		{
			WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}

		WriteEscapedEntry(ms, ColumnCollection.b("䈉伋䕍匏儑䌓Ɩ娙䡛䦝呟䔡䈣䕥䌧ө䩫Ƭ䈯䐱䘳䨵㬷㼹࠻身", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
		WriteEscapedEntry(ms, ColumnCollection.b("䈉伋䕍匏儑䌓Ɩ娙䘛媝䜟䬡䴣嬥唧伩", 12), ColumnCollection.b("䃉乻俽刿匁䈃", 12));
		WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));

		if (adit.CustomDocumentProperties != null && adit.CustomDocumentProperties.Count > 0)
		{
			WriteEscapedEntry(ms, ColumnCollection.b("", 12), ColumnCollection.b("", 12));
		}

		WriteHeaderFooters(ms);

		if (hasChanges && changeCount > 0)
		{
			string prefix = ColumnCollection.b("䬉匋Ɦ䴓吕䥗候Ɯ嵟倡推↣倥䈧匩䰫䤭㶯匱 &Ƴ", 12);
			// Counting runs from 1 through changeCount inclusive, so a count of 3 writes entries
			// numbered 1, 2 and 3.
			for (int index = 1; index <= changeCount; index++)
			{
				WriteEscapedEntry(ms, prefix + index.ToString() + ColumnCollection.b("㔉", 12), ColumnCollection.b("䬉匋Ɦ䴓吕䥗候Ɯ嬟倡推䵣嵥᭧", 12));
			}
		}

		WriteAllProperties(ms);
		WriteCustomProperties(ms);
		// vcq and vct finish the writer before ms is handed to the archive.
		writer.vcq();
		writer.vct();
		archive.AddEntry(ColumnCollection.b("䈉伋䕍匏儑䌓Ɩ洙θкίд৶", 12), ms, false, FileAttributes.Archive);
	}

	private void WriteContainer(PartContainer A_0, MemoryStream A_1)
	{
		// Repeats the caller's flag check, so a call without the flag writes nothing.
		if (!hasFontTable)
			return;

		PartContainer adby = A_0.GetFolder(ColumnCollection.b("䔉喋名䠏", 7));
		// A missing folder also ends the method without writing.
		if (adby == null)
			return;

		foreach (ContentItem item in adby.EnsureFiles().Values)
		{
			string fldName = ColumnCollection.b("䔉喋名䠏", 7) + item.Label();
			string data = NormalizeName(item.Label());
			WriteEscapedEntry(A_1, fldName, data);
		}
	}
}
