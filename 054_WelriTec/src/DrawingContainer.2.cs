/*
 * Specializes the container for the msofbtDgContainer record. It finds its options child and
 * shape-record child by exact type and stores a document type. ApplyShapeMetrics walks the tree
 * under the shape-record child, counting ShapeLeaf nodes and taking the largest pup() value, and
 * writes both results into the options child through iym and iyj.
 */
using System;

internal partial class DrawingContainer : ShapeContainer2
{
	internal ShapeOptionsRecord OptionsRecord()
	{
		return this.FindChildByType(typeof(ShapeOptionsRecord)) as ShapeOptionsRecord;
	}

	internal ShapeRecordData ShapeRecord()
	{
		return this.FindChildByType(typeof(ShapeRecordData)) as ShapeRecordData;
	}

	internal WelriTec.Core.DataStreamParser.Escher.ShapeDocType DocType()
	{
		return cal;
	}

	internal void SetDocType(WelriTec.Core.DataStreamParser.Escher.ShapeDocType docType)
	{
		cal = docType;
	}

	internal DrawingContainer(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtDgContainer, document)
	{
	}

	/// <summary>
	/// Recurses depth-first through nested ShapeContainer2 children. For example, leaves with pup()
	/// 3 and 7, one of them inside a nested container, give shapeCount 2 and maxShapeId 7. With no
	/// leaves, both stay at the caller's starting values.
	/// </summary>
	private static void CountShapes(ShapeContainer2 container, ref int shapeCount, ref int maxShapeId)
	{
		for ( int index = 0 ; index < container.Children().Count ; index++ )
		{
			BlipRecordBase child = container.Children()[index] as BlipRecordBase;
			if ( child is ShapeLeaf )
			{
				maxShapeId = Math.Max(maxShapeId, (child as ShapeLeaf).pup());
				shapeCount = shapeCount + 1;
			}
			if ( child is ShapeContainer2 )
			{
				CountShapes(child as ShapeContainer2, ref shapeCount, ref maxShapeId);
			}
		}
	}

	internal void ApplyShapeMetrics()
	{
		int shapeCount = 0;
		int maxShapeId = 0;
		// Requires both the shape-record child and the options child to be present, and the
		// shape-record child must be a ShapeContainer2 for the cast to succeed.
		CountShapes((ShapeContainer2)ShapeRecord(), ref shapeCount, ref maxShapeId);
		this.OptionsRecord().iym(shapeCount);
		this.OptionsRecord().iyj(maxShapeId);
	}

	internal override BlipRecordBase __n4e07408562bedb8b60ce05c1()
	{
		// The base copy rebuilds the children; the document type in cal is carried over here.
		DrawingContainer copy = (DrawingContainer)base.__n4e07408562bedb8b60ce05c1();
		copy.cal = cal;
		copy.bzj = bzj;
		return copy;
	}
}
