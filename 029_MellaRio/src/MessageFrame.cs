/*
 * Converts a cell element into a compact record and back again. The CellElement constructor reads
 * the element's kind and its first one or two values into Data, Value, ValueKind, ExtraKind and
 * Flags, and ToEnvelope rebuilds a CellElement by choosing its setter from those same fields. In
 * Flags, 0x1 marks two pieces or a false attributes.lom(), 0x4 and 0x8 mark string first and
 * second pieces, 0x10 an error payload, 0x20 and 0x40 its two booleans, and bits 7 to 15 its code.
 */
using System;

internal class MessageFrame
{
	internal int Key;

	internal ushort Flags;

	internal object Value;

	internal object Data;

	/// <summary>
	/// Kind 6 is the unset default, and ToEnvelope reads an ExtraKind still at 6 as having no
	/// second value.
	/// </summary>
	internal AnchorType ValueKind = (AnchorType)6;

	internal AnchorType ExtraKind = (AnchorType)6;

	internal MessageFrame(int key)
	{
		Key = key;
	}

	/// <summary>
	/// For example, Flags 0x3B0 yields first true, second false and code 0x380 &gt;&gt; 7 = 7; the
	/// code field can hold 0 to 511.
	/// </summary>
	internal void ReadFlags(out bool first, out bool second, out int code)
	{
		first = ((Flags & 0x20) != 0);
		second = ((Flags & 0x40) != 0);
		code = (Flags & 0xFF80) >> 7;
	}

	internal bool HasPriority
	{
		get
		{
			// True when bit 0x1 is clear, that is, for piece collections with at most one item and
			// for attribute lists whose lom() is true.
			return (Flags & 1) == 0;
		}
	}

	internal bool HasRetry
	{
		get
		{
			return (Flags & 4) != 0;
		}
	}

	internal bool HasChecksum
	{
		get
		{
			return (Flags & 8) != 0;
		}
	}

	internal CellElement ToEnvelope(CellGroup group)
	{
		CellElement element = new CellElement(group, Key);
		if (HasPayload)
		{
			bool first;
			bool second;
			int code;
			ReadFlags(out first, out second, out code);
			ErrorValue2 errorValue = new ErrorValue2(first, second, code);
			element.qrs((ValueKind5)5);
			element.qrp(errorValue);
			errorValue.afri(Data);
			return element;
		}
		if (Data == null)
		{
			switch (ValueKind)
			{
			case (AnchorType)2:
				element.qrx();
				break;
			case (AnchorType)4:
				element.qrr();
				break;
			}
			return element;
		}
		if (ExtraKind == (AnchorType)6)
		{
			if (HasRetry)
			{
				element.qrr(Data.ToString());
			}
			else
			{
				element.qrs(ValueKind, Data, false, (AnchorType)6, null);
			}
			return element;
		}
		// Both values were recorded as strings here, so each is passed as text through the
		// one-argument qrr instead of the typed qrs.
		if (HasRetry && HasChecksum)
		{
			element.qrr(Data.ToString());
			if (Value != null)
			{
				element.qrr(Value.ToString());
			}
			return element;
		}
		element.qrs(ValueKind, Data, HasPriority, ExtraKind, Value);
		return element;
	}

	internal MessageFrame(CellElement element)
	{
		Key = element.qrv();
		switch (element.qru())
		{
		case (ValueKind5)3:
			{
				PieceCollection pieces = (PieceCollection)element.qrt();
				// A filtered collection is recorded as kind 2 with no data, so ToEnvelope later
				// takes the Data == null branch and calls qrx.
				if (pieces.Filtered)
				{
					ValueKind = (AnchorType)2;
					break;
				}
				if (pieces.Count > 0)
				{
					object firstItem = pieces.ascb(0);
					if (firstItem is BorderStyle2)
					{
						BorderStyle2 firstStyle = (BorderStyle2)firstItem;
						ValueKind = (AnchorType)5;
						Data = DateConverter.anfe(firstStyle.ogj(), element.qrw().akui().awlz().ardr().fev().ahgo().abzi());
					}
					else
					{
						ValueKind = (AnchorType)2;
						Data = firstItem;
						if (firstItem is string)
						{
							Flags = (ushort)(Flags | 4);
						}
					}
				}
				if (pieces.Count > 1)
				{
					Flags = (ushort)(Flags | 1);
					object secondItem = pieces.ascb(1);
					if (secondItem is BorderStyle2)
					{
						BorderStyle2 secondStyle = (BorderStyle2)secondItem;
						ExtraKind = (AnchorType)5;
						Value = DateConverter.anfe(secondStyle.ogj(), element.qrw().akui().awlz().ardr().fev().ahgo().abzi());
					}
					else
					{
						ExtraKind = (AnchorType)2;
						Value = secondItem;
						if (secondItem is string)
						{
							Flags = (ushort)(Flags | 8);
						}
					}
				}
				break;
			}
		case (ValueKind5)5:
			{
				ErrorValue2 errorValue = (ErrorValue2)element.qrt();
				Flags = 16;
				if (errorValue.afrj())
				{
					Flags = (ushort)(Flags | 0x20);
					ValueKind = (AnchorType)5;
				}
				else
				{
					ValueKind = (AnchorType)0;
				}
				if (errorValue.afrl())
				{
					Flags = (ushort)(Flags | 0x40);
				}
				// The cast back to ushort keeps only the code's low 9 bits; for example, code 7
				// adds 0x380.
				Flags = (ushort)(Flags | (uint)(errorValue.afri() << 7));
				Data = errorValue.afrk();
				break;
			}
		case (ValueKind5)1:
			{
				AttributeList2 attributes = (AttributeList2)element.qrt();
				if (!attributes.lom())
				{
					Flags = (ushort)(Flags | 1);
				}
				if (attributes.Count > 0)
				{
					NamedValue2 firstValue = attributes.lom(0);
					ValueKind = firstValue.GetKind();
					Data = firstValue.GetValue();
				}
				if (attributes.Count > 1)
				{
					NamedValue2 secondValue = attributes.lom(1);
					ExtraKind = secondValue.GetKind();
					Value = secondValue.GetValue();
				}
				break;
			}
		}
	}

	internal bool HasPayload
	{
		get
		{
			return (Flags & 0x10) != 0;
		}
	}
}
