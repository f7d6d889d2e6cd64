/*
 * Gives typed read and write access to the values of an embedded object. Each accessor reads or
 * writes one integer key in the wrapped PropertyBag2, so all state lives in that bag. The payload
 * is an EmbeddedObject, which is either a storage-backed EmbeddedPackage or a StreamNode, and the
 * class id and stream lookups branch on its kind. Saving and display text both go through the
 * payload and pass it the display name.
 */
using System;
using System.Collections;
using System.IO;

internal class OleObjectData
{
	/// <summary>
	/// Every accessor reads and writes through this bag, and reads cast the stored value, so a
	/// value of another type throws when read.
	/// </summary>
	private readonly PropertyBag2 properties;

	internal OleObjectData(PropertyBag2 A_0)
	{
		properties = A_0;
	}

	public void Save(Stream A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
		}
		if (HasValidFormatName())
		{
			throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
		}
		Payload().Save(A_0, DisplayName());
	}

	public void SaveToFile(string A_0)
	{
		// File.Create replaces any existing file, and the using block closes the stream even if
		// Save throws.
		using (Stream stream = File.Create(A_0))
		{
			Save(stream);
		}
	}

	public string GetDisplayText()
	{
		// With no payload the display text is the empty string, not null.
		if (Payload() == null)
		{
			return "";
		}
		return Payload().GetDisplayText(DisplayName());
	}

	public MemoryStream GetStream(string A_0)
	{
		if (StoragePayload() != null)
		{
			// The storage is indexed as a SortedList keyed by stream name, so an absent name
			// yields null.
			return (MemoryStream)((SortedList)StoragePayload().Storage())[A_0];
		}
		return null;
	}

	internal bool HasNoObject()
	{
		// This is true only when a format name is set and no payload is stored.
		if (HasValidFormatName())
		{
			return Payload() == null;
		}
		return false;
	}

	public string DisplayName()
	{
		return (string)GetProperty(4113);
	}

	public void SetDisplayName(string A_0)
	{
		StringUtil.CheckNotNull(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 6));
		SetProperty(4113, A_0);
	}

	public bool HasValidFormatName()
	{
		return StringUtil.HasValue(FormatName());
	}

	public string FormatName()
	{
		return (string)GetProperty(4114);
	}

	public void SetFormatName(string A_0)
	{
		StringUtil.CheckNotNull(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 3));
		SetProperty(4114, A_0);
	}

	public string ClassName()
	{
		return (string)GetProperty(4115);
	}

	public void SetClassName(string A_0)
	{
		StringUtil.CheckNotNull(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 0));
		SetProperty(4115, A_0);
	}

	public bool IsEmbedded()
	{
		return (bool)GetProperty(4116);
	}

	public void SetEmbedded(bool A_0)
	{
		SetProperty(4116, A_0);
	}

	public bool IsCached()
	{
		return (bool)GetProperty(826);
	}

	internal void SetCached(bool A_0)
	{
		SetProperty(826, A_0);
	}

	public bool IsLocked()
	{
		return (bool)GetProperty(4117);
	}

	public void SetLocked(bool A_0)
	{
		SetProperty(4117, A_0);
	}

	public Guid GetClassId()
	{
		// The package's storage class id is checked first, and any other payload gives Guid.Empty.
		if (StoragePayload() != null)
		{
			return StoragePayload().Storage().GetClassId();
		}
		if (StreamPayload() != null)
		{
			return StreamPayload().GetClassId();
		}
		return Guid.Empty;
	}

	internal EmbeddedObject Payload()
	{
		return (EmbeddedObject)GetProperty(4112);
	}

	internal void SetPayload(EmbeddedObject A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 15));
		}
		SetProperty(4112, A_0);
		// This recomputes the cached flag for the new payload; for stream payloads, or storages
		// missing the looked-up entry, the flag is left unchanged.
		UpdateCachedState();
	}

	internal EmbeddedPackage StoragePayload()
	{
		return Payload() as EmbeddedPackage;
	}

	internal StreamNode StreamPayload()
	{
		return Payload() as StreamNode;
	}

	private void UpdateCachedState()
	{
		if (StoragePayload() == null)
		{
			return;
		}
		if (!((SortedList)StoragePayload().Storage()).Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 18)))
		{
			return;
		}
		// The parsed record's icon check alone decides the cached flag.
		OdtShapeRecord record = new OdtShapeRecord(StoragePayload().Storage());
		SetCached(record.HasIcon());
	}

	internal int Options()
	{
		return (int)GetProperty(267);
	}

	internal void SetOptions(int A_0)
	{
		SetProperty(267, A_0);
	}

	internal WelriTec.Fields.Shape.OleLinkType LinkType()
	{
		return (WelriTec.Fields.Shape.OleLinkType)GetProperty(4118);
	}

	internal void SetLinkType(WelriTec.Fields.Shape.OleLinkType A_0)
	{
		SetProperty(4118, A_0);
	}

	internal int UpdateCount()
	{
		return (int)GetProperty(4119);
	}

	internal void SetUpdateCount(int A_0)
	{
		SetProperty(4119, A_0);
	}

	private object GetProperty(int A_0)
	{
		return properties.GetValue(A_0);
	}

	private void SetProperty(int A_0, object A_1)
	{
		properties.SetValue(A_0, A_1);
	}
}
