/*
 * Holds one named entry: a raw byte payload, an origin object, one attached object and a packed
 * flag byte. The attached object is either picture data or a format record. The checks test the
 * attached data first and fall back to the payload, passing it to the workbook's formula codec or
 * the binary field reader. The copy methods rebuild the payload and attached data for a target
 * workbook.
 */
using System;
using System.Collections;
using System.Resources;
internal class ResourceEntry
{
	internal byte[] Payload;
	internal string Name;
	internal object Origin;
	/// <summary>
	/// One slot shared by Content and Owner: setting either replaces the other, and each getter
	/// returns null when the slot holds the other type.
	/// </summary>
	internal object Attachment;
	/// <summary>
	/// Low four bits hold Code, bit 4 holds IsResolved and bit 5 holds IsLocked.
	/// </summary>
	internal byte Flags;

	internal PictureData Content
	{
		get
		{
			return ((this.Attachment is PictureData) ? ((PictureData) this.Attachment) : null);
		}
		set
		{
			this.Attachment = value;
		}
	}

	internal CellFormatRecord2 Owner
	{
		get
		{
			return ((this.Attachment is CellFormatRecord2) ? ((CellFormatRecord2) this.Attachment) : null);
		}
		set
		{
			this.Attachment = value;
		}
	}

	internal byte Code
	{
		get
		{
			return (byte) ((int) this.Flags >> 0 & 0xf);
		}
		set
		{
			// Masking with 240 keeps bits 4–7, so with Flags 0x25, Code = 3 gives 0x23 and
			// IsLocked survives.
			this.Flags = (byte) ((int) this.Flags & 240 | (int) value);
		}
	}

	internal bool IsResolved
	{
		get
		{
			return ((int) this.Flags >> 4 & 0x1) != 0;
		}
		set
		{
			if (value)
			{
				this.Flags = (byte) ((int) this.Flags | 16);
			}
			else
			{
				// -17 is every bit except 16, clearing only bit 4.
				this.Flags = (byte) ((int) this.Flags & -17);
			}
		}
	}

	internal bool IsLocked
	{
		get
		{
			return ((int) this.Flags >> 5 & 0x1) != 0;
		}
		set
		{
			if (value)
			{
				this.Flags = (byte) ((int) this.Flags | 32);
			}
			else
			{
				this.Flags = (byte) ((int) this.Flags & -33);
			}
		}
	}

	internal ResourceEntry ()
	{
	}
	/// <summary>
	/// Arrays and objects are stored by reference as passed.
	/// </summary>
	internal ResourceEntry (string A_0, byte[] A_1, object A_2)
	{
		this.Name = A_0;
		this.Payload = A_1;
		this.Origin = A_2;
	}

	internal bool HasData
	{
		get
		{
			return this.Content != null && this.Content.IsParsed();
		}
	}

	internal bool HasPendingContent
	{
		get
		{
			return this.Content != null && !this.Content.IsParsed();
		}
	}

	internal bool MatchesData (SheetDataWriter A_0)
	{
		byte[] obj = this.Payload;
		if (obj == null)
		{
			return false;
		}
		return A_0.Workbook.GetFormulaCodec().MatchesCellToken((byte) 2, obj);
	}

	/// <summary>
	/// Unparsed attached content counts as valid even when the entry is locked; otherwise a lock or
	/// a null payload fails before the codec check.
	/// </summary>
	internal bool ValidateData (SheetDataWriter A_0)
	{
		if (this.Content != null && !this.Content.IsParsed())
		{
			return true;
		}
		if (this.IsLocked)
		{
			return false;
		}
		byte[] obj = this.Payload;
		if (obj == null)
		{
			return false;
		}
		return A_0.Workbook.GetFormulaCodec().MatchesCellToken((byte) 1, obj);
	}

