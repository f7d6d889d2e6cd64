/*
 * Builds three package metadata parts as in-memory XML: content-type entries, the package
 * relationship list and the core document properties. Each top-level writer loads a namespace
 * table from nzy.DocxNameSpace into odc, creates a MemoryStream, points the shared writer field
 * nzz at it through ᜂ, emits elements, ends the writer with ᜁ and ᜅ, and passes the stream to
 * nzx.ᜁ uncompressed with the archive attribute. WriteDefault, WriteOverride and WriteRelationship
 * write through nzz rather than their stream argument, so nzz must already be set by the caller.
 * Because nzz and odc are shared fields, these writers must not run interleaved.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using System.Xml;

internal partial class sprᬶ : IDisposable
{
	private void WriteContentTypes(MemoryStream stream)
	{
		// The default entry is written only when ᝐ() has entries, and it is skipped when oar is
		// true and ᝨ() already contains that value.
		if (ᝐ().Count > 0)
		{
			if (!oar || !ᝨ().Contains(ColumnCollection.b("", 4)))
			{
				WriteDefault(stream, ColumnCollection.b("", 4), ColumnCollection.b("", 4));
			}
			// The count is read once, and one override entry is written per item of ᝐ(), in list
			// order.
			int count = ᝐ().Count;
			for (int j = 0; j < count; j++)
			{
				WriteOverride(stream, ᝐ()[j], ColumnCollection.b("", 4));
			}
		}
		// Nothing more is written when odo() is empty; its default entry is added only when the
		// document reports no macro.
		if (odo().Count <= 0)
		{
			return;
		}
		if (!nzy.IsContainMacro)
		{
			WriteDefault(stream, ColumnCollection.b("", 4), ColumnCollection.b("", 4));
		}
		int count2 = odo().Count;
		for (int i = 0; i < count2; i++)
		{
			// The content type for each odo() entry is chosen by testing the end of its part name.
			if (odo()[i].EndsWith(ColumnCollection.b("", 4)))
			{
				WriteOverride(stream, odo()[i], ColumnCollection.b("", 4));
			}
			else
			{
				WriteOverride(stream, odo()[i], ColumnCollection.b("", 4));
			}
		}
	}

	private void WriteDefault(MemoryStream stream, string extension, string contentType)
	{
		// Each call produces one self-contained element: it is opened with ᜃ, given two attributes
		// through ᜂ and closed with ᜁ.
		nzz.ᜃ(ColumnCollection.b("", 1));
		nzz.ᜂ(ColumnCollection.b("", 1), extension);
		nzz.ᜂ(ColumnCollection.b("", 1), contentType);
		nzz.ᜁ();
	}

	private void WriteOverride(MemoryStream stream, string partName, string contentType)
	{
		nzz.ᜃ(ColumnCollection.b("", 9));
		// The part name gets a prefix and a character replacement before it is written as an
		// attribute.
		nzz.ᜂ(ColumnCollection.b("", 9), ColumnCollection.b("", 9) + partName.Replace(ColumnCollection.b("", 9), ColumnCollection.b("", 9)));
		nzz.ᜂ(ColumnCollection.b("", 9), contentType);
		nzz.ᜁ();
	}

	private void WritePackageRelationships()
	{
		// Reassigning nzz here drops any writer that an earlier part left in the field.
		odc = nzy.DocxNameSpace.ᜃ()[ColumnCollection.b("", 4)];
		MemoryStream memoryStream = new MemoryStream();
		nzz = ᜂ(memoryStream);
		ᜇ();
		nzz.ᜃ(ColumnCollection.b("", 4), odc[ColumnCollection.b("", 4)]);
		// These three relationships are always written; each id comes from a separate ᜆ() call.
		WriteRelationship(memoryStream, ᜆ(), ColumnCollection.b("", 4), ColumnCollection.b("", 4));
		WriteRelationship(memoryStream, ᜆ(), ColumnCollection.b("", 4), ColumnCollection.b("", 4));
		WriteRelationship(memoryStream, ᜆ(), ColumnCollection.b("", 4), ColumnCollection.b("", 4));
		// The custom-properties relationship needs a non-null, non-empty collection; the UI
		// relationship only needs a non-null container.
		if (nzy.CustomDocumentProperties != null && nzy.CustomDocumentProperties.Count > 0)
		{
			WriteRelationship(memoryStream, ᜆ(), ColumnCollection.b("", 4), ColumnCollection.b("", 4));
		}
		if (nzy.CustomUIPartContainer != null)
		{
			WriteRelationship(memoryStream, ᜆ(), ColumnCollection.b("", 4), ColumnCollection.b("", 4));
		}
		// The root is closed and the writer finished before the stream is handed on, so the stored
		// part is complete.
		nzz.ᜁ();
		nzz.ᜅ();
		nzx.ᜁ(ColumnCollection.b("", 4), memoryStream, compress: false, FileAttributes.Archive);
	}

	private void WriteRelationship(Stream stream, string id, string type, string target)
	{
		nzz.ᜃ(ColumnCollection.b("", 19));
		nzz.ᜂ(ColumnCollection.b("", 19), id);
		nzz.ᜂ(ColumnCollection.b("", 19), type);
		// The target passes through several replacements, and any vertical-tab character (code 11)
		// is stripped entirely.
		nzz.ᜂ(ColumnCollection.b("", 19), target.Replace(ColumnCollection.b("", 19), ColumnCollection.b("", 19)).Replace(((char)11).ToString(), string.Empty).Replace(ColumnCollection.b("", 19), ColumnCollection.b("", 19))
			.Replace(ColumnCollection.b("", 19), ColumnCollection.b("", 19)));
		// An extra attribute is added for one specific type, for targets with either of two
		// prefixes, or for an empty target.
		if (type == ColumnCollection.b("", 19) || target.StartsWith(ColumnCollection.b("", 19)) || target.StartsWith(ColumnCollection.b("", 19)) || string.IsNullOrEmpty(target))
		{
			nzz.ᜂ(ColumnCollection.b("", 19), ColumnCollection.b("", 19));
		}
		nzz.ᜁ();
	}

	private void WriteCoreProperties()
	{
		odc = nzy.DocxNameSpace.ᜃ()[ColumnCollection.b("", 7)];
		MemoryStream memoryStream = new MemoryStream();
		nzz = ᜂ(memoryStream);
		BuiltinDocumentProperties builtinDocumentProperties = nzy.BuiltinDocumentProperties;
		// The root element is opened, followed by five calls that each take a null value and a
		// namespace from odc.
		nzz.ᜂ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
		nzz.ᜀ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, odc[ColumnCollection.b("", 7)]);
		nzz.ᜀ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, odc[ColumnCollection.b("", 7)]);
		nzz.ᜀ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, odc[ColumnCollection.b("", 7)]);
		nzz.ᜀ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, odc[ColumnCollection.b("", 7)]);
		nzz.ᜀ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, odc[ColumnCollection.b("", 7)]);
		if (builtinDocumentProperties != null)
		{
			// Each property is written only when it is set. Title, Subject, Author and Category
			// pass through ᜂ first, while Keywords, Comments and LastAuthor are written unchanged.
			if (builtinDocumentProperties.Title != null)
			{
				nzz.ᜂ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				nzz.ᜀ(ᜂ(builtinDocumentProperties.Title));
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.Subject != null)
			{
				nzz.ᜂ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				nzz.ᜀ(ᜂ(builtinDocumentProperties.Subject));
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.Author != null)
			{
				nzz.ᜂ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				nzz.ᜀ(ᜂ(builtinDocumentProperties.Author));
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.Keywords != null)
			{
				nzz.ᜃ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				nzz.ᜀ(builtinDocumentProperties.Keywords);
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.Comments != null)
			{
				nzz.ᜂ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				nzz.ᜀ(builtinDocumentProperties.Comments);
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.LastAuthor != null)
			{
				nzz.ᜃ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				nzz.ᜀ(builtinDocumentProperties.LastAuthor);
				nzz.ᜁ();
			}
			// DateTime.MinValue marks LastPrinted as unset, so no element is written for it.
			if (builtinDocumentProperties.LastPrinted != DateTime.MinValue)
			{
				nzz.ᜃ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				// Utc mode converts the value to UTC and writes it with a trailing Z.
				string text = XmlConvert.ToString(builtinDocumentProperties.LastPrinted, XmlDateTimeSerializationMode.Utc);
				nzz.ᜀ(text);
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.RevisionNumber != null)
			{
				nzz.ᜃ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				// The revision defaults to 1 and stays 1 when the value matches the special string
				// or fails to parse, because the exception is swallowed. For example, "7" writes 7
				// and "abc" writes 1.
				int result = 1;
				if (builtinDocumentProperties.RevisionNumber != ColumnCollection.b("", 7))
				{
					try
					{
						result = int.Parse(builtinDocumentProperties.RevisionNumber);
					}
					catch
					{
					}
				}
				nzz.ᜀ(result.ToString());
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.CreateDate != DateTime.Now)
			{
				nzz.ᜂ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				// Date elements carry an extra namespaced attribute before their text.
				nzz.ᜀ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ColumnCollection.b("", 7));
				string text = XmlConvert.ToString(builtinDocumentProperties.CreateDate, XmlDateTimeSerializationMode.Utc);
				nzz.ᜀ(text);
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.LastSaveDate != DateTime.Now)
			{
				nzz.ᜂ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				nzz.ᜀ(ColumnCollection.b("", 7), ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ColumnCollection.b("", 7));
				string text = XmlConvert.ToString(builtinDocumentProperties.LastSaveDate, XmlDateTimeSerializationMode.Utc);
				nzz.ᜀ(text);
				nzz.ᜁ();
			}
			if (builtinDocumentProperties.Category != null)
			{
				nzz.ᜃ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
				nzz.ᜀ(ᜂ(builtinDocumentProperties.Category));
				nzz.ᜁ();
			}
		}
		// This closes the root opened with the namespace declarations.
		nzz.ᜁ();
		nzz.ᜅ();
		nzx.ᜁ(ColumnCollection.b("", 7), memoryStream, compress: false, FileAttributes.Archive);
	}
}
