using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class RollOperator : OperatorBase, IStackConsumer
{
	public override void Execute(Stack<object> A_0)
	{
		int messageKey = 3;
		object operand = A_0.Pop();
		int count;
		if (operand is int)
		{
			count = (int)operand;
		}
		else
		{
			count = (int)(double)operand;
		}
		if (A_0.Count < count + 1)
		{
			throw new ArgumentException(PdfNamedAction.GetString("", messageKey));
		}
		object[] array = new object[count + 2];
		for (int i = count; i >= 0; i--)
		{
			array[i] = A_0.Pop();
		}
		array[count + 1] = count;
		int last = array.Length - 1;
		int length = (int)array[last];
		object[] array2 = new object[length + 2];
		for (int i = 0; i <= length; i++)
		{
			array2[i] = array[i];
		}
		array2[length + 1] = array[0];
		for (int i = 0; i < array2.Length; i++)
		{
			A_0.Push(array2[i]);
		}
	}

	public RollOperator()
	{
	}
}

internal class RoundOperator : OperatorBase, IStackConsumer
{
	public override void Execute(Stack<object> A_0)
	{
		double input = this.ToDouble(A_0.Pop());
		A_0.Push(Math.Round(input));
	}

	public RoundOperator()
	{
	}
}

internal class ExpOperator : OperatorBase, IStackConsumer
{
	public override void Execute(Stack<object> A_0)
	{
		double d = this.ToDouble(A_0.Pop());
		double value = Math.Exp(d);
		A_0.Push(value);
	}

	public ExpOperator()
	{
	}
}

internal class IfOperator : OperatorBase, IStackConsumer
{
	public override void Execute(Stack<object> A_0)
	{
		object obj = A_0.Pop();
		object obj2 = A_0.Pop();
		bool flag = (bool)obj2;
		if (flag)
		{
			((NamedOperand)obj).Consume(A_0);
		}
	}

	public IfOperator()
	{
	}
}

#if LANVODEX_024_UNNAMED_INTERFACES // JpegInputSource: part of the embedded JPEG library copy (JPEG goes through the BitMiracle.LibJpeg.NET package), named by no compiled file
internal partial class JpegInputSource : InputSource
{
	public JpegInputSource(CellValue handler)
	{
		this.errorHandler = handler;
		this.buffer = new byte[4096];
	}

	public void SetStream(Stream stream_1)
	{
		this.inputStream = stream_1;
		this.inputStream.Seek(0L, SeekOrigin.Begin);
		this.SetBuffer(null, 0);
	}

	public override void MarkEndOfInput()
	{
		this.endOfInput = true;
	}

	public override bool FillInputBuffer()
	{
		int num = this.inputStream.Read(this.buffer, 0, 4096);
		if (num <= 0)
		{
			if (this.endOfInput)
			{
				this.errorHandler.ErrorExit(J_MESSAGE_CODE.JERR_INPUT_EMPTY);
			}
			this.errorHandler.WarnMessage(J_MESSAGE_CODE.JWRN_JPEG_EOF);
			this.buffer[0] = 255;
			this.buffer[1] = 217;
			num = 2;
		}
		this.SetBuffer(this.buffer, num);
		this.endOfInput = false;
		return true;
	}
}
#endif

#if LANVODEX_024_IMAGE_ELEMENT_COPY
// 024's copy of the image layout element; the compiled copy is 015 LayoutElementGroup (same ctors over the image, same members).
internal partial class LayoutElement : LayoutItem, IEnumerable, IEnumerator
{
	internal LayoutElement(PaperImage image)
	{
		this.index = -1;
		this.element = image;
		SizeF s = image.Size();
		s.Width /= 1f;
		s.Height /= 1f;
		this.bounds = new RectangleF(image.Position(), s);
	}

	internal LayoutElement(PaperImage image, int index)
	{
		this.index = -1;
		this.element = image;
		SizeF s = image.Size();
		s.Width /= 1f;
		s.Height /= 1f;
		this.index = index;
		this.bounds = new RectangleF(image.Position(), s);
	}

	internal override PointF Location()
	{
		return this.bounds.Location;
	}

