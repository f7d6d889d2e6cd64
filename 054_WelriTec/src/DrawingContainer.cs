/*
 * A drawing container record of type msofbtDgContainer that holds shapes and looks up its
 * shape-properties and client-data children by CLR type. UpdateCounts walks every shape under the
 * client-data child and writes two results into the ShapeProperties child through rbc and raz: how
 * many shapes it found and the largest coq() value among them. Clone copies docType and Media on
 * top of what the base clone copies.
 */
using WelriTec;
using WelriTec.Core.Escher;
using System;

internal class DrawingContainer : ShapeContainer
{
	private WelriTec.Core.DataStreamParser.Escher.ShapeDocType docType;

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeProperties ShapeProperties()
	{
		// The as cast yields null when the lookup returns nothing or an object of another type, so
		// callers must handle null.
		return FindChildByClrType(typeof(ShapeProperties)) as ShapeProperties;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ClientDataRecord2 ClientData()
	{
		return FindChildByClrType(typeof(ClientDataRecord2)) as ClientDataRecord2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Core.DataStreamParser.Escher.ShapeDocType DocType()
	{
		return docType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDocType(WelriTec.Core.DataStreamParser.Escher.ShapeDocType value)
	{
		docType = value;
	}

	internal DrawingContainer(Document document)
		: base(MSOFBT.msofbtDgContainer, document)
	{
	}

	/// <summary>
	/// Walks depth first and accumulates into the ref arguments. For example, two top-level shapes
	/// with coq() 3 and 7, plus a nested non-shape container holding a shape with coq() 5, give
	/// count 3 and maxId 7.
	/// </summary>
	private static void CountShapes(ShapeContainer container, ref int count, ref int maxId)
	{
		for (int i = 0; i < container.Children().Count; i++)
		{
			EscherObject child = container.Children()[i] as EscherObject;
			if (child is EscherShape)
			{
				EscherShape shape = child as EscherShape;
				maxId = Math.Max(maxId, shape.coq());
				count++;
			}
			// This check is separate from the shape check above, so a child that is both a shape
			// and a container is counted and then also descended into.
			if (child is ShapeContainer)
			{
				CountShapes(child as ShapeContainer, ref count, ref maxId);
			}
		}
	}

	internal void UpdateCounts()
	{
		int count = 0;
		int maxId = 0;
		// Needs a client-data child that is also a ShapeContainer; otherwise the cast or the walk
		// throws. A tree with no shapes writes 0 for both values.
		CountShapes((ShapeContainer)(object)ClientData(), ref count, ref maxId);
		ShapeProperties().rbc(count);
		ShapeProperties().raz(maxId);
	}

	internal override EscherObject Clone()
	{
		// The base clone gives the copy its children; the two fields set below are not carried
		// over by that clone.
		DrawingContainer obj = (DrawingContainer)(object)base.Clone();
		obj.docType = docType;
		obj.Media = Media;
		return obj;
	}
}
