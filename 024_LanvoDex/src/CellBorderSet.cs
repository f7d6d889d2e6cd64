/*
 * Holds a pair of BorderStyle2 values and an Ipat mode and serializes them as one record: start
 * border, end border, then the mode as an unsigned 16-bit value. Two predicates check the stored
 * channel values against fixed patterns together with Ipat.ipatAuto. Reading fills the border
 * objects created in the constructor in place, so they must exist before ReadContent runs.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class CellBorderSet : RecordBase
{
	private BorderStyle2 startBorder;

	private BorderStyle2 endBorder;

	private Ipat borderMode;

	[global::System.Runtime.CompilerServices.SpecialName]
	internal BorderStyle2 StartBorder()
	{
		return this.startBorder;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void StartBorder(BorderStyle2 value)
	{
		this.startBorder = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal BorderStyle2 EndBorder()
	{
		return this.endBorder;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void EndBorder(BorderStyle2 value)
	{
		this.endBorder = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal Ipat BorderMode()
	{
		return this.borderMode;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void BorderMode(Ipat value)
	{
		this.borderMode = value;
	}

	/// <summary>
	/// True only when both borders have agam, agao and agap equal to 0 and agan equal to 255, and
	/// the mode is ipatAuto. Any other channel value on either border returns false before the mode
	/// is checked.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool HasAutoStartBorder()
	{
		if (this.StartBorder().agam() != 0 || this.StartBorder().agao() != 0 || this.StartBorder().agap() != 0 || this.StartBorder().agan() != 255)
		{
			return false;
		}
		if (this.EndBorder().agam() != 0 || this.EndBorder().agao() != 0 || this.EndBorder().agap() != 0 || this.EndBorder().agan() != 255)
		{
			return false;
		}
		return this.BorderMode() == Ipat.ipatAuto;
	}

	/// <summary>
	/// Same shape as HasAutoStartBorder, but all four channels on both borders must be 255.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool HasAutoEndBorder()
	{
		if (this.StartBorder().agam() != 255 || this.StartBorder().agao() != 255 || this.StartBorder().agap() != 255 || this.StartBorder().agan() != 255)
		{
			return false;
		}
		if (this.EndBorder().agam() != 255 || this.EndBorder().agao() != 255 || this.EndBorder().agap() != 255 || this.EndBorder().agan() != 255)
		{
			return false;
		}
		return this.BorderMode() == Ipat.ipatAuto;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// Field order here must match WriteContent: start border, end border, then the 16-bit
		// mode.
		this.StartBorder().__n5feceb66ffc86f38d952786c(reader);
		this.EndBorder().__n5feceb66ffc86f38d952786c(reader);
		this.BorderMode((Ipat)reader.ReadUInt16());
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		this.StartBorder().__n06de973bb45531d52cdbd483(writer);
		this.EndBorder().__n06de973bb45531d52cdbd483(writer);
		writer.Write((ushort)this.BorderMode());
	}

	public CellBorderSet()
	{
		this.startBorder = new BorderStyle2();
		this.endBorder = new BorderStyle2();
	}
}
