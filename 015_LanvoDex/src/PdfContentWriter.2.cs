/*
 * Turns named operators into settings: each name is looked up in a static table built on first
 * use, and the matching handler pops numeric operands and stores them, converted to uint, long,
 * int, bool or a composite, into the shared FilterOptions. Some handlers, when writeOffsets is
 * true, also append a shifted, encoded copy of the value and one or two tag bytes to an in-memory
 * buffer, then set the active flag. The buffer, the item list and that flag are exposed through
 * IStreamHolder. Source must be assigned before those writing handlers run, because they read its
 * shift values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using LanvoDex.Actions;

internal class PdfContentWriter : IFilter, IStreamHolder
{
	/// <summary>
	/// Maps each key built by PdfNamedAction.b to a handler index for the switch in RunOperation;
	/// it is shared by all instances and filled once on the first call.
	/// </summary>
	private static Dictionary<string, int> operatorIndices;

	/// <summary>
	/// Receives the encoded values and tag bytes; it is returned by IsEnabled() and
	/// IStreamHolder.Buffer().
	/// </summary>
	private MemoryStream buffer;

	/// <summary>
	/// Returned as is through IStreamHolder.Items.
	/// </summary>
	private ArrayList items;

	/// <summary>
	/// Set to true by each writing handler once it has appended to the buffer; it is read through
	/// IStreamHolder.IsEnabled.
	/// </summary>
	private bool active;

	/// <summary>
	/// When false, the WriteLong handlers still update options but append nothing to the buffer.
	/// </summary>
	private bool writeOffsets;

	private DocumentModel source;

	private FilterOptions options;

	public PdfContentWriter(ContentContext context, FilterOptions options, bool writeOffsets)
		: base(context)
	{
		this.options = options;
		this.buffer = new MemoryStream();
		this.items = new ArrayList();
		this.writeOffsets = writeOffsets;
	}

	/// <summary>
	/// A null name or a name missing from the table returns without popping anything, so its
	/// operands stay in place.
	/// </summary>
	public override void RunOperation(string name)
	{
		int index;
		if (name == null)
		{
			return;
		}
		if (operatorIndices == null)
		{
			// The capacity of 34 matches the 34 entries added below; Add throws ArgumentException
			// if two calls to PdfNamedAction.b give the same key.
			Dictionary<string, int> table = new Dictionary<string, int>(34);
			table.Add(PdfNamedAction.b("/A", 13), 0);
			table.Add(PdfNamedAction.b("/B", 13), 1);
			table.Add(PdfNamedAction.b("/L", 13), 2);
			table.Add(PdfNamedAction.b("/R", 13), 3);
			table.Add(PdfNamedAction.b("/T", 13), 4);
			table.Add(PdfNamedAction.b("/C", 13), 5);
			table.Add(PdfNamedAction.b("/I", 13), 6);
			table.Add(PdfNamedAction.b("/F", 13), 7);
			table.Add(PdfNamedAction.b("/a", 13), 8);
			table.Add(PdfNamedAction.b("/b", 13), 9);
			table.Add(PdfNamedAction.b("/v", 13), 10);
			table.Add(PdfNamedAction.b("/q", 13), 11);
			table.Add(PdfNamedAction.b("/Q", 13), 12);
			table.Add(PdfNamedAction.b("/V", 13), 13);
			table.Add(PdfNamedAction.b("/w", 13), 14);
			table.Add(PdfNamedAction.b("/M", 13), 15);
			table.Add(PdfNamedAction.b("/D", 13), 16);
			table.Add(PdfNamedAction.b("/U", 13), 17);
			table.Add(PdfNamedAction.b("/d", 13), 18);
			table.Add(PdfNamedAction.b("/S", 13), 19);
			table.Add(PdfNamedAction.b("/W", 13), 20);
			table.Add(PdfNamedAction.b("/i", 13), 21);
			table.Add(PdfNamedAction.b("/J", 13), 22);
			table.Add(PdfNamedAction.b("/j", 13), 23);
			table.Add(PdfNamedAction.b("/g", 13), 24);
			table.Add(PdfNamedAction.b("/G", 13), 25);
			table.Add(PdfNamedAction.b("/k", 13), 26);
			table.Add(PdfNamedAction.b("/K", 13), 27);
			table.Add(PdfNamedAction.b("/e", 13), 28);
			table.Add(PdfNamedAction.b("/E", 13), 29);
			table.Add(PdfNamedAction.b("/s", 13), 30);
			table.Add(PdfNamedAction.b("/f", 13), 31);
			table.Add(PdfNamedAction.b("/F*", 13), 32);
			table.Add(PdfNamedAction.b("/B*", 13), 33);
			operatorIndices = table;
		}
		if (!operatorIndices.TryGetValue(name, out index))
		{
			return;
		}
		// Each case calls exactly one handler; each index from 0 to 33 has a case, so default is
		// reached only if the table holds an index outside that range.
		switch (index)
		{
			case 0:
				this.ApplyUint1();
				break;
			case 1:
				this.ApplyUint2();
				break;
			case 2:
				this.ApplyUint3();
				break;
			case 3:
				this.ApplyUint4();
				break;
			case 4:
				this.ApplyUint5();
				break;
			case 5:
				this.ApplyQuad();
				break;
			case 6:
				this.ApplyLong1();
				break;
			case 7:
				this.ApplyDoubleArray();
				break;
			case 8:
				this.WriteLongRecord15();
				break;
			case 9:
				this.WriteLongRecord16();
				break;
			case 10:
				this.WriteLongRecord18();
				break;
			case 11:
				this.WriteLongPair18();
				break;
			case 12:
				this.ApplyUint6();
				break;
			case 13:
				this.ApplyBool();
				break;
			case 14:
				this.ApplyLong2();
				break;
			case 15:
				this.ApplyLong3();
				break;
			case 16:
				this.ApplyLong4();
				break;
			case 17:
				this.ApplyInt1();
				break;
			case 18:
				this.ApplyInt2();
				break;
			case 19:
				this.ApplyMatrix6();
				break;
			case 20:
				this.ApplyLong5();
				break;
			case 21:
				this.Items();
				break;
			case 22:
				this.ApplyUint8();
				break;
			case 23:
				this.ApplyUint9();
				break;
			case 24:
				this.DoNothing();
				break;
			case 25:
				this.ApplyUintTriple();
				break;
			case 26:
				this.ApplyLong6();
				break;
			case 27:
				this.ApplyLong7();
				break;
			case 28:
				this.ApplyLong8();
				break;
			case 29:
				this.ApplyUint10();
				break;
			case 30:
				this.ApplyLong9();
				break;
			case 31:
				this.WriteLongRecord12();
				break;
			case 32:
				this.WriteLongRecord13();
				break;
			case 33:
				this.ApplyUint11();
				break;
			default:
				break;
		}
	}

	public void ApplyUint1()
	{
		double num = this.Operands().PopDouble();
		// The cast drops the fractional part, so an operand of 2.9 is stored as 2; every
		// single-value Apply handler below converts this way.
		this.options.Uint1 = (uint)num;
	}

	public void ApplyUint2()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint2 = (uint)num;
	}

	public void ApplyUint3()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint3 = (uint)num;
	}

	public void ApplyUint4()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint4 = (uint)num;
	}

	public void ApplyUint5()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint5 = (uint)num;
	}

	/// <summary>
	/// The four values are popped in one order and passed in the reverse order, so the first one
	/// popped becomes the last Quad argument.
	/// </summary>
	public void ApplyQuad()
	{
		double num = this.Operands().PopDouble();
		double num2 = this.Operands().PopDouble();
		double num3 = this.Operands().PopDouble();
		double num4 = this.Operands().PopDouble();
		this.options.Bounds = new Quad(num4, num3, num2, num);
	}

	public void ApplyLong1()
	{
		double num = this.Operands().PopDouble();
		this.options.Long1 = (long)num;
	}

	public void ApplyDoubleArray()
	{
		// The array is sized by the operand count before any pop, and it is filled from the last
		// index down, so the first value popped lands at the end; with no operands it stays empty.
		this.options.Values = new double[this.Operands().Count()];
		for (int num = this.options.Values.Length - 1; num >= 0; num--)
		{
			this.options.Values[num] = this.Operands().PopDouble();
		}
	}

	/// <summary>
	/// The value is stored first, even when writeOffsets is false. Otherwise (int)value +
	/// Source.Shift15 is encoded and followed by tag byte 15. For example, a value of 100 with a
	/// shift of 7 writes the encoding of 107, then 15. A null Source throws here.
	/// </summary>
	public void WriteLongRecord15()
	{
		double num2 = this.Operands().PopDouble();
		this.options.Record15 = (long)num2;
		if (this.writeOffsets)
		{
			byte[] array = ByteEncoder.Encode((int)num2 + this.Source.Shift15);
			this.IsEnabled().Write(array, 0, array.Length);
			this.IsEnabled().WriteByte(15);
			this.IsActive = true;
		}
	}

	/// <summary>
	/// Follows the same steps as WriteLongRecord15, using Source.Shift16 and tag byte 16.
	/// </summary>
	public void WriteLongRecord16()
	{
		double num2 = this.Operands().PopDouble();
		this.options.Record16 = (long)num2;
		if (this.writeOffsets)
		{
			byte[] array = ByteEncoder.Encode((int)num2 + this.Source.Shift16);
			this.IsEnabled().Write(array, 0, array.Length);
			this.IsEnabled().WriteByte(16);
			this.IsActive = true;
		}
	}

	/// <summary>
	/// Follows the same steps as WriteLongRecord15, using Source.Shift18 and tag byte 18.
	/// </summary>
	public void WriteLongRecord18()
	{
		double num2 = this.Operands().PopDouble();
		this.options.Record18 = (long)num2;
		if (this.writeOffsets)
		{
			byte[] array = ByteEncoder.Encode((int)num2 + this.Source.Shift18);
			this.IsEnabled().Write(array, 0, array.Length);
			this.IsEnabled().WriteByte(18);
			this.IsActive = true;
		}
	}

	/// <summary>
	/// The first value popped becomes PairOffset and the second becomes PairSize. Only the offset
	/// is shifted by PairShift18 and written, and it gets tag byte 18, the same tag that
	/// WriteLongRecord18 writes.
	/// </summary>
	public void WriteLongPair18()
	{
		double num = this.Operands().PopDouble();
		double num2 = this.Operands().PopDouble();
		this.options.PairSize = (long)num2;
		this.options.PairOffset = (uint)num;
		if (this.writeOffsets)
		{
			byte[] array = ByteEncoder.Encode((int)num + this.Source.PairShift18);
			this.IsEnabled().Write(array, 0, array.Length);
			this.IsEnabled().WriteByte(18);
			this.IsActive = true;
		}
	}

	public void ApplyUint6()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint6 = (uint)num;
	}

	public void ApplyBool()
	{
		double num = this.Operands().PopDouble();
		// Any nonzero operand gives true and 0.0 gives false.
		this.options.Flag = Convert.ToBoolean(num);
	}

	public void ApplyLong2()
	{
		double num = this.Operands().PopDouble();
		this.options.Long2 = (long)num;
	}

	public void ApplyLong3()
	{
		double num = this.Operands().PopDouble();
		this.options.Long3 = (long)num;
	}

	public void ApplyLong4()
	{
		double num = this.Operands().PopDouble();
		this.options.Long4 = (long)num;
	}

	public void ApplyInt1()
	{
		double num = this.Operands().PopDouble();
		this.options.Int1 = (int)num;
	}

	public void ApplyInt2()
	{
		double num = this.Operands().PopDouble();
		this.options.Int2 = (int)num;
	}

	public void ApplyMatrix6()
	{
		double num = this.Operands().PopDouble();
		double num2 = this.Operands().PopDouble();
		double num3 = this.Operands().PopDouble();
		double num4 = this.Operands().PopDouble();
		double num5 = this.Operands().PopDouble();
		double num6 = this.Operands().PopDouble();
		this.options.Matrix = new TransformMatrix(new double[]
		{
			num6,
			num5,
			num4,
			num3,
			num2,
			num
		});
	}

	public void ApplyLong5()
	{
		double num = this.Operands().PopDouble();
		this.options.Long5 = (long)num;
	}

	/// <summary>
	/// Stores into Uint6, the field ApplyUint6 also sets, so whichever of the two runs last decides
	/// its value.
	/// </summary>
	public void Items()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint6 = (uint)num;
	}

	public void ApplyUint8()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint8 = (uint)num;
	}

	public void ApplyUint9()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint9 = (uint)num;
	}

	/// <summary>
	/// Index 24 pops nothing, so its operands stay in place.
	/// </summary>
	public void DoNothing()
	{
	}

	/// <summary>
	/// Values go into Triple3, Triple2, Triple1 in pop order, and HasTriple records that all three
	/// were supplied.
	/// </summary>
	public void ApplyUintTriple()
	{
		double num = this.Operands().PopDouble();
		double num2 = this.Operands().PopDouble();
		double num3 = this.Operands().PopDouble();
		this.options.Triple1 = (uint)num3;
		this.options.Triple2 = (uint)num2;
		this.options.Triple3 = (uint)num;
		this.options.HasTriple = true;
	}

	public void ApplyLong6()
	{
		double num = this.Operands().PopDouble();
		this.options.Long6 = (long)num;
	}

	public void ApplyLong7()
	{
		double num = this.Operands().PopDouble();
		this.options.Long7 = (long)num;
	}

	public void ApplyLong8()
	{
		double num = this.Operands().PopDouble();
		this.options.Long8 = (long)num;
	}

	public void ApplyUint10()
	{
		double num = this.Operands().PopDouble();
		this.options.Value10 = (long)num;
	}

	public void ApplyLong9()
	{
		double num = this.Operands().PopDouble();
		this.options.Long9 = (long)num;
	}

	/// <summary>
	/// Follows the pattern of WriteLongRecord15 with Source.Shift12, but the tag is the two bytes
	/// 12 and 36.
	/// </summary>
	public void WriteLongRecord12()
	{
		double num2 = this.Operands().PopDouble();
		this.options.Record12 = (long)num2;
		if (this.writeOffsets)
		{
			byte[] array = ByteEncoder.Encode((int)num2 + this.Source.Shift12);
			this.IsEnabled().Write(array, 0, array.Length);
			this.IsEnabled().WriteByte(12);
			this.IsEnabled().WriteByte(36);
			this.IsActive = true;
		}
	}

	/// <summary>
	/// Follows the pattern of WriteLongRecord12 with Source.Shift13 and the tag bytes 12 and 37.
	/// </summary>
	public void WriteLongRecord13()
	{
		double num2 = this.Operands().PopDouble();
		this.options.Record13 = (long)num2;
		if (this.writeOffsets)
		{
			byte[] array = ByteEncoder.Encode((int)num2 + this.Source.Shift13);
			this.IsEnabled().Write(array, 0, array.Length);
			this.IsEnabled().WriteByte(12);
			this.IsEnabled().WriteByte(37);
			this.IsActive = true;
		}
	}

	public void ApplyUint11()
	{
		double num = this.Operands().PopDouble();
		this.options.Uint11 = (uint)num;
	}

	/// <summary>
	/// Despite its name, this returns the output buffer, not a flag.
	/// </summary>
	public MemoryStream IsEnabled()
	{
		return this.buffer;
	}

	MemoryStream IStreamHolder.Buffer()
	{
		return this.IsEnabled();
	}

	ArrayList IStreamHolder.Items()
	{
		return this.items;
	}

	/// <summary>
	/// Reports whether any writing handler has appended to the buffer.
	/// </summary>
	bool IStreamHolder.IsEnabled()
	{
		return this.active;
	}

	public bool IsActive
	{
		set
		{
			this.active = value;
		}
	}

	public DocumentModel Source
	{
		get
		{
			return this.source;
		}
		set
		{
			this.source = value;
		}
	}
}