	internal override void Location(PointF value)
	{
		this.bounds.Location = value;
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	internal override string Text()
	{
		return "";
	}

	internal override RectangleF GetEmptyBounds()
	{
		return Rectangle.Empty;
	}

	internal override void SetEmptyBounds(RectangleF value)
	{
	}

	internal override float Rotation()
	{
		return 0f;
	}

	internal override PointF Center()
	{
		RectangleF rectangleF = this.Bounds();
		return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
	}

	internal override float Spacing()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Label()
	{
		return "";
	}

	internal override float Scale()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		int messageKey = 19;
		throw new InvalidOperationException(PdfNamedAction.GetString("", messageKey));
	}

	public override bool MoveNext()
	{
		int messageKey = 6;
		throw new InvalidOperationException(PdfNamedAction.GetString("", messageKey));
	}

	public override void Reset()
	{
		int messageKey = 14;
		throw new InvalidOperationException(PdfNamedAction.GetString("", messageKey));
	}

	internal override void SetParent(PageSizeItem parent)
	{
		SizeF s = this.element.Size();
		s.Width /= 1f;
		s.Height /= 1f;
		parent.Add3(new PaperImage(this.element.Position(), s, this.element.ImageData()));
	}

	internal override bool IsHidden()
	{
		return false;
	}

	public override object Current
	{
		get
		{
			int messageKey = 3;
			throw new InvalidOperationException(PdfNamedAction.GetString("", messageKey));
		}
	}

	public byte[] Data()
	{
		return this.element.ImageData();
	}

	internal override float Margin()
	{
		return 0f;
	}

	internal override bool IsLinked()
	{
		return false;
	}

	internal bool IsMarked()
	{
		return this.isMarked;
	}

	internal void IsMarked(bool value)
	{
		this.isMarked = value;
	}

	public int Index()
	{
		return this.index;
	}
}
#endif

// A Word table-cell border record over CellFormat2 (Word model, CSS/Word group, LanvoDex.Layout.props); named by no compiled file.
#if LANVODEX_CSS_WORD_GROUP
internal partial class BorderSpec2 : RecordBase
{
	internal CellFormat2 Header()
	{
		return this.header;
	}

	internal void Header(CellFormat2 value)
	{
		this.header = value;
	}

	internal int Length()
	{
		return this.length;
	}

	internal void Length(int value)
	{
		this.length = value;
	}

	internal BorderSpec First()
	{
		return this.first;
	}

	internal void First(BorderSpec value)
	{
		this.first = value;
	}

	internal BorderSpec Second()
	{
		return this.second;
	}

	internal void Second(BorderSpec value)
	{
		this.second = value;
	}

	internal BorderSpec Third()
	{
		return this.third;
	}

	internal void Third(BorderSpec value)
	{
		this.third = value;
	}

	internal BorderSpec Fourth()
	{
		return this.fourth;
	}

	internal void Fourth(BorderSpec value)
	{
		this.fourth = value;
	}

	protected override void Read(BinaryReader A_0)
	{
		this.Header(new CellFormat2());
		this.Header().ReadFrom(A_0);
		this.Length(BinaryHelper.ReadInt(A_0));
		this.First(new BorderSpec());
		this.First().ReadFrom(A_0);
		this.Second(new BorderSpec());
		this.Second().ReadFrom(A_0);
		this.Third(new BorderSpec());
		this.Third().ReadFrom(A_0);
		this.Fourth(new BorderSpec());
		this.Fourth().ReadFrom(A_0);
	}

	protected override void Write(BinaryWriter A_0)
	{
		this.Header().WriteTo(A_0);
		BinaryHelper.WriteInt(A_0, this.Length());
		this.First().WriteTo(A_0);
		this.Second().WriteTo(A_0);
		this.Third().WriteTo(A_0);
		this.Fourth().WriteTo(A_0);
	}

