// The Office drawing container record of the .doc reader's record family (OfficeArtRecord with the EscherRecord2 header): its child records, read and written in turn.
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class EscherContainerBase : OfficeArtRecord
{
	private ArrayList children = new ArrayList();

	internal EscherContainerBase(Document document)
		: base(document)
	{
		GetHeader().IsContainer = true;
	}

	// Containers carry record version 0xF (EscherRecord2.IsContainer).
	internal EscherContainerBase(MSOFBT type, Document document)
		: base(type, 0xF, document)
	{
	}

	internal ArrayList GetChildRecords()
	{
		return children;
	}

	internal int Count
	{
		get { return children.Count; }
	}

	internal OfficeArtRecord this[int index]
	{
		get { return (OfficeArtRecord)children[index]; }
	}

	/// <summary>
	/// Reads records one after another over the next size bytes (a .doc picture's data block: its shape container, then its blip store entries).
	/// </summary>
	internal void Read(Stream stream, int size)
	{
		children.Clear();
		long end = stream.Position + size;
		while (stream.Position < end)
		{
			OfficeArtRecord child = EscherRecord2.Read(stream, document);
			if (child != null)
			{
				children.Add(child);
			}
		}
	}

	internal ArrayList hmy()
	{
		return children;
	}

	internal ArrayList GetChildren()
	{
		return children;
	}

	internal OfficeArtRecord FindChildRecord(Type type)
	{
		for (int i = 0; i < children.Count; i++)
		{
			if (children[i].GetType() == type)
			{
				return children[i] as OfficeArtRecord;
			}
		}
		return null;
	}

	internal OfficeArtRecord hmz(MSOFBT type)
	{
		for (int i = 0; i < children.Count; i++)
		{
			OfficeArtRecord child = children[i] as OfficeArtRecord;
			if (child != null && child.GetHeader().Type == type)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the container in this subtree that directly holds the given container, or null.
	/// </summary>
	internal EscherContainerBase hmz(EscherContainerBase container)
	{
		for (int i = 0; i < children.Count; i++)
		{
			EscherContainerBase child = children[i] as EscherContainerBase;
			if (child == container)
			{
				return this;
			}
			if (child != null)
			{
				EscherContainerBase found = child.hmz(container);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Removes the first shape container with the given shape id found depth-first; false when none matches.
	/// </summary>
	internal static bool hmz(EscherContainerBase container, int shapeId)
	{
		bool removed = false;
		int count = container.children.Count;
		for (int i = 0; i < count && !removed; i++)
		{
			object child = container.children[i];
			if (child is ShapeRecordBuilder)
			{
				if ((child as ShapeRecordBuilder).GetShapeRecord().uky() == shapeId)
				{
					container.children.Remove(child);
					removed = true;
				}
			}
			else if (child is EscherContainerBase)
			{
				removed = hmz(child as EscherContainerBase, shapeId);
			}
		}
		return removed;
	}

	/// <summary>
	/// Writes the shape id into the first shape record found depth-first; false when the tree holds none.
	/// </summary>
	internal bool TrySetShapeId(int shapeId)
	{
		for (int i = 0; i < children.Count; i++)
		{
			if (children[i] is EscherContainerBase)
			{
				if ((children[i] as EscherContainerBase).TrySetShapeId(shapeId))
				{
					return true;
				}
			}
			else if (children[i] is ShapeRecord)
			{
				(children[i] as ShapeRecord).SetShapeId(shapeId);
				return true;
			}
		}
		return false;
	}

	internal override void Reset2()
	{
		base.Reset2();
		foreach (OfficeArtRecord child in children)
		{
			child.Reset2();
		}
	}

	protected override void ReadBody(Stream stream)
	{
		children.Clear();
		long end = stream.Position + GetHeader().Length;
		while (stream.Position < end)
		{
			OfficeArtRecord child = EscherRecord2.Read(stream, document);
			if (child != null)
			{
				children.Add(child);
			}
		}
	}

	protected override void WriteBody(Stream stream)
	{
		foreach (OfficeArtRecord child in children)
		{
			child.SaveRecord(stream);
		}
	}

	/// <summary>
	/// A copy of the same record class with its own header and deep copies of the children.
	/// </summary>
	internal override OfficeArtRecord Duplicate()
	{
		EscherContainerBase copy = (EscherContainerBase)MemberwiseClone();
		copy.SetHeader(GetHeader().Clone());
		copy.children = new ArrayList();
		foreach (OfficeArtRecord child in children)
		{
			copy.children.Add(child.Duplicate());
		}
		return copy;
	}

	internal virtual OfficeArtRecord Clone()
	{
		return Duplicate();
	}

	// DocumentDrawing.MapShapeId: a shape copied into another document is attached to it.
	internal void hmz(Document document)
	{
		Attach(document);
	}

	internal virtual void Attach(Document document)
	{
		this.document = document;
		GetHeader().Document = document;
	}
}
