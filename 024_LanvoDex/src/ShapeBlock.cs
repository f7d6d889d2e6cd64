/*
 * Holds a list of ShapeItem entries and the node data some of them carry. Reading first parses
 * itemCount items. Then, for each item whose apyo().ucb() is true and whose apyn() is positive, it
 * picks a node type from the item's property and parses that node from the same stream, so all
 * items precede all node data. Writing mirrors this: all items first, then the node of each item
 * flagged by ucb that has a non-null ucc().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

internal class ShapeBlock : RecordBase
{
	private ArrayList items;
	private byte[] payload;
	private Int32 itemCount;

	public ArrayList Items() { return items; }

	public byte[] Payload() { return payload; }
	public void SetPayload(byte[] value) { payload = value; }

	/// <summary>
	/// Only count is stored, and it sets how many items ReadContent parses. The parameterless
	/// constructor leaves itemCount at zero, so reading then parses no items.
	/// </summary>
	public ShapeBlock(Int32 reserved,Int32 count)
	{
		items = new ArrayList();
		itemCount = count;
	}

	public ShapeBlock()
	{
		items = new ArrayList();
	}

	protected override void ReadContent(BinaryReader reader)
	{
		ShapeItem segment;

		Int32 count = 0;

		while(count < itemCount)
		{
			segment = new ShapeItem();
			segment.__n5feceb66ffc86f38d952786c(reader);
			Items().Add(segment);
			count++;
		}

		IEnumerator etor = Items().GetEnumerator();
		while (etor.MoveNext())
		{
			ShapeItem seg = (ShapeItem)etor.Current;
			if (!seg.apyo().ucb())
			{
				continue;
			}
			if( seg.apyn() <= 0)
			{
				continue;
			}
			spr8602.Properties properties = seg.apyo().ubz();
			switch (properties)
			{
				case spr8602.Properties.pVertices:
					seg.apyo().ubz(new VertexNode());
					break;

				case spr8602.Properties.pSegmentInfo:
					seg.apyo().ubz(new SegmentInfoNode());
					break;

				case spr8602.Properties.pConnectionSites:
					seg.apyo().ubz(new ConnectionSiteNode());
					break;

				case spr8602.Properties.pGuides:
					seg.apyo().ubz(new GuideNode());
					break;

				// Any other property gets a CountMarker sized by apyn(); for example, an apyn() of
				// 3 gives CountMarker(3).
				default:
					seg.apyo().ubz(new CountMarker((Int32)seg.apyn()));
					break;
			}

			// Node data is parsed in item order, directly after the node is attached, so it must
			// appear in the stream in the same order as the items.
			seg.apyo().ucc().__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		ShapeItem currentSegment;

		currentSegment = null;
		IEnumerator etor = Items().GetEnumerator();
		while (etor.MoveNext())
		{
			currentSegment = (ShapeItem)etor.Current;
			currentSegment.__n06de973bb45531d52cdbd483(writer);
		}

		etor = Items().GetEnumerator();
		while (etor.MoveNext())
		{
			currentSegment = (ShapeItem)etor.Current;
			if (!currentSegment.apyo().ucb())
			{
				continue;
			}
			if (currentSegment.apyo().ucc() == null)
			{
				continue;
			}
			currentSegment.apyo().ucc().__n06de973bb45531d52cdbd483(writer);
		}

		return;
	}
}