	public BorderSpec2()
	{
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // EntryCollection: a drawing record named by no compiled file, on members held nowhere
internal partial class EntryCollection : RecordBase
{
	internal ArrayList Items()
	{
		return this.items;
	}

	internal void Items(ArrayList value)
	{
		this.items = value;
	}

	internal int Add2(FontProgram2 A_0)
	{
		return this.Items().Add(new ActionEntry(A_0));
	}

	protected override void Read(BinaryReader A_0)
	{
		int messageKey = 19;
		this.Items().Clear();
		short count = A_0.ReadInt16();
		if (A_0.ReadInt16() != 0)
		{
			throw new Exception(PdfNamedAction.GetString("", messageKey));
		}
		for (int i = 0; i < count; i++)
		{
			ActionEntry value = new ActionEntry();
			value.ReadFrom(A_0);
			this.Items().Add(value);
		}
	}

	protected override void Write(BinaryWriter A_0)
	{
		BinaryHelper.WriteInt(A_0, this.Items().Count);
		BinaryHelper.WriteInt(A_0, 0);
		foreach (ActionEntry entry in this.Items())
		{
			entry.WriteTo(A_0);
		}
	}

	internal int IndexOf2(string A_0)
	{
		foreach (ActionEntry entry in this.Items())
		{
			if (entry.Name() == A_0 || entry.Alias() == A_0)
			{
				return this.Items().IndexOf(entry);
			}
		}
		return -1;
	}

	public EntryCollection()
	{
		this.items = new ArrayList();
	}
}
#endif

// A Word property modifier (sprm) copy of the Word model (CSS/Word group, LanvoDex.Layout.props).
#if LANVODEX_CSS_WORD_GROUP
internal partial class Sprm : RecordBase
{
	internal bool IsFlagged()
	{
		return this.flag;
	}

	internal void IsFlagged(bool value)
	{
		this.flag = value;
	}

	internal short Operand()
	{
		return this.operand;
	}

	internal void Operand(short value)
	{
		this.operand = value;
	}

	internal Sprm.SgcType Kind()
	{
		return this.kind;
	}

	internal void Kind(Sprm.SgcType value)
	{
		this.kind = value;
	}

	internal Sprm.SpraType OperandType()
	{
		return this.operandType;
	}

	internal void OperandType(Sprm.SpraType value)
	{
		this.operandType = value;
	}

	public Sprm(int A_0)
	{
		this.Decode(A_0);
	}

	public Sprm()
	{
	}

	public override string ToString()
	{
		int messageKey = 4;
		return string.Format(PdfNamedAction.GetString("", messageKey), (SprmEnum)this.Encode());
	}

	protected override void Read(BinaryReader A_0)
	{
		int a_ = BinaryHelper.ReadInt(A_0);
		this.Decode(a_);
	}

	protected override void Write(BinaryWriter A_0)
	{
		A_0.Write(this.Encode());
	}

	private void Decode(int A_0)
	{
		this.Operand((short)(A_0 & 511));
		this.IsFlagged((A_0 & 512) == 512);
		this.Kind((Sprm.SgcType)((A_0 >> 10) & 7));
		this.OperandType((Sprm.SpraType)((A_0 >> 13) & 7));
	}

	public int Encode()
	{
		return (int)this.OperandType() << 13 | (int)this.Kind() << 10 | ((!this.IsFlagged()) ? 0 : 512) | (int)this.Operand();
	}

	internal static PrlEntry Create(SprmEnum A_0, byte[] A_1)
	{
		PrlEntry entry = new PrlEntry();
		entry.Sprm = new Sprm((int)A_0);
		entry.RawData = A_1;
		return entry;
	}

	private static int ClampOperand(SprmEnum A_0, int A_1)
	{
		if (A_0 == SprmEnum.sprmCHps)
		{
			if (A_1 < 2)
			{
				A_1 = 2;
			}
			else if (A_1 > 3276)
			{
				A_1 = 3276;
			}
			return A_1;
		}
		if (A_0 == SprmEnum.sprmPDxaAbs || A_0 == SprmEnum.sprmPDyaAbs)
		{
			if (A_1 < -31679)
			{
				A_1 = -31679;
			}
			else if (A_1 > 31681)
			{
				A_1 = 31681;
			}
			return A_1;
		}
		if (A_0 == SprmEnum.sprmPDyaBefore || A_0 == SprmEnum.sprmPDyaAfter)
		{
			if (A_1 < 0)
			{
				A_1 = 0;
			}
			else if (A_1 > 31680)
			{
				A_1 = 31680;
			}
			return A_1;
		}
		return A_1;
	}

	internal static PrlEntry Create(SprmEnum A_0, short A_1)
	{
		A_1 = (short)Sprm.ClampOperand(A_0, (int)A_1);
		PrlEntry entry = new PrlEntry();
		entry.Sprm = new Sprm((int)A_0);
		entry.RawData = BinaryHelper.GetBytes(A_1);
		return entry;
	}

	internal static PrlEntry Create(SprmEnum A_0, int A_1)
	{
		A_1 = Sprm.ClampOperand(A_0, A_1);
		PrlEntry entry = new PrlEntry();
		entry.Sprm = new Sprm((int)A_0);
		entry.RawData = BinaryHelper.GetBytes((float)A_1);
		return entry;
	}
}
#endif
