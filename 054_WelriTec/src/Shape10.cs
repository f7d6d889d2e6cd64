/*
 * Holds a shape group's child coordinate rectangle, which is read and written as four 32-bit
 * integers giving two corners.
 */
using WelriTec;
using WelriTec.Core.Escher;
using System.Drawing;
using System.IO;

internal class ShapeGroupContainer : ShapeContainer
{
	private int chlX;
	private int chlY;
	private int chrX;
	private int chrY;
	private Point chl;
	private Size chs;

	internal ShapeGroupContainer(Document doc) : base(MSOFBT.msofbtSpgr, 1, doc)
	{
		this.chl = Point.Empty;
		this.chs = Size.Empty;
	}

	protected override void Read(Stream stream)
	{
		this.chlX = RecordReader.ReadInt32(stream);
		this.chlY = RecordReader.ReadInt32(stream);
		this.chrX = RecordReader.ReadInt32(stream);
		this.chrY = RecordReader.ReadInt32(stream);
		this.chl = new Point(this.chlX, this.chlY);
		// The first corner becomes Chl and the differences become Size, so 100,200,400,600 gives
		// Chl (100,200) and Size 300×400.
		this.chs = new Size(this.chrX - this.chlX, this.chrY - this.chlY);
	}

	protected override void Write(Stream stream)
	{
		// Writes the four stored coordinates, so changes made through the Chl and Size setters are
		// not written.
		RecordReader.Write(stream, this.chlX);
		RecordReader.Write(stream, this.chlY);
		RecordReader.Write(stream, this.chrX);
		RecordReader.Write(stream, this.chrY);
	}

	internal override ShapeContainer Clone()
	{
		ShapeGroupContainer container = (ShapeGroupContainer) base.MemberwiseClone();
		// The clone shares this container's node collection rather than holding its own.
		container.nodes = this.nodes;
		return container;
	}

	internal Point Chl
	{
		get
		{
			return this.chl;
		}
		set
		{
			this.chl = value;
		}
	}

	internal Size Size
	{
		get
		{
			return this.chs;
		}
		set
		{
			this.chs = value;
		}
	}
}

internal class EmptyShape : ShapeBase
{
	public EmptyShape()
	{
	}
}
