/*
 * Maps a tag code read from a binary stream onto operand types, using the same nine codes in three
 * places. PeekMarker tests whether the code is one of them, ReadInstance returns a shared instance
 * for it, and the override adds a new instance through hrr. Codes 61469 and 61482 both lead to
 * StrokeOperand.
 */
using System;
using System.IO;
using LanvoDex.ColorSpace;

internal class ElementReader : NodeBase
{
	internal static bool PeekMarker(BinaryReader reader)
	{
		ProfileTag tag = new ProfileTag();
		tag.__n5feceb66ffc86f38d952786c(reader);
		int code = tag.ndi();
		bool result = code == 61447
			|| code == 61466
			|| code == 61467
			|| code == 61468
			|| code == 61469
			|| code == 61470
			|| code == 61471
			|| code == 61481
			|| code == 61482;
		// Stepping back 8 bytes lets a later read see the same tag again, provided the tag read
		// took exactly 8 bytes.
		reader.BaseStream.Position -= 8L;
		return result;
	}

	public static Operand ReadInstance(BinaryReader reader)
	{
		ProfileTag tag = new ProfileTag();
		tag.__n5feceb66ffc86f38d952786c(reader);
		reader.BaseStream.Position -= 8L;
		int code = tag.ndi();
		switch (code)
		{
			case 61447:
				return EndOperand.zrk();
			case 61466:
				return FillOperand.kwv();
			case 61467:
				return PaintOperand.kww();
			case 61468:
				return ResetOperand.acvk();
			case 61469:
				return StrokeOperand.ehl();
			case 61470:
				return NullOperand.wxs();
			case 61471:
				return ClipOperand.pvd();
			case 61481:
				return ClosePathOperand.ehm();
			case 61482:
				return StrokeOperand.ehl();
		}
		// An unrecognized code yields a fresh Operand with its fields set to -1 instead of an
		// exception.
		Operand operand = new Operand();
		operand.sjf((short)(-1));
		operand.sje(-1L);
		operand.sjf(-1);
		operand.sjh(-1);
		return operand;
	}

	protected override void __na4ecdd704d258aa841bb3f9a(int code)
	{
		switch (code)
		{
			case 61447:
				hrr(new EndOperand());
				return;
			case 61466:
				hrr(new FillOperand());
				return;
			case 61467:
				hrr(new PaintOperand());
				return;
			case 61468:
				hrr(new ResetOperand());
				return;
			case 61469:
				hrr(new StrokeOperand());
				return;
			case 61470:
				hrr(new NullOperand());
				return;
			case 61471:
				hrr(new ClipOperand());
				return;
			case 61481:
				hrr(new ClosePathOperand());
				return;
			case 61482:
				hrr(new StrokeOperand());
				return;
		}
		// Unlike ReadInstance, an unknown code here throws instead of returning a placeholder.
		throw new Exception(PdfICCColor.b("", 16));
	}
}
