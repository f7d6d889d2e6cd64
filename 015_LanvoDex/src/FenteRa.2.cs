using System;
using System.Collections;
using System.Runtime.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Security;
using System.Printing;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Ink;
using Microsoft.Win32;
using System.Data;
using System.IO.Compression;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ResourceKeys
{
	internal static string LookupKey1;
	internal static string LookupKey2;
	internal static string LookupKey3;
	internal static string LookupKey4;
	internal static string LookupKey5;
	internal static string LookupKey6;
	internal static string LookupKey7;
	internal static string LookupKey8;
	static ResourceKeys()
	{
		int num = 15;
		LookupKey1 = PdfNamedAction.b("퇻멟쟖칎쾋㩑僓詛퇝", num);
		LookupKey2 = PdfNamedAction.b("厕␗䄙㘛䖝䊟䜡⌣೥㈧ᠩࠫ孭漯穱➳ᔵ坷㈹࠻弽\ue03f", num);
		LookupKey3 = PdfNamedAction.b("ڑ౓ᙕ㩗䵙噛凝土罡沣弥焧橩휫뻭쵯뽱텳䡵啷倹䡻䱽暿䘁布唅䀇唉䰋植崏坑帓䤕堗䀙䜛崝借䔡妣匥㘧吩搫㤭", num);
		LookupKey4 = PdfNamedAction.b("୑೓କ␗䠙啛Ă䤟∡履㴥ࡧ⨩㨫嵭ᡯ₱㴳ℵと˹㈻偽ⅿବɀ䐃䬅", num);
		LookupKey5 = PdfNamedAction.b("ݑᩓȺକᥗ䭙噛刀ික塤⑦೩ួ㴫孭缯㤱汳", num);
		LookupKey6 = PdfNamedAction.b("ڑ길ᕕ㱗䭙噛刀ූ୦Ἠᝪⱬ㈮࠰䜲⸴䜶さｸ㸺ワス㨼㘾㤀㜂呄ᅆ㤈㐊", num);
		LookupKey7 = PdfNamedAction.b("ؑ౓᱕ㅗ䅙噛刀鑢퉦汨晪෬䭮μ㰲ℴⴶㄸ⃺䐼ᔾᄀ㨂附㜆么Ԋ㤌挎殐鍒杔ʼसㄘ䤚ɜ浞䜠櫢㼤☦", num);
		LookupKey8 = PdfNamedAction.b("ؑ길㡕╗䅙噛凝土罡散潥絧檩咫䙭য盱㑳㉵㥷∹ㅻ㈽₿㄁乃㈅㘇", num);
	}
	public ResourceKeys()
	{
	}
}
#if LANVODEX_015_UNNAMED_COPIES // GammaCurve: named by no compiled file, on types held nowhere
internal class GammaCurve : FunctionBase
{
	public float Gamma;
	public byte[] Table;
	public float Scale;
	public float Offset;
	public virtual byte[] GetTable()
	{
		BuildTable();
		return Table;
	}
	private void BuildTable()
	{
		Table = new byte[256];
		for (int i = 0; i <= 255; i++)
		{
			int value = (int)Math.Round(255d * (Scale * Math.Pow((double)(i / 255f), (double)Gamma) + Offset));
			if (value > 255)
			{
				value = 255;
			}
			else if (value < 0)
			{
				value = 0;
			}
			Table[i] = (byte)(value & 255);
		}
	}
	public GammaCurve(float scale, float gamma, float offset)
	{
		Scale = scale;
		Gamma = gamma;
		Offset = offset;
	}
}
#endif
internal class PathBuilder2
{
	private bool isOpen;
	private AffineValues[] segments;
	private IObjectModel model;
	private int pointCount;
	private double[] firstY;
	private double[] firstX;
	private double[] secondY;
	private double[] secondX;
	private double originX;
	private double originY;
	public bool IsOpen
	{
		get
		{
			return isOpen;
		}
	}
	public AffineValues[] Segments
	{
		get
		{
			return segments;
		}
	}
	public void Begin()
	{
		isOpen = true;
		pointCount = 0;
		segments = new AffineValues[2];
		firstY = new double[3];
		firstX = new double[3];
		secondY = new double[3];
		secondX = new double[3];
	}
	public void Finish()
	{
		segments[0] = OutlinePathBuilder.CurveTo(model, firstX[0], firstY[0], firstX[1], firstY[1], firstX[2], firstY[2]);
		segments[1] = OutlinePathBuilder.CurveTo(model, secondX[0], secondY[0], secondX[1], secondY[1], secondX[2], secondY[2]);
		isOpen = false;
	}
	public PathBuilder2(IObjectModel objectModel)
	{
		isOpen = false;
		model = objectModel;
	}
	public void AddPoint(double x, double y)
	{
		switch (pointCount)
		{
		case 0:
			originX = x;
			originY = y;
			break;
		case 1:
			firstX[pointCount - 1] = x + originX;
			firstY[pointCount - 1] = y + originY;
			break;
		case 2:
		case 3:
			firstX[pointCount - 1] = x;
			firstY[pointCount - 1] = y;
			break;
		case 4:
		case 5:
		case 6:
			secondX[pointCount - 4] = x;
			secondY[pointCount - 4] = y;
			break;
		}
		pointCount++;
	}
}
internal class NumberParser
{
	public static bool IsNumericAt(byte[] data, int index)
	{
		if (data[index] == 45)
		{
			if (index + 1 > data.Length - 1)
			{
				return false;
			}
			return IsDigitByte(data[index + 1]);
		}
		return IsDigitByte(data[index]);
	}
	public static string NormalizeDecimal(string text)
	{
		return text.Replace(PdfNamedAction.b("谀聂膄耆脈脊而聎脐耒美耑脏脕聏脋耓耔脌而", 9), CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(PdfNamedAction.b("谀乹膊聂膋聁脅膃䀅羚胨膌脆胔脀脌耎聐耔脋脕脆膆", 9), CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
	}
	public static double ParseNumber(string text)
	{
		double result = double.MinValue;
		double.TryParse(NormalizeDecimal(text.ToString()), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		return result;
	}
	private static bool IsDigitByte(byte value)
	{
		double result;
		string @string = Encoding.ASCII.GetString(new byte[1]
		{
			value
		});
		return double.TryParse(@string, out result);
	}
	public NumberParser()
	{
	}
}
#if LANVODEX_015_TYPE1_FONT_SERIALIZER
// Out: a Type 1 font serializer (over 015 PdfObjectStream.cs, made only here, LanvoDex.Front.props) named by no compiled file.
internal class Type1FontSerializer : SourcedNode, IByteWriter
{
	private byte[] data;
	private ContextHolder resources;
	public byte[] Data6
	{
		get
		{
			return data;
		}
	}
	public byte[] Data5
	{
		set
		{
			data = value;
		}
	}
	public ContextHolder Resources
	{
		get
		{
			return resources;
		}
		set
		{
			resources = value;
		}
	}
	public void Parse()
	{
		byte[] match;
		int offset;
		if (FindMatch(0, out match, out offset))
		{
			int length;
			base.__n0e17daca5f3e175f448bacac(offset, out length);
		}
	}
	public Type1FontSerializer(FontContext context)
		: base(context, null)
	{
		int num = 4;
		SetChildren(new PatternNode[4]
		{
			new ResourceObjectHandler(context, this),
			new DictionaryEntryParser(context, this),
			new StringObjectHandler(context, this),
			new PdfObjectStream(context, this)
		});
		StartMarkers = new byte[1][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("耞耜脚耜耜脈", num))
		};
		EndMarkers = new byte[1][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("耞耜脚耜耜脈", num))
		};
	}
	public override void __n0e17daca5f3e175f448bacac()
	{
		Resources = new ContextHolder();
		Data5 = null;
		base.Reset();
	}
	protected override void ProcessInt(int position)
	{
		base.AdvancePosition(position);
	}
	public override void Visit(object node)
	{
		int num = 17;
		PdfObjectStream objectStream = node as PdfObjectStream;
		if (objectStream != null)
		{
			Resources.Context.saz(objectStream.CurrentObject);
		}
		else
		{
			ResourceObjectHandler resourceHandler = node as ResourceObjectHandler;
			if (resourceHandler != null)
			{
				Type1Object entry = new Type1Object();
				entry.Text = PdfNamedAction.b("耠耼耢脒", num);
				entry.Value = resourceHandler.Session;
				entry.Kind = ObjectTypeEnum.Dictionary;
				Resources.Context.saz(entry);
			}
			else
			{
				StringObjectHandler stringHandler = node as StringObjectHandler;
				if (stringHandler != null)
				{
					Type1Object entry = new Type1Object();
					entry.Text = PdfNamedAction.b("耠耼耢脒", num);
					entry.Value = stringHandler.Session;
					entry.Kind = ObjectTypeEnum.Dictionary;
					Resources.Context.saz(entry);
				}
				else
				{
					DictionaryEntryParser entryParser = node as DictionaryEntryParser;
					if (entryParser != null)
					{
						Type1Object entry = new Type1Object();
						entry.Text = PdfNamedAction.b("耠耼耢脒", num);
						entry.Value = entryParser.Key;
						entry.Kind = ObjectTypeEnum.Dictionary;
						Resources.Context.saz(entry);
						entry = new Type1Object();
						entry.Text = PdfNamedAction.b("耠耼耢脒", num);
						entry.Value = entryParser.Value;
						entry.Kind = ObjectTypeEnum.Dictionary;
						Resources.Context.saz(entry);
					}
				}
			}
		}
		base.__n5feceb66ffc86f38d952786c(node);
	}
}
#endif
internal class TwoLevelIndex : Hashtable
{
	public void AddEntry(int key, Position3 entry)
	{
		if (!base.ContainsKey(key))
		{
			base[key] = new Hashtable();
		}
		Hashtable hashtable = (Hashtable)base[key];
		if (!hashtable.ContainsKey(entry.index))
		{
			hashtable.Add(entry.index, entry);
		}
	}
	public Hashtable this[int key]
	{
		get
		{
			if (base.ContainsKey(key))
			{
				return (Hashtable)base[key];
			}
			return null;
		}
	}
	public TwoLevelIndex()
	{
	}
}
internal class RandomNameGenerator
{
	private static Random random;
	static RandomNameGenerator()
	{
		random = new Random();
	}
	public static string PrefixWithRandomName(string name)
	{
		return CreateRandomName() + name;
	}
	public static string CreateRandomName()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < 6; i++)
		{
			stringBuilder.Append((char)(ushort)(random.NextDouble() * 26d + 65d));
		}
		stringBuilder.Append(PdfNamedAction.b("", 3));
		return stringBuilder.ToString();
	}
	public RandomNameGenerator()
	{
	}
}
internal partial class SegmentedByteBuffer
{
	private class Segment
	{
		public byte[] Buffer;
		public int Offset;
		public int Length;
	}
	private ArrayList segments = new ArrayList();
	private int currentIndex = -1;
	private int lastIndex = -1;
	public SegmentedByteBuffer()
	{
	}
	public SegmentedByteBuffer(byte[] buffer)
	{
		Write(buffer);
	}
	public SegmentedByteBuffer(byte[] buffer, int offset, int length)
	{
		WriteRange(buffer, offset, length);
	}
	public void Write(byte[] buffer)
	{
		WriteRange(buffer, 0, buffer.Length);
	}
	public void WriteRange(byte[] buffer, int offset, int length)
	{
		if (currentIndex < lastIndex)
		{
			currentIndex++;
		}
		else
		{
			currentIndex++;
			lastIndex++;
			segments.Add(new Segment());
		}
		Current.Buffer = buffer;
		Current.Offset = offset;
		Current.Length = length;
	}
	public void Pop()
	{
		if (currentIndex > 0)
		{
			currentIndex--;
		}
	}
	private Segment Current
	{
		get
		{
			return (Segment)segments[currentIndex];
		}
	}
	public long CurrentLength
	{
		get
		{
			Segment segment = (Segment)segments[currentIndex];
			return segment.Length;
		}
	}
	public byte this[int index]
	{
		get
		{
			if (index >= Current.Length)
			{
				throw new IndexOutOfRangeException();
			}
			return Current.Buffer[Current.Offset + index];
		}
		set
		{
			if (index >= Current.Length)
			{
				throw new IndexOutOfRangeException();
			}
			Current.Buffer[Current.Offset + index] = value;
		}
	}
}
internal class AsciiTextWriter2 : PatternNode
{
	private string text;
	private StringBuilder builder;
	public AsciiTextWriter2(PatternNode parent, byte[] data)
		: base(parent, data)
	{
		int num = 4;
		StartMarkers = new byte[1][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("耞耈脂耐脀脊脌聎脐胖美耖脕脐脊脕胨职而耎脕", num))
		};
		EndMarkers = new byte[1][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("耞耈脂耐脀脊脌聎脐胖美耖脕脐脊脕胨职而耎脕", num))
		};
		builder = new StringBuilder();
	}
	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}
	public override void Reset()
	{
		text = null;
		builder = new StringBuilder();
		base.Reset();
	}
	protected override void AdvancePosition(int position)
	{
		builder.Append(Encoding.ASCII.GetString(new byte[1]
		{
			Data[position]
		}));
		base.AdvancePosition(position);
	}
	protected override void NotifyOwner()
	{
		text = builder.ToString();
		base.NotifyOwner();
	}
}
internal class MemoryStreamSource : ContentSource2
{
	private byte[] data;
	private MemoryStreamSource()
	{
	}
	public MemoryStreamSource(byte[] bytes)
	{
		data = bytes;
	}
	public override Stream OpenStream()
	{
		return new MemoryStream(data);
	}
	public override object Clone()
	{
		return new MemoryStreamSource(data);
	}
}
internal class FlagHolder
{
	private bool isEnabled;
	public FlagHolder()
	{
	}
	public FlagHolder(bool enabled)
	{
		isEnabled = enabled;
	}
	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}
