/*
 * Holds an ordered list of child records and provides recursive depth-first walks over it:
 * finding, removing and renumbering shapes, locating a parent, refreshing flagged shapes, writing
 * the list to a stream, deep copying and releasing. AssignShapeIds passes running counters by ref
 * through the whole subtree, so ids follow child order across nesting levels, and picture frames
 * draw from a separate counter. Lookups by type or by record kind scan only direct children and
 * return the first match.
 */
using System;
using System.IO;

internal partial class ShapeContainer2 : BlipRecordBase
{
	internal ShapeList Children()
	{
		return caf;
	}

	internal ShapeContainer2(WelriTec.Document document) : base(document)
	{
		this.caf = new ShapeList(document);
	}

	internal ShapeContainer2(WelriTec.Core.Escher.MSOFBT recordType, WelriTec.Document document) : base(document)
	{
		this.caf = new ShapeList(document);
		bzk().lrf(true);
		bzk().lrf(recordType);
	}

	/// <summary>
	/// Searches depth-first for the first ShapeContainer whose ShapeRecord().pup() equals shapeId
	/// and removes it from its direct parent's list. ShapeContainer children are matched but never
	/// descended into. The loop breaks right after the removal, so the cached count is not used on
	/// the shortened list. Returns false if nothing matched.
	/// </summary>
	internal static bool RemoveShapeById(ShapeContainer2 container, int shapeId)
	{
		bool removed = false;
		BlipRecordBase child = null;
		for ( int index = 0, count = container.Children().Count ; index < count ; index++ )
		{
			child = container.Children()[index] as BlipRecordBase;
			if ( child is ShapeContainer )
			{
				if ( (child as ShapeContainer).ShapeRecord().pup() == shapeId )
				{
					container.Children().Remove(child);
					removed = true;
					break;
				}
			}
			else if ( child is ShapeContainer2 )
			{
				removed = RemoveShapeById(child as ShapeContainer2, shapeId);
				if ( removed )
				{
					break;
				}
			}
		}
		return removed;
	}

	/// <summary>
	/// Renumbers the subtree in child order. Each ShapeLeaf takes the next id, each PropertyTable
	/// may advance textId, and each ShapeText receives the current textId, so a ShapeText placed
	/// after a PropertyTable sees the value just assigned. Because the counters are shared by ref,
	/// nested containers continue the same sequence.
	/// </summary>
	internal void AssignShapeIds(WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureShapeId, ref int textId, ref int textBoxIndex)
	{
		BlipRecordBase child = null;
		for ( int index = 0, count = Children().Count ; index < count ; index++ )
		{
			child = Children()[index] as BlipRecordBase;
			if ( child is ShapeLeaf )
			{
				AssignLeafShapeId(child as ShapeLeaf, textBoxes, ref shapeId, ref pictureShapeId, ref textBoxIndex);
			}
			if ( child is PropertyTable )
			{
				AssignTextIds(child as PropertyTable, ref textId);
			}
			if ( child is ShapeText )
			{
				(child as ShapeText).gnw(textId);
			}
			if ( child is ShapeContainer2 )
			{
				(child as ShapeContainer2).AssignShapeIds(textBoxes, ref shapeId, ref pictureShapeId, ref textId, ref textBoxIndex);
			}
		}
	}

	/// <summary>
	/// Returns the pup() of the first ShapeLeaf met depth-first, or 0 if there is none. A nested
	/// result of 0 lets the search go on to later siblings.
	/// </summary>
	internal int GetLastShapeId()
	{
		int shapeId = 0;
		BlipRecordBase child = null;
		for ( int index = 0, count = Children().Count ; index < count ; index++ )
		{
			child = Children()[index] as BlipRecordBase;
			if ( child is ShapeLeaf )
			{
				shapeId = (child as ShapeLeaf).pup();
				break;
			}
			else if ( child is ShapeContainer2 )
			{
				shapeId = (child as ShapeContainer2).GetLastShapeId();
				if ( shapeId != 0 )
				{
					break;
				}
			}
		}
		return shapeId;
	}

	/// <summary>
	/// Writes shapeId into the same first leaf that GetLastShapeId reads. Returns false when the
	/// subtree has no leaf.
	/// </summary>
	internal bool TrySetShapeId(int shapeId)
	{
		bool isSet = false;
		BlipRecordBase child = null;
		for ( int index = 0, count = Children().Count ; index < count ; index++ )
		{
			child = Children()[index] as BlipRecordBase;
			if ( child is ShapeLeaf )
			{
				(child as ShapeLeaf).pup(shapeId);
				isSet = true;
				break;
			}
			else if ( child is ShapeContainer2 )
			{
				isSet = (child as ShapeContainer2).TrySetShapeId(shapeId);
				if ( isSet )
				{
					break;
				}
			}
		}
		return isSet;
	}