	internal bool MatchesEntry (SheetDataWriter A_0, Workbook2 A_1, System.Collections.Hashtable A_2, System.Collections.Hashtable A_3)
	{
		// If attached content exists but fails this read, the payload is still tried below.
		if (this.Content != null && BinaryFieldCodec.ReadHashtables(this.Content.GetBytes(), -1, -1, A_1, A_2, A_3))
		{
			return true;
		}
		if (this.Payload == null)
		{
			return false;
		}
		if (A_1.GetFormulaCodec().MatchesCellToken((byte) 1, this.Payload))
		{
			int num = 0;
			int num2 = 0;
			A_1.GetFormulaCodec().ReadDimensions(this.Payload, out num, out num2);
			// When the located cell has data, its bytes alone decide the result and the payload is
			// not read.
			Cell3 lv = A_0.GetCellAt(num, num2);
			if (lv != null && lv.Data() != null)
			{
				PictureData lv_ = lv.Data();
				byte[] adke = lv_.GetBytes();
				return BinaryFieldCodec.ReadHashtables(adke, -1, -1, A_1, A_2, A_3);
			}
		}
		return BinaryFieldCodec.ReadHashtables(this.Payload, -1, -1, A_1, A_2, A_3);
	}

	/// <summary>
	/// Name, Code and IsResolved are not copied; the attached content becomes a new instance rather
	/// than a shared one.
	/// </summary>
	internal void CopyFrom (ResourceEntry A_0, Workbook2 A_1, Workbook2 A_2, CopyOptions A_3)
	{
		this.Payload = FormulaCodec.ExtractRange(A_1, A_2, A_0.Payload, -1, 0, 0);
		if (A_0.Content != null)
		{
			this.Content = new PictureData();
			this.Content.CopyFrom(A_0.Content, A_1, A_2);
			if (A_3.NameMap != null)
			{
				// With attached content present, only its bytes get the name mapping, not the
				// payload.
				BinaryFieldCodec.WriteHashtable(this.Content.GetBytes(), -1, -1, A_3.NameMap, A_2);
			}
		}
		else if (A_3.NameMap != null)
		{
			BinaryFieldCodec.WriteHashtable(this.Payload, -1, -1, A_3.NameMap, A_2);
		}
		this.Origin = A_0.Origin;
		this.IsLocked = A_0.IsLocked;
	}

	internal bool ResolveFrom (Cell3 A_0, ResourceEntry A_1, Cell3 A_2, CopyOptions A_3)
	{
		// Compares underlying workbooks, whereas the try block compares the wrapper objects
		// themselves.
		bool flag = A_0.Workbook2().get_Workbook() == A_2.Workbook2().get_Workbook();
		// Origin and IsLocked are set before anything can fail, so a false return leaves them
		// changed.
		this.Origin = A_0.Value2();
		this.IsLocked = A_1.IsLocked;
		if (A_1.Content != null && A_1.Content.IsParsed())
		{
			this.Payload = FormulaCodec.ExtractRange(A_0.Workbook2().get_Workbook(), A_2.Workbook2().get_Workbook(), A_0.GetData(), -1, 0, 0);
			if (A_0.Data() != null)
			{
				this.Content = new PictureData();
				this.Content.CopyFrom(A_0.Data(), A_0.Workbook2().get_Workbook(), A_2.Workbook2().get_Workbook());
			}
			return true;
		}
		try
		{
			if (A_2.Workbook2() == A_0.Workbook2())
			{
				// Copied rather than shared so later edits to either entry don't affect the other.
				byte[] array = new byte[A_1.Payload.Length];
				Array.Copy(A_1.Payload, array, array.Length);
				this.Payload = array;
			}
			else
			{
				this.Payload = A_2.Workbook2().get_Workbook().GetFormulaCodec().CompileCellFormula(A_2, A_0.GetText().Trim(), 0);
				this.Origin = A_0.Value2();
			}
		}
		catch
		{
			// Any failure, such as a compile error or a null source payload, ends in false across
			// different workbooks, but falls back to extracting the source cell's data within one
			// workbook.
			if (!flag)
			{
				return false;
			}
			this.Payload = FormulaCodec.ExtractRange(A_0.Workbook2().get_Workbook(), A_2.Workbook2().get_Workbook(), A_0.GetData(), -1, 0, 0);
			if (A_0.Data() != null)
			{
				this.Content = new PictureData();
				this.Content.CopyFrom(A_0.Data(), A_0.Workbook2().get_Workbook(), A_2.Workbook2().get_Workbook());
			}
		}
		return true;
	}
}
