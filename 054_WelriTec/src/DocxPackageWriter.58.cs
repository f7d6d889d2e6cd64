/*
 * Builds one XML part in memory and stores it as a single archive entry. WritePackage opens a
 * writer over a new MemoryStream and starts a root element. It then writes a run of WriteDefault
 * entries, then a long run of WriteOverride entries, each gated by the document's flags,
 * containers and this writer's fields. Finally it closes the writer and adds the stream to the
 * archive. The fields it reads, such as hasBodyParts, hasCustomParts, commentsAdded and
 * changeCount, must already hold their values before it runs, and the output follows the order of
 * the calls.
 */
using System;
using System.IO;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Packaging;
using System.Web;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// 对库顶层结构进行序列化
	/// </summary>
	private void WritePackage()
	{
		// The lookup result is stored in the tagNames field, and the root element call below takes
		// its second argument from it.
		tagNames = document.DocxNameSpace.xke()[PackagingConstants.CoreProperties];
		MemoryStream stream = new MemoryStream();
		// Replaces the writer field, so any helper called below that writes through this.writer
		// goes into this stream.
		this.writer = this.CreateWriter(stream);
		this.writer.aezt(PackagingConstants.CoreProperties, tagNames[PackagingConstants.CoreProperties]);
		WriteDefault(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		WriteDefault(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		// With || short-circuiting, GetMediaItems is only called when hasBodyParts is false.
		if (this.hasBodyParts || this.GetMediaItems().Count > 0 || this.hasCustomParts || this.hasExtraParts)
		{
			WriteDefault(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
			WriteDefault(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
			WriteDefault(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
			WriteDefault(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		if (this.hasEmbeddedFiles)
		{
			WriteDefault(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		// Both flags must be set: a macro-enabled document without macros skips this entry.
		if (this.document.IsContainMacro && this.document.IsMacroEnabled)
		{
			WriteDefault(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		if (this.hasCustomParts)
		{
			WriteEntryTable(stream);
		}
		ReadValues(stream);
		// In each branch IsSaveTemplate picks one of two overrides. The macro branch can add a
		// third when the document contains macros.
		if (this.document.IsMacroEnabled)
		{
			if (this.document.IsSaveTemplate)
			{
				WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
			}
			else
			{
				WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
			}
			if (this.document.IsContainMacro)
			{
				WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
			}
		}
		else
		{
			if (this.document.IsSaveTemplate)
			{
				WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
			}
			else
			{
				WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
			}
		}
		if (this.document.CustomXMLContainer != null)
		{
			// Only custom XML parts whose fcj() value starts with the prefix get an override. Its
			// name is the prefix plus that value, and its second argument comes from
			// NormalizeName.
			foreach (ContentPart info in document.CustomXMLContainer.ahbn().Values)
			{
				if (info.fcj().StartsWith(PackagingConstants.CoreProperties))
				{
					string str2 = PackagingConstants.CoreProperties + info.fcj();
					string str3 = NormalizeName(info.fcj());
					WriteOverride(stream, str2, str3);
				}
			}
		}
		// Glossary parts are listed only when saving a template. Unlike custom XML, every part is
		// taken without a prefix check, using NormalizeLowerName.
		if (this.document.IsSaveTemplate && this.document.GlossaryContainer != null)
		{
			foreach (ContentPart info2 in document.GlossaryContainer.ahbn().Values)
			{
				string str4 = PackagingConstants.CoreProperties + info2.fcj();
				string str5 = NormalizeLowerName(info2.fcj());
				WriteOverride(stream, str4, str5);
			}
		}
		if (this.HasFirstOptionalPart())
		{
			WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		if (this.commentsAdded)
		{
			WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		if (this.hasStyles)
		{
			WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		if (this.HasSecondOptionalPart())
		{
			WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		if (this.HasThirdOptionalPart())
		{
			WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		if (this.HasFourthOptionalPart())
		{
			WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		if (this.hasFontTable)
		{
			WriteDocumentEntries(this.document.DocxPackage, stream);
		}
		if (this.hasHeaderFooterParts)
		{
			WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		// These five overrides are written for every document, regardless of flags.
		WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		// A null or empty property collection writes nothing here.
		if (this.document.CustomDocumentProperties != null && this.document.CustomDocumentProperties.Count > 0)
		{
			WriteOverride(stream, PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
		}
		WriteHeaderFooters(stream);
		string str = "";
		int num = 1;
		// Writes one override per change, numbered from 1 to changeCount inclusive. For example,
		// with changeCount 3 the names carry 1, 2 and 3. If hasChanges is true but changeCount is
		// 0, nothing is written.
		if (this.hasChanges && this.changeCount > 0)
		{
			str = PackagingConstants.CoreProperties;
			num = 1;
			while (num <= this.changeCount)
			{
				WriteOverride(stream, str + num.ToString() + PackagingConstants.CoreProperties, PackagingConstants.CoreProperties);
				num++;
			}
		}
		WriteRemainingParts(stream);
		WriteRemainingEntries(stream);
		// Both writer calls come after every entry, and only then is the stream handed to
		// archive.AddEntry.
		this.writer.aezq();
		this.writer.aezv();
		archive.AddEntry(PackagingConstants.CoreProperties, stream, false, System.IO.FileAttributes.Archive);
	}
}