	internal BlipRecordBase FindChildByRecord(WelriTec.Core.Escher.MSOFBT recordType)
	{
		for ( int index = 0, count = caf.Count ; index < count ; index++ )
		{
			BlipRecordBase child = caf[index] as BlipRecordBase;
			if ( (child.bzk().lrh() == recordType) )
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Compares the exact runtime type, so an instance of a subclass of type does not match.
	/// </summary>
	internal BlipRecordBase FindChildByType(Type type)
	{
		for ( int index = 0, count = caf.Count ; index < count ; index++ )
		{
			BlipRecordBase child = caf[index] as BlipRecordBase;
			if ( child.GetType() == type )
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the direct parent of target within this subtree, or null if target is not found. The
	/// search starts at the children, so passing this container itself yields null.
	/// </summary>
	internal ShapeContainer2 FindContainerOf(ShapeContainer2 target)
	{
		for ( int index = 0 ; index < caf.Count ; index++ )
		{
			ShapeContainer2 child = caf[index] as ShapeContainer2;
			if ( child == target )
			{
				return this;
			}
			if ( child == null )
			{
				continue;
			}
			ShapeContainer2 found = child.FindContainerOf(target);
			if ( found != null )
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Passes the header's lrg() to hiy along with the stream, whereas SaveContent writes the list
	/// alone.
	/// </summary>
	protected override void SaveWithRecord(Stream stream)
	{
		this.caf.hiy(stream, bzk().lrg());
	}

	protected override void SaveContent(Stream stream)
	{
		caf.hiy(stream);
	}

	internal override BlipRecordBase __n4e07408562bedb8b60ce05c1()
	{
		// The copy comes from the header's lri() and must be a ShapeContainer2 for the Add below
		// to work. Each child copies itself through its own override, so nested containers are
		// copied recursively.
		BlipRecordBase copy = bzk().lri();
		foreach ( BlipRecordBase child in Children() )
		{
			BlipRecordBase childHeader = child.bzk().lri();
			childHeader.bzl(child.bzk().lrj());
			(copy as ShapeContainer2).Children().Add(child.__n4e07408562bedb8b60ce05c1());
		}
		copy.bzj = bzj;
		return copy;
	}

	internal virtual void Initialize(WelriTec.Document document)
	{
	}

	/// <summary>
	/// Only ShapeContainer children whose ShapeRecord().puh() is true are refreshed, and they are
	/// not descended into; other containers are walked recursively.
	/// </summary>
	internal void UpdateShapes()
	{
		BlipRecordBase child = null;
		for ( int index = 0, count = Children().Count ; index < count ; index++ )
		{
			child = Children()[index] as BlipRecordBase;
			if ( child is ShapeContainer )
			{
				ShapeContainer shape = child as ShapeContainer;
				if ( shape.ShapeRecord().puh() )
				{
					shape.UpdateShapeFlags();
				}
			}
			else if ( child is ShapeContainer2 )
			{
				(child as ShapeContainer2).UpdateShapes();
			}
		}
	}

	/// <summary>
	/// Each table advances textId by 65536 at most once. For example, with textId 0 and key 128
	/// present, 128 gets 65536; if key 267 is also present on a host-control shape, it reuses
	/// 65536. If only 267 is present, textId still advances to 65536. Key 138 is then removed.
	/// </summary>
	private void AssignTextIds(PropertyTable properties, ref int textId)
	{
		int startTextId = textId;
		FixedProperty property = null;
		if ( (properties.mmu().ContainsKey(128)) )
		{
			property = properties.mmu()[128] as FixedProperty;
			textId = textId + 65536;
			property.sfj((uint)textId);
		}
		if ( properties.mmu().ContainsKey(267) && (this as ShapeContainer).ShapeRecord().puc() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptHostControl )
		{
			property = properties.mmu()[267] as FixedProperty;
			if ( startTextId == textId )
			{
				textId = textId + 65536;
			}
			property.sfj((uint)textId);
		}
		if ( (properties.mmu().ContainsKey(138)) )
		{
			properties.mmu().Remove(138);
		}
	}

	/// <summary>
	/// Picture frames take pictureShapeId and return early, so they never use a text-box slot.
	/// Other leaves take shapeId; for example, 5 gives the leaf 5 and leaves the counter at 6. When
	/// the text-box conditions hold, the new id becomes the Spid of textBoxes[textBoxIndex], which
	/// then advances, so there must be an entry at that index.
	/// </summary>
	private void AssignLeafShapeId(ShapeLeaf leaf, WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureShapeId, ref int textBoxIndex)
	{
		if ( leaf.puc() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptPictureFrame )
		{
			leaf.pup(pictureShapeId);
			pictureShapeId = pictureShapeId + 1;
			return;
		}
		leaf.pup(shapeId);
		shapeId = shapeId + 1;
		if ( textBoxes != null && (this is ShapeContainer) && (this as ShapeContainer).ShapeProperties() != null
			&& ((this as ShapeContainer).ShapeProperties().mmt() != null
				|| (this as ShapeContainer).ShapeRecord().puc() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptHostControl)
			&& textBoxes.Count > 0 )
		{
			(textBoxes[textBoxIndex] as WelriTec.Fields.TextBox).Spid = leaf.pup();
			textBoxIndex = textBoxIndex + 1;
		}
	}

	internal override void Release()
	{
		// An empty or missing list is set to null, but a filled list is kept after its children
		// are released.
		if ( caf == null || caf.Count == 0 )
		{
			caf = null;
			return;
		}
		for ( int index = 0, count = caf.Count ; index < count ; index++ )
		{
			object child = caf[index];
			if ( (child is ShapeContainer2) )
			{
				(child as ShapeContainer2).Release();
			}
			else if ( (child is BlipRecordBase) )
			{
				(child as BlipRecordBase).Release();
			}
			else if ( (child is BitHelper) )
			{
				(child as BitHelper).Release();
			}
		}
	}
}
