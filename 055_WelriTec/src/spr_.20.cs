internal partial class sprᬶ : System.IDisposable
{
	/// <summary>
	/// Emits one picture element through nzz. The ᜃ call opens it first and the parameterless ᜁ
	/// closes it last. In between, each optional value is added only when present: the
	/// three-argument ᜁ takes id and title, and ᜂ takes crops and chroma key.
	/// </summary>
	private void ᜀ(string imageId, WelriTec.Fields.DocPicture picture, bool emptyTitle)
	{
		int key = 15;
		nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", key), odc[WelriTec.Collections.ColumnCollection.b("", key)]);
		if (!string.IsNullOrEmpty(imageId))
		{
			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", key), odc[WelriTec.Collections.ColumnCollection.b("", key)], imageId);
		}
		// emptyTitle wins over picture.Title and writes an empty value. When emptyTitle is false
		// and Title is null, no title attribute is written at all.
		if (emptyTitle)
		{
			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", key), odc[WelriTec.Collections.ColumnCollection.b("", key)], "");
		}
		else if (picture.Title != null)
		{
			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", key), odc[WelriTec.Collections.ColumnCollection.b("", key)], picture.Title);
		}
		if (picture.CropFromBottom != 0f)
		{
			// Crop fractions are scaled by 65536, so a crop of 0.25 is written as 16384. Only an
			// exact zero is skipped, so any non-zero value, negative ones included, is emitted.
			float cropBottom = picture.CropFromBottom * 65536f;
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", key), cropBottom.ToString() + WelriTec.Collections.ColumnCollection.b("", key));
		}
		if (picture.CropFromTop != 0f)
		{
			float cropTop = picture.CropFromTop * 65536f;
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", key), cropTop.ToString() + WelriTec.Collections.ColumnCollection.b("", key));
		}
		if (picture.CropFromLeft != 0f)
		{
			float cropLeft = picture.CropFromLeft * 65536f;
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", key), cropLeft.ToString() + WelriTec.Collections.ColumnCollection.b("", key));
		}
		if (picture.CropFromRight != 0f)
		{
			float cropRight = picture.CropFromRight * 65536f;
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", key), cropRight.ToString() + WelriTec.Collections.ColumnCollection.b("", key));
		}
		System.Drawing.Color chromaKey = picture.ChromaKey;
		// Color.IsEmpty is true only for the default Color value, so black or transparent chroma
		// keys are still written.
		if (!chromaKey.IsEmpty)
		{
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key) + ᜀ(picture.ChromaKey));
		}
		nzz.ᜁ();
	}

	/// <summary>
	/// Chooses where an OLE object's bytes come from. An Undefined object with a non-null bbv
	/// returns that same stream instance, so reading from it moves bbv's own position. The listed
	/// Office and Visio types wrap NativeData in a new fixed-size MemoryStream over that array.
	/// Every other type, and an Undefined object without bbv, is rebuilt from the container by the
	/// storage-copying overload.
	/// </summary>
	private System.IO.Stream ᜂ(WelriTec.Fields.DocOleObject oleObject)
	{
		switch (oleObject.OleObjectType)
		{
			case WelriTec.Documents.OleObjectType.Undefined:
				if (oleObject.bbv != null)
				{
					return oleObject.bbv;
				}
				return ᜁ(oleObject);
			case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
			case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
			case WelriTec.Documents.OleObjectType.ExcelChart:
			case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
			case WelriTec.Documents.OleObjectType.ExcelWorksheet:
			case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
			case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
			case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
			case WelriTec.Documents.OleObjectType.PowerPointPresentation:
			case WelriTec.Documents.OleObjectType.PowerPointSlide:
			case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
			case WelriTec.Documents.OleObjectType.WordDocument:
			case WelriTec.Documents.OleObjectType.WordMacroDocument:
			case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
				return new System.IO.MemoryStream(oleObject.NativeData);
			default:
				return ᜁ(oleObject);
		}
	}

	/// <summary>
	/// Builds a fresh compound document holding just this object's storage, then serializes it into
	/// a new MemoryStream for the caller.
	/// </summary>
	private System.IO.Stream ᜁ(WelriTec.Fields.DocOleObject oleObject)
	{
		int key = 6;
		// Rewinds the container only when it sits exactly at its end. A container left at any
		// other position is read from where it is.
		if (oleObject.Container.Position == oleObject.Container.Length)
		{
			oleObject.Container.Position = 0L;
		}
		vt source = new vt(oleObject.Container);
		// The object's sub-storage is located by a prefix joined with OleStorageName. The same
		// joined name is used for the target and for the class-id lookup below.
		sprὃ sourceStorage = source.ᜇ().ᜅ(string.Concat(WelriTec.Collections.ColumnCollection.b("", key), oleObject.OleStorageName));
		vt target;
		// Undefined objects take their class id from the source's entries through the
		// vt-and-object overload of ᜀ. Known types instead get a target named after the storage
		// and a class id derived from the type by sprᷲ.ᜀ.
		if (oleObject.OleObjectType == WelriTec.Documents.OleObjectType.Undefined)
		{
			target = new vt();
			target.ᜍ().ᜁ()[0].ᜀ(ᜀ(source, oleObject));
		}
		else
		{
			target = new vt(string.Concat(WelriTec.Collections.ColumnCollection.b("", key), oleObject.OleStorageName), true);
			target.ᜍ().ᜁ()[0].ᜀ(sprᷲ.ᜀ(oleObject.OleObjectType));
		}
		// Copies every stream listed by sourceStorage.ᜁ() into a same-named stream in the target,
		// closing and disposing both before the next one. A storage with zero entries yields a
		// target holding only the class id.
		int count = sourceStorage.ᜁ().Length;
		for (int i = 0; i < count; i++)
		{
			sprἸ targetStream = target.ᜇ().ᜀ(sourceStorage.ᜁ()[i]);
			sprἸ sourceStream = sourceStorage.ᜁ(sourceStorage.ᜁ()[i]);
			sourceStream.ᜀ(targetStream);
			sourceStream.Close();
			sourceStream.Dispose();
			targetStream.Close();
			targetStream.Dispose();
		}
		// The source is disposed only after every stream is copied. The target must still be alive
		// when ᜂ writes it into result, so it is disposed last.
		source.Dispose();
		System.IO.MemoryStream result = new System.IO.MemoryStream();
		target.ᜂ(result);
		target.Dispose();
		return result;
	}

	/// <summary>
	/// Starts from the class id implied by the object's type and scans the entries in order. The
	/// first entry whose name equals the prefixed storage name replaces that id, and break stops
	/// the scan there. With no match, the type-derived id is returned.
	/// </summary>
	private System.Guid ᜀ(vt document, WelriTec.Fields.DocOleObject oleObject)
	{
		int key = 4;
		System.Guid classId = sprᷲ.ᜀ(oleObject.OleObjectType);
		foreach (sprἝ entry in document.ᜍ().ᜁ())
		{
			if (entry.ᜀ() == WelriTec.Collections.ColumnCollection.b("", key) + oleObject.OleStorageName)
			{
				classId = entry.ᜇ();
				break;
			}
		}
		return classId;
	}

	/// <summary>
	/// Emits three elements back to back, each opened with ᜃ, given text with ᜀ and closed with ᜁ.
	/// Only the third element's text depends on state, namely nzt followed by a suffix.
	/// </summary>
	private void ᜤ()
	{
		int key = 1;
		nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", key), odc[WelriTec.Collections.ColumnCollection.b("", key)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", key));
		nzz.ᜁ();
		nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", key), odc[WelriTec.Collections.ColumnCollection.b("", key)]);
		nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", key));
		nzz.ᜁ();
		nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", key), odc[WelriTec.Collections.ColumnCollection.b("", key)]);
		nzz.ᜀ(nzt + WelriTec.Collections.ColumnCollection.b("", key));
		nzz.ᜁ();
	}

	/// <summary>
	/// Resolves the type to a name with sprᷲ.ᜀ(objectType, false) and maps it through a 14-entry
	/// lookup to a branch. Each branch returns a prefix, the current ᜅ() value and a suffix. A null
	/// name, or one missing from the lookup, falls through to the final return.
	/// </summary>
	private string ᜁ(WelriTec.Documents.OleObjectType objectType)
	{
		int key = 2;
		string typeName = sprᷲ.ᜀ(objectType, false);
		int index;
		if (typeName != null)
		{
			// The lookup is built only while ajk.ᢈ is null and then stored there, so later calls
			// reuse the same dictionary.
			if (ajk.ᢈ == null)
			{
				System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(14);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 0);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 1);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 2);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 3);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 4);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 5);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 6);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 7);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 8);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 9);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 10);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 11);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 12);
				map.Add(WelriTec.Collections.ColumnCollection.b("", key), 13);
				ajk.ᢈ = map;
			}
			if (ajk.ᢈ.TryGetValue(typeName, out index))
			{
				switch (index)
				{
					case 0:
					case 1:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 2:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 3:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 4:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 5:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 6:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 7:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 8:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 9:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 10:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 11:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 12:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
					case 13:
						return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
				}
			}
		}
		return string.Concat(WelriTec.Collections.ColumnCollection.b("", key), ᜅ().ToString(), WelriTec.Collections.ColumnCollection.b("", key));
	}
}
