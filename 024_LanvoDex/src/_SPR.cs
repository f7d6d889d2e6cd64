/*
 * Provides several small helpers. LimitedStream wraps another stream so it can only move forward.
 * It can cap how many bytes are read, and it passes every byte read or written to a ByteBuffer
 * that also reports its position. ColorBlender mixes two colors by turning each into a
 * three-component vector through a matrix, interpolating, and converting back through a second
 * matrix. SortedListSet is a set of objects built on a SortedList, and it uses NullKeyHelper.ToKey
 * so that null can be stored as a key. FieldAppearance and NamedTemplate are mutable holders for
 * form-field drawing settings and for a named template.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal class LimitedStream : Stream, IDisposable
	{
		public long CurrentPosition
		{
			get { return recordBuffer.ziq(); }
		}

		public int BufferCount
		{
			get { return recordBuffer.zir(); }
		}

		public bool LeaveOpen
		{
			get { return leaveOpen; }
			set { leaveOpen = value; }
		}

		/// <summary>
		/// Marks an unlimited stream. The public constructors that take a length reject negative
		/// values, so -99 can only come from the two constructors that take no length.
		/// </summary>
		private static readonly long NoLimit = -99L;

		private readonly ByteBuffer recordBuffer;

		private readonly Stream baseStream;

		private bool leaveOpen;

		public LimitedStream(Stream stream) : this(true, LimitedStream.NoLimit, stream)
		{
		}

		public LimitedStream(Stream stream, bool leaveOpen) : this(leaveOpen, LimitedStream.NoLimit, stream)
		{
		}

		/// <summary>
		/// Throws on a negative length. The check runs after the private constructor has already
		/// stored the fields.
		/// </summary>
		public LimitedStream(Stream stream, long length) : this(true, length, stream)
		{
			if (length < 0L)
			{
				throw new ArgumentException(PdfNamedAction.b("", 18));
			}
		}

		public LimitedStream(Stream stream, long length, bool leaveOpen) : this(leaveOpen, length, stream)
		{
			if (length < 0L)
			{
				throw new ArgumentException(PdfNamedAction.b("", 18));
			}
		}

		private readonly long limit = -99L;

		/// <summary>
		/// The constructors that have no leaveOpen parameter pass true, so by default closing this
		/// wrapper leaves the base stream open.
		/// </summary>
		private LimitedStream(bool leaveOpen, long length, Stream stream)
		{
			baseStream = stream;
			recordBuffer = new ByteBuffer();
			limit = length;
			this.leaveOpen = leaveOpen;
		}

		public override bool CanRead
		{
			get { return baseStream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return baseStream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return baseStream.CanWrite; }
		}

		/// <summary>
		/// Reports the cap when one is set, even if the base stream is shorter; otherwise it
		/// reports the base stream's own length.
		/// </summary>
		public override long Length
		{
			get
			{
				if (limit == LimitedStream.NoLimit)
				{
					return baseStream.Length;
				}
				return limit;
			}
		}

		public override long Position
		{
			get { return recordBuffer.ziq(); }
			set { throw new NotSupportedException(); }
		}

		void IDisposable.Dispose()
		{
			Close();
		}

		/// <summary>
		/// Trims each request so the total never passes the limit. For example, with a limit of
		/// 100, ziq() at 90 and count 32, remaining is 10, so only 10 bytes are requested; once
		/// ziq() reaches 100, the method returns 0 as end of stream. Only bytes actually returned
		/// by the base stream are handed to recordBuffer.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			int toRead = count;
			if (limit != LimitedStream.NoLimit)
			{
				if (recordBuffer.ziq() >= limit)
				{
					return 0;
				}
				long remaining = limit - recordBuffer.ziq();
				if (remaining < count)
				{
					toRead = (int)remaining;
				}
			}
			int read = baseStream.Read(buffer, offset, toRead);
			if (read > 0)
			{
				recordBuffer.ziq(buffer, offset, read);
			}
			return read;
		}

		/// <summary>
		/// The limit is not applied here. All count bytes are recorded and forwarded to the base
		/// stream.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (count > 0)
			{
				this.recordBuffer.ziq(buffer, offset, count);
			}
			this.baseStream.Write(buffer, offset, count);
		}

		public override void Flush()
		{
			this.baseStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The base Close is called first, then the base stream is closed only when leaveOpen is
		/// false.
		/// </summary>
		public override void Close()
		{
			base.Close();
			if (!leaveOpen)
			{
				baseStream.Close();
			}
		}
	}
internal class ColorBlender
	{
		private static readonly double[] ToXyzMatrix = new double[]
		{
			0.4360747, 0.3850649, 0.1430804, 0.2225045, 0.7168786, 0.0606169, 0.0139322, 0.0971045, 0.7141733
		};

		private static readonly double[] FromXyzMatrix = new double[]
		{
			3.1338561, -1.6168667, -0.4906146, -0.9787684, 1.9161415, 0.033454, 0.0719453, -0.2289914, 1.4052427
		};

		private ColorBlender()
		{
		}

		/// <summary>
		/// A ratio of exactly 0 or 1 returns the matching input unchanged and skips the conversion.
		/// Any other ratio weights first by ratio and second by 1 - ratio. For example, 0.25 gives
		/// 0.25·first + 0.75·second for each component.
		/// </summary>
		public static ArgbColor Blend(ArgbColor first, ArgbColor second, double ratio)
		{
			if (ratio == 0.0)
			{
				return second;
			}
			if (ratio == 1.0)
			{
				return first;
			}
			double[] firstVector = ToVector(first);
			double[] secondVector = ToVector(second);
			// Writes the result into secondVector in place. Only the first three components are
			// mixed.
			for (int i = 0; i < 3; i++)
			{
				secondVector[i] = firstVector[i] * ratio + secondVector[i] * (1.0 - ratio);
			}
			return FromVector(secondVector);
		}

		internal static double[] ToVector(ArgbColor color)
		{
			return MathUtil2.ajqv(ToXyzMatrix, SrgbConverter.UnpackChannels(color));
		}

		internal static ArgbColor FromVector(double[] vector)
		{
			return SrgbConverter.PackChannels(MathUtil2.ajqv(FromXyzMatrix, vector));
		}
	}
/// <summary>
/// A set in which each item is its own key. Duplicates are refused, and null is stored under
/// NullKeyHelper's shared sentinel.
/// </summary>
internal class SortedListSet : IItemList
	{
		public int Count
		{
			get { return items.Count; }
		}

		private readonly SortedList items;

		public SortedListSet()
		{
			items = new SortedList();
		}

		private SortedListSet(SortedList list)
		{
			items = list;
		}

		/// <summary>
		/// Returns false without changing the list when an equal key is already present, which the
		/// SortedList decides through its comparer.
		/// </summary>
		public bool Add(object item)
		{
			object key = NullKeyHelper.ToKey(item);
			if (items.Contains(key))
			{
				return false;
			}
			items.Add(key, item);
			return true;
		}

		public void Clear()
		{
			items.Clear();
		}

		/// <summary>
		/// Only tests whether the item is present and never adds it. The same null-to-sentinel
		/// mapping is used, so a stored null is found.
		/// </summary>
		public bool TryAddItem(object item)
		{
			return items.Contains(NullKeyHelper.ToKey(item));
		}

		/// <summary>
		/// Enumerates the stored values, not the keys, in the SortedList's key order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return items.GetValueList().GetEnumerator();
		}

		public bool RemoveItem(object item)
		{
			item = NullKeyHelper.ToKey(item);
			if (!items.Contains(item))
			{
				return false;
			}
			items.Remove(item);
			return true;
		}

		/// <summary>
		/// The two factories differ only in the comparer that orders the keys.
		/// </summary>
		public static SortedListSet CreateDefault()
		{
			return new SortedListSet(new SortedList(KeyComparer.adwr));
		}

		public static SortedListSet CreateAlternateOrder()
		{
			return new SortedListSet(new SortedList(ReverseKeyComparer.xgm));
		}
	}
internal class NullKeyHelper
	{
		private static readonly object NullKey = new object();

		private NullKeyHelper()
		{
		}

		public static IItemList WrapDictionary(IDictionary dictionary)
		{
			return new DictionaryWrapper(dictionary);
		}

		/// <summary>
		/// Returns non-null values unchanged and maps null to one shared object. This lets
		/// collections whose keys may not be null, such as SortedList, still hold a null entry.
		/// </summary>
		internal static object ToKey(object value)
		{
			if (value != null)
			{
				return value;
			}
			return NullKeyHelper.NullKey;
		}
	}
/// <summary>
/// Holds plain settings with no checks. Defaults are a line width of 1, empty bounds, and a widget
/// type of Null.
/// </summary>
internal class FieldAppearance
	{
		public PdfBrush FillBrush
		{
			get { return fillBrush; }
			set { fillBrush = value; }
		}

		public PdfBrush StrokeBrush
		{
			get { return strokeBrush; }
			set { strokeBrush = value; }
		}

		public PdfPen BorderPen
		{
			get { return borderPen; }
			set { borderPen = value; }
		}

		public PdfBorderStyle BorderStyle
		{
			get { return borderStyle; }
			set { borderStyle = value; }
		}

		public float LineWidth
		{
			get { return lineWidth; }
			set { lineWidth = value; }
		}

		public RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		public PdfBrush HighlightBrush
		{
			get { return highlightBrush; }
			set { highlightBrush = value; }
		}

		public int Alignment
		{
			get { return alignment; }
			set { alignment = value; }
		}

		public bool IsHidden
		{
			get { return isHidden; }
			set { isHidden = value; }
		}

		public PdfFieldWidgetTypes WidgetType
		{
			get { return widgetType; }
			set { widgetType = value; }
		}

		private PdfBrush fillBrush;

		private PdfBrush strokeBrush;

		private float lineWidth = 1f;

		private PdfPen borderPen;

		private PdfBorderStyle borderStyle;

		private RectangleF bounds = RectangleF.Empty;

		private PdfBrush highlightBrush;

		private int alignment;

		private bool isHidden;

		private PdfFieldWidgetTypes widgetType = PdfFieldWidgetTypes.Null;

		public FieldAppearance()
		{
		}

		/// <summary>
		/// Leaves isHidden false and widgetType Null. The longer overload sets both.
		/// </summary>
		public FieldAppearance(RectangleF bounds, PdfBrush fillBrush, PdfBrush strokeBrush, PdfPen borderPen, PdfBorderStyle borderStyle, float lineWidth, PdfBrush highlightBrush, int alignment)
		{
			this.bounds = bounds;
			this.fillBrush = fillBrush;
			this.strokeBrush = strokeBrush;
			this.borderPen = borderPen;
			this.borderStyle = borderStyle;
			this.lineWidth = lineWidth;
			this.highlightBrush = highlightBrush;
			this.alignment = alignment;
		}

		public FieldAppearance(RectangleF bounds, PdfBrush fillBrush, PdfBrush strokeBrush, PdfPen borderPen, PdfBorderStyle borderStyle, float lineWidth, PdfBrush highlightBrush, int alignment, bool isHidden, PdfFieldWidgetTypes widgetType)
		{
			this.bounds = bounds;
			this.fillBrush = fillBrush;
			this.strokeBrush = strokeBrush;
			this.borderPen = borderPen;
			this.borderStyle = borderStyle;
			this.lineWidth = lineWidth;
			this.highlightBrush = highlightBrush;
			this.alignment = alignment;
			this.isHidden = isHidden;
			this.widgetType = widgetType;
		}
	}
internal class NamedTemplate
	{
		public PdfTemplate Template
		{
			get { return template; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 4));
				}
				template = value;
			}
		}

		public string Name
		{
			get { return name; }
			set
			{
				if (name == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 5));
				}
				name = value;
			}
		}

		private PdfTemplate template;

		private string name = string.Empty;

		public NamedTemplate()
		{
		}

		/// <summary>
		/// Assigns through the properties rather than the fields, so the Template setter's null
		/// check also applies at construction.
		/// </summary>
		public NamedTemplate(PdfTemplate template, string name)
		{
			this.Template = template;
			this.Name = name;
		}
	}
