/*
 * Interprets named operators by reading numeric values through Style().ailx() and storing them,
 * after casts, into the OptimizerSettings given to the constructor. ProcessOperator maps each name
 * to a handler through a lazily built static dictionary, and null or unknown names are ignored. A
 * few handlers also re-encode their value, shifted by a field of the Counters layout, into an
 * in-memory stream followed by one or two operator bytes, then mark the writer modified. They do
 * this only when the constructor's flag enables emission. SetLayout must be called before any
 * emitting handler runs, and callers read the output through GetStream and IsModified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

internal class RecordWriter : DelegatingWrapper, IRecordSink
{
	/// <summary>
	/// Holds every byte the Write handlers emit, in call order; nothing here clears it.
	/// </summary>
	private MemoryStream stream;

	private ArrayList items;

	/// <summary>
	/// Becomes true after any handler writes bytes; only SetModified changes it.
	/// </summary>
	private bool isModified;

	/// <summary>
	/// When false, the Write handlers still update settings but emit nothing, so GetLayout is never
	/// consulted.
	/// </summary>
	private bool emitOperands;

	/// <summary>
	/// Stays null until SetLayout is called; an emitting handler that runs before then throws
	/// NullReferenceException when it reads the offset field.
	/// </summary>
	private Counters layout;

	private OptimizerSettings settings;

	/// <summary>
	/// The stream and item list start empty, and the layout is left unset.
	/// </summary>
	public RecordWriter(IObjectModel A_0, OptimizerSettings A_1, bool A_2) : base(A_0)
	{
		settings = A_1;
		stream = new MemoryStream();
		items = new ArrayList();
		emitOperands = A_2;
	}

	public override void ProcessOperator(string A_0)
	{
		string text;
		int value;
		// A null name returns before the lookup table is built or read.
		if ((text = A_0) == null)
		{
			return;
		}
		// The name table lives in a static field, so it is built on the first call and reused by
		// every later instance.
		if (SymbolTables.NameIndex13 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(34);
			dictionary.Add(PdfNamedAction.b("@ivwgj{jktg", 16), 0);
			dictionary.Add(PdfNamedAction.b("jnw", 16), 1);
			dictionary.Add(PdfNamedAction.b("ktocgqa", 16), 2);
			dictionary.Add(PdfNamedAction.b("ngzv", 16), 3);
			dictionary.Add(PdfNamedAction.b("qp", 16), 4);
			dictionary.Add(PdfNamedAction.b("qpw", 16), 5);
			dictionary.Add(PdfNamedAction.b("r{{r", 16), 6);
			dictionary.Add(PdfNamedAction.b("v{jfmewwqpw", 16), 7);
			dictionary.Add(PdfNamedAction.b("vqxjm", 16), 8);
			dictionary.Add(PdfNamedAction.b("vjfwgj{jktg", 16), 9);
			dictionary.Add(PdfNamedAction.b("zmw", 16), 10);
			dictionary.Add(PdfNamedAction.b("zjj{twqpw", 16), 11);
			dictionary.Add(PdfNamedAction.b("zmgpqv", 16), 12);
			dictionary.Add(PdfNamedAction.b("ilvjqgtm", 16), 13);
			dictionary.Add(PdfNamedAction.b("iqm{", 16), 14);
			dictionary.Add(PdfNamedAction.b("iqm{wqpw", 16), 15);
			dictionary.Add(PdfNamedAction.b("rpwnMd", 16), 16);
			dictionary.Add(PdfNamedAction.b("yz{r", 16), 17);
			dictionary.Add(PdfNamedAction.b("ilm{rm", 16), 18);
			dictionary.Add(PdfNamedAction.b("ilm{wqpw", 16), 19);
			dictionary.Add(PdfNamedAction.b("ilm{wqpw", 16), 20);
			dictionary.Add(PdfNamedAction.b("mkj{w", 16), 21);
			dictionary.Add(PdfNamedAction.b("tiqxmkjkj{gqa", 16), 22);
			dictionary.Add(PdfNamedAction.b("tmjqGO", 16), 23);
			dictionary.Add(PdfNamedAction.b("tmjqGK", 16), 24);
			dictionary.Add(PdfNamedAction.b("tmjqGM", 16), 25);
			dictionary.Add(PdfNamedAction.b("tmjqCK", 16), 26);
			dictionary.Add(PdfNamedAction.b("tmjqCM", 16), 27);
			dictionary.Add(PdfNamedAction.b("tmjqEM", 16), 28);
			dictionary.Add(PdfNamedAction.b("tmjqIM", 16), 29);
			dictionary.Add(PdfNamedAction.b("twjwr", 16), 30);
			dictionary.Add(PdfNamedAction.b("tmwqfovm", 16), 31);
			dictionary.Add(PdfNamedAction.b("tmxqmw", 16), 32);
			dictionary.Add(PdfNamedAction.b("thjmw", 16), 33);
			SymbolTables.NameIndex13 = dictionary;
		}
		// Names not in the table are ignored, with no error and no change to settings.
		if (!SymbolTables.NameIndex13.TryGetValue(text, out value))
		{
			return;
		}
		switch (value)
		{
			case 0:
				ApplyXplUInt();
				return;
			case 1:
				ApplyXpmUInt();
				return;
			case 2:
				ApplyXpoUInt();
				return;
			case 3:
				ApplyXppUInt();
				return;
			case 4:
				ApplyXpqUInt();
				return;
			case 5:
				ApplyXqaMatrix4();
				return;
			case 6:
				ApplyXpzLong();
				return;
			case 7:
				ApplyDoubleArray();
				return;
			case 8:
				WriteXqdLong();
				return;
			case 9:
				WriteXqeLong();
				return;
			case 10:
				WriteXqfLong();
				return;
			case 11:
				WriteXqgLongXqhUInt();
				return;
			case 12:
				ApplyXpnUInt();
				return;
			case 13:
				ApplyXprBool();
				return;
			case 14:
				ApplyXpsLong();
				return;
			case 15:
				ApplyXptLong();
				return;
			case 16:
				ApplyXpuLong();
				return;
			case 17:
				ApplyXpvInt();
				return;
			case 18:
				ApplyXpwInt();
				return;
			case 19:
				ApplyXpxMatrix6();
				return;
			case 20:
				ApplyXqbLong();
				return;
			case 21:
				ApplyXpnUIntCopy();
				return;
			case 22:
				ApplyXqlUInt();
				return;
			case 23:
				ApplyXqjUInt();
				return;
			case 24:
				Nop();
				return;
			case 25:
				ApplyTriUIntAndFlag();
				return;
			case 26:
				ApplyXqpLong();
				return;
			case 27:
				ApplyXqqLong();
				return;
			case 28:
				ApplyXqrLong();
				return;
			case 29:
				ApplyXqsLong();
				return;
			case 30:
				ApplyXqtLong();
				return;
			case 31:
				WriteXquLong();
				return;
			case 32:
				WriteXqvLong();
				return;
			case 33:
				ApplyXqwUInt();
				return;
		}
	}

	public void ApplyXplUInt()
	{
		settings.SizeA = (uint)Style().ailx();
	}

	public void ApplyXpmUInt()
	{
		settings.SizeB = (uint)Style().ailx();
	}

	public void ApplyXpoUInt()
	{
		settings.SizeD = (uint)Style().ailx();
	}

	public void ApplyXppUInt()
	{
		settings.SizeE = (uint)Style().ailx();
	}

	public void ApplyXpqUInt()
	{
		settings.SizeF = (uint)Style().ailx();
	}

	/// <summary>
	/// The four values are passed to BoundingBox3 in reverse order of reading, so the first value
	/// read becomes the last constructor argument.
	/// </summary>
	public void ApplyXqaMatrix4()
	{
		double a_ = Style().ailx();
		double a_2 = Style().ailx();
		double a_3 = Style().ailx();
		double a_4 = Style().ailx();
		settings.Bounds = new BoundingBox3(a_4, a_3, a_2, a_);
	}

	public void ApplyXpzLong()
	{
		settings.MinBound = (long)Style().ailx();
	}

	public void ApplyDoubleArray()
	{
		// The length comes from ailt(), and the slots are then filled from the last index down.
		// For a length of 3, the first value read lands in Coefficients[2] and the third in
		// Coefficients[0].
		settings.Coefficients = new double[Style().ailt()];
		for (int num = settings.Coefficients.Length - 1; num >= 0; num--)
		{
			settings.Coefficients[num] = Style().ailx();
		}
	}

	public void WriteXqdLong()
	{
		// The settings field takes the full value truncated to long, while the emitted number is
		// truncated to int and then offset. For example, 3.7 with mwe of 10 stores 3 and encodes
		// 13.
		double num = Style().ailx();
		settings.UpperBound = (long)num;
		if (!emitOperands)
		{
			return;
		}
		byte[] array = CharStringReader.EncodeInt((int)num + GetLayout().mwe);
		GetStream().Write(array, 0, array.Length);
		// A single operator byte follows the encoded number. WriteXqeLong and WriteXqfLong follow
		// the same pattern with 16 and 18.
		GetStream().WriteByte(15);
		SetModified(true);
	}

	public void WriteXqeLong()
	{
		double num = Style().ailx();
		settings.Target = (long)num;
		if (!emitOperands)
		{
			return;
		}
		byte[] array = CharStringReader.EncodeInt((int)num + GetLayout().mwd);
		GetStream().Write(array, 0, array.Length);
		GetStream().WriteByte(16);
		SetModified(true);
	}

	public void WriteXqfLong()
	{
		double num = Style().ailx();
		settings.ThresholdA = (long)num;
		if (!emitOperands)
		{
			return;
		}
		byte[] array = CharStringReader.EncodeInt((int)num + GetLayout().mwg);
		GetStream().Write(array, 0, array.Length);
		GetStream().WriteByte(18);
		SetModified(true);
	}

	public void WriteXqgLongXqhUInt()
	{
		// The second value read goes to ThresholdB and the first to ThresholdC. Only the first
		// value, offset by mwi, is emitted.
		double num2 = Style().ailx();
		double num3 = Style().ailx();
		settings.ThresholdB = (long)num3;
		settings.ThresholdC = (uint)num2;
		if (!emitOperands)
		{
			return;
		}
		byte[] array = CharStringReader.EncodeInt((int)num2 + GetLayout().mwi);
		GetStream().Write(array, 0, array.Length);
		GetStream().WriteByte(18);
		SetModified(true);
	}

	public void ApplyXpnUInt()
	{
		settings.SizeC = (uint)Style().ailx();
	}

	public void ApplyXprBool()
	{
		// Convert.ToBoolean on a double gives false for 0 and true for any other value, so 0.5
		// enables it.
		settings.IsVerbose = Convert.ToBoolean(Style().ailx());
	}

	public void ApplyXpsLong()
	{
		settings.Offset = (long)Style().ailx();
	}

	public void ApplyXptLong()
	{
		settings.MinValue = (long)Style().ailx();
	}

	public void ApplyXpuLong()
	{
		settings.MaxValue = (long)Style().ailx();
	}

	public void ApplyXpvInt()
	{
		settings.Depth = (int)Style().ailx();
	}

	public void ApplyXpwInt()
	{
		settings.Precision = (int)Style().ailx();
	}

	public void ApplyXpxMatrix6()
	{
		double a_ = Style().ailx();
		double a_2 = Style().ailx();
		double a_3 = Style().ailx();
		double a_4 = Style().ailx();
		double a_5 = Style().ailx();
		double a_6 = Style().ailx();
		// The six values are stored in reverse of reading order, so the first value read becomes
		// the last array element.
		settings.Solver = new AffineMatrix(new double[] { a_6, a_5, a_4, a_3, a_2, a_ });
	}

	public void ApplyXqbLong()
	{
		settings.LowerBound = (long)Style().ailx();
	}

	public void ApplyXpnUIntCopy()
	{
		settings.SizeC = (uint)Style().ailx();
	}

	public void ApplyXqlUInt()
	{
		settings.CountC = (uint)Style().ailx();
	}

	public void ApplyXqjUInt()
	{
		settings.CountA = (uint)Style().ailx();
	}

	/// <summary>
	/// Consumes no values and changes nothing, so any operands given to this operator are left
	/// unread.
	/// </summary>
	public void Nop()
	{
	}

	/// <summary>
	/// The three values are assigned in reverse of reading order: the third goes to CountD and the
	/// first to ThresholdE. IsEnabled is set to true whatever the values are.
	/// </summary>
	public void ApplyTriUIntAndFlag()
	{
		double num = Style().ailx();
		double num2 = Style().ailx();
		double num3 = Style().ailx();
		settings.CountD = (uint)num3;
		settings.CountE = (uint)num2;
		settings.ThresholdE = (uint)num;
		settings.IsEnabled = true;
	}

	public void ApplyXqpLong()
	{
		settings.StartTime = (long)Style().ailx();
	}

	public void ApplyXqqLong()
	{
		settings.EndTime = (long)Style().ailx();
	}

	public void ApplyXqrLong()
	{
		settings.Elapsed = (long)Style().ailx();
	}

	public void ApplyXqsLong()
	{
		settings.Timeout = (long)Style().ailx();
	}

	public void ApplyXqtLong()
	{
		settings.LimitA = (long)Style().ailx();
	}

	public void WriteXquLong()
	{
		double num = Style().ailx();
		settings.LimitB = (long)num;
		if (!emitOperands)
		{
			return;
		}
		byte[] array = CharStringReader.EncodeInt((int)num + GetLayout().mwh);
		GetStream().Write(array, 0, array.Length);
		// The two-byte sequence 12, 36 follows the number here, and WriteXqvLong uses 12, 37. The
		// other Write handlers emit a single operator byte.
		GetStream().WriteByte(12);
		GetStream().WriteByte(36);
		SetModified(true);
	}

	public void WriteXqvLong()
	{
		double num = Style().ailx();
		settings.LimitC = (long)num;
		if (!emitOperands)
		{
			return;
		}
		byte[] array = CharStringReader.EncodeInt((int)num + GetLayout().mwf);
		GetStream().Write(array, 0, array.Length);
		GetStream().WriteByte(12);
		GetStream().WriteByte(37);
		SetModified(true);
	}

	public void ApplyXqwUInt()
	{
		settings.Limit = (uint)Style().ailx();
	}

	/// <summary>
	/// The stream is returned as is, so callers see and can change the live buffer.
	/// </summary>
	public MemoryStream GetStream()
	{
		return stream;
	}

	public ArrayList GetItems()
	{
		return items;
	}

	public bool IsModified()
	{
		return isModified;
	}

	public void SetModified(bool A_0)
	{
		isModified = A_0;
	}

	public Counters GetLayout()
	{
		return layout;
	}

	public void SetLayout(Counters A_0)
	{
		layout = A_0;
	}
}
