/*
 * Writes each OLE object in a document as a shape-type element in the export's XML output, with a
 * draw aspect, an identifier and either embedded data or a link. Embedded objects are tracked by
 * storage name so a repeated storage reuses its earlier identifier. Their data streams are filed
 * in a body-level dictionary or in a per-header/footer dictionary. Each stream comes from package
 * data, native data or a copy of the object's compound-file storage. WriteOleObject closes the
 * element it opens on both of its return paths.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class XHTMLExport : IDisposable
{
	//Write OLe object
	private void WriteOleObject(DocOleObject obj, string attrOleID)
	{
		string oleId = null;
		string headerFooterKey = null;
		string streamName = null;
		string link = null;

		xmlWriter.WriteStartElement("v", "shapetype");
		string linkType = obj.LinkType == OleLinkType.Embed ? "" : "";
		xmlWriter.WriteAttributeString("", linkType);
		xmlWriter.WriteAttributeString("", obj.ObjectType);
		xmlWriter.WriteAttributeString("", attrOleID);

		if (!obj.DisplayAsIcon)
		{
			//Export ole object as normal image
			xmlWriter.WriteAttributeString("DrawAspect", "Content");
		}
		else
		{
			//Export ole object as icon
			xmlWriter.WriteAttributeString("DrawAspect", "Icon");
		}

		// headerFooterKey stays null for objects outside a header or footer.
		IDocumentObject owner = GetContainingSection(obj);
		if (owner.DocumentObjectType == DocumentObjectType.HeaderFooter)
			headerFooterKey = FindHeaderFooterKey(owner as HeaderFooter);

		//An embedded storage that was written before is referenced again
		if ((headerFooterKey == null || GetHeaderFooterOleStreams().ContainsKey(headerFooterKey))
			&& GetOleStorageIds().ContainsKey(obj.OleStorageName)
			&& obj.LinkType == OleLinkType.Embed)
		{
			// Reuse needs an embedded object whose storage name already has an identifier and,
			// inside a header/footer, an existing stream dictionary for that key; returning here
			// skips opening and registering a second stream.
			oleId = GetOleStorageIds()[obj.OleStorageName];
			xmlWriter.WriteAttributeString("", "" + obj.OleStorageName);
			xmlWriter.WriteAttributeString("", "", oleId);
			xmlWriter.WriteEndElement();
			return;
		}

		oleId = NextRevisionTag();
		xmlWriter.WriteAttributeString("", "", oleId);
		if (!GetOleStorageIds().ContainsKey(obj.OleStorageName) && obj.LinkType == OleLinkType.Embed)
			GetOleStorageIds().Add(obj.OleStorageName, oleId);

		if (obj.LinkType == OleLinkType.Embed)
		{
			xmlWriter.WriteAttributeString("", "" + obj.OleStorageName);
			streamName = BuildOleObjectTag(obj.OleObjectType);
			if (owner.DocumentObjectType != DocumentObjectType.HeaderFooter)
			{
				// Body streams share one dictionary keyed by stream name, and Add throws if
				// BuildOleObjectTag yields a name already present.
				GetOleStreams().Add(streamName, OpenOleStream(obj));
			}
			else
			{
				// The inner dictionary for a header/footer key is created the first time that
				// header/footer embeds an object.
				if (!GetHeaderFooterOleStreams().ContainsKey(headerFooterKey))
					GetHeaderFooterOleStreams().Add(headerFooterKey, new Dictionary<string, Stream>());
				GetHeaderFooterOleStreams()[headerFooterKey].Add(streamName, OpenOleStream(obj));
			}
			link = "" + streamName;
		}
		else
		{
			xmlWriter.WriteAttributeString("", "");
			WriteFormattedPlaceholder();
			// Linked objects register no stream; their link is built from the object's own
			// LinkPath.
			link = obj.LinkPath.Replace("", "");
			if (!string.IsNullOrEmpty(link) && !link.Contains(""))
				link = "" + link;
		}

		//Collect the ole object type and link
		string oleTypeName = ResolveOleObjectName(obj.OleObjectType);
		DictionaryEntry oleLinkEntry = new DictionaryEntry(oleTypeName, link);
		// The type name and link pair is filed under oleId, for embedded and linked objects alike.
		AddHeaderFooterEntry(obj, oleId, oleLinkEntry);
		EnsureFieldCodes(obj.ObjectType);

		xmlWriter.WriteEndElement();
	}

	//Write the preview picture of the ole object
	private void WriteOlePicture(DocOleObject oleObject)
	{
		DocPicture olePic = oleObject.OlePicture;
		string genObjID = GetPictureSource(olePic, true, oleObject);
		WriteCropAttributes(genObjID, olePic, true);
		// A metafile preview sets emitCustomProperties and any other preview sets emitVbaProject.
		if (olePic.IsMetaFile)
			emitCustomProperties = true;
		else
			emitVbaProject = true;
	}

	//Get the ole object's stream
	private Stream OpenOleStream(DocOleObject docOleObj)
	{
		switch (docOleObj.OleObjectType)
		{
			case OleObjectType.Undefined:
				{
					// For an undefined type, a package stream is returned as is when present;
					// otherwise the storage is copied.
					if (docOleObj.PackageStream != null)
						return docOleObj.PackageStream;
					return BuildEmbeddedPackage(docOleObj);
				}
			//Ole object type is Excel, PowerPoint, Word or Visio
			case OleObjectType.Excel_97_2003_Worksheet:
			case OleObjectType.ExcelBinaryWorksheet:
			case OleObjectType.ExcelChart:
			case OleObjectType.ExcelMacroWorksheet:
			case OleObjectType.ExcelWorksheet:
			case OleObjectType.PowerPoint_97_2003_Presentation:
			case OleObjectType.PowerPointMacroPresentation:
			case OleObjectType.PowerPointMacroSlide:
			case OleObjectType.PowerPointPresentation:
			case OleObjectType.PowerPointSlide:
			case OleObjectType.Word_97_2003_Document:
			case OleObjectType.WordDocument:
			case OleObjectType.WordMacroDocument:
			case OleObjectType.VisioDrawing_2013:
				{
					// These known Office and Visio types return their NativeData wrapped in a new
					// MemoryStream.
					return new MemoryStream(docOleObj.NativeData);
				}
			default:
				{
					return BuildEmbeddedPackage(docOleObj);
				}
		}
	}

	//Copy the ole object's storage into a new compound file
	private Stream BuildEmbeddedPackage(DocOleObject docOleObj)
	{
		// The container is rewound only when an earlier read left it at its end, so OleStorage can
		// parse it from the start.
		if (docOleObj.Container.Position == docOleObj.Container.Length)
			docOleObj.Container.Position = 0L;

		OleStorage source = new OleStorage(docOleObj.Container);
		var sourceStorage = source.GetRootStorage().OpenStorage("" + docOleObj.OleStorageName);

		OleStorage target;
		// An undefined type takes its class id from the source entry; other types take it from the
		// OleClassIds table.
		if (docOleObj.OleObjectType == OleObjectType.Undefined)
		{
			target = new OleStorage();
			target.GetDirectory().GetEntries()[0].SetClassId(FindOleClassId(source, docOleObj));
		}
		else
		{
			target = new OleStorage("" + docOleObj.OleStorageName, true);
			target.GetDirectory().GetEntries()[0].SetClassId(OleClassIds.GetClassId(docOleObj.OleObjectType));
		}

		// Only the names returned by GetStreamNames are copied, each read whole into a buffer and
		// written to a same-named stream in the target root.
		int count = sourceStorage.GetStreamNames().Length;
		for (int i = 0; i < count; i++)
		{
			var targetStream = target.GetRootStorage().CreateStream(sourceStorage.GetStreamNames()[i]);
			var sourceStream = sourceStorage.OpenStream(sourceStorage.GetStreamNames()[i]);
			byte[] data = new byte[sourceStream.Length];
			sourceStream.Read(data, 0, data.Length);
			targetStream.Write(data, 0, data.Length);
			sourceStream.Close();
			sourceStream.Dispose();
			targetStream.Close();
			targetStream.Dispose();
		}

		source.Dispose();
		// The target is saved into a fresh MemoryStream and disposed, so the caller receives the
		// only remaining copy.
		MemoryStream result = new MemoryStream();
		target.Save(result);
		target.Dispose();
		return result;
	}

	//Find the class id of the ole object's storage
	private Guid FindOleClassId(OleStorage storage, DocOleObject docOleObj)
	{
		// The type-based class id is returned when no directory entry matches the storage name;
		// otherwise the first match wins.
		Guid classId = OleClassIds.GetClassId(docOleObj.OleObjectType);
		foreach (StorageEntry entry in storage.GetDirectory().GetEntries())
		{
			if (entry.GetName() == "" + docOleObj.OleStorageName)
			{
				classId = entry.GetClassId();
				break;
			}
		}
		return classId;
	}

	private void WriteFormattedPlaceholder()
	{
		xmlWriter.WriteStartElement("", "");
		xmlWriter.WriteString("");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("", "");
		xmlWriter.WriteString("");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("", "");
		// Separator is written twice, ahead of the literal text.
		xmlWriter.WriteString(Separator + Separator + "");
		xmlWriter.WriteEndElement();
	}
}