internal class ParseException : FontException2
{
	public ParseException()
	{
	}
	public ParseException(string message)
		: base(message)
	{
	}
	public ParseException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
	public ParseException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
#if LANVODEX_015_UNNAMED_COPIES // ContentWriter2: a CFF writer named by no compiled file (the CFF reader family is out)
internal class ContentWriter2
{
	private BigEndianWriter4 writer;
	public ContentWriter2(BigEndianWriter4 output)
	{
		writer = output;
	}
	internal void WriteOperands(SearchableTable table, long position)
	{
		writer.Seek(position);
		writer.WriteUInt16Raw((ushort)table.Length);
		if (table.Length > 0)
		{
			writer.WriteByteRaw(table.Flags);
			for (int i = 0; i <= table.Length; i++)
			{
				writer.WriteBits((int)table.Flags, table.Offsets[i]);
			}
			for (int j = 0; j < table.Data().Length; j++)
			{
				writer.WriteByte(table.Data[j]);
			}
		}
	}
}
#endif
internal partial class Position2
{
	private int positionX;
	private int positionY;
	public int PositionX
	{
		get
		{
			return positionX;
		}
		set
		{
			positionX = value;
		}
	}
	public int PositionY
	{
		get
		{
			return positionY;
		}
		set
		{
			positionY = value;
		}
	}
	public Position2()
	{
	}
}
internal partial class ByteRunDecoder
{
	private byte[] data;
	private byte flag;
	public uint RunStart;
	public uint RunLength;
	public byte RunValue;
	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}
	public byte Flag
	{
		get
		{
			return flag;
		}
		set
		{
			flag = value;
		}
	}
	internal bool HasValueAt(int index)
	{
		if (flag != 0)
		{
			return true;
		}
		return index < data.Length;
	}
	public byte ReadByteAt(int index)
	{
		byte result = 0;
		int position = 0;
		byte format = flag;
		if (format == 0)
		{
			return data[index];
		}
		if (format != 3)
		{
			return result;
		}
		if ((uint)(index - RunStart) < RunLength)
		{
			return RunValue;
		}
		int length = data.Length;
		byte value = 0;
		uint start = 0u;
		uint end = 0u;
		position += 2;
		while (index >= start)
		{
			value = data[position];
			position++;
			end = (uint)(ushort)(data[position] << 8) | data[position + 1];
			position += 2;
			if (index < end)
			{
				result = value;
				RunStart = start;
				RunLength = end - start;
				RunValue = value;
				return result;
			}
			start = end;
			if (position >= length)
			{
				return result;
			}
		}
		return result;
	}
	public ByteRunDecoder()
	{
	}
}
internal class PackageRelationshipTypes
{
	public const string CorePropertiesRelType = "http://schemas.openxmlformats.org/package/2006/relationships/meta data/core-properties";
	public const string SignatureRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/signature";
	public const string CertificateRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/certificate";
	public const string SignatureOriginRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/origin";
	public const string ThumbnailRelType = "http://schemas.openxmlformats.org/package/2006/relationships/meta data/thumbnail";
	public PackageRelationshipTypes()
	{
	}
}
