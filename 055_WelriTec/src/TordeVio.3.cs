/*
 * Reads two position tables from a document stream and measures font metrics. SolverDataReader
 * checks that each table lies inside the stream. When header text is present and options are
 * given, it loads the tables as integer lists, collapses one story range in them and writes them
 * back, then copies both tables into byte buffers. TextMeasurer derives ascent, descent, line
 * spacing and em size from a font family's metrics, in points or through a unit converter bound to
 * its graphics; Initialize must run before any of these properties is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using Spire.Layouting;

[CLSCompliant(false)]
internal class SolverDataReader : IDisposable
{
	byte[] _firstBuffer;
	byte[] _secondBuffer;
	/// <summary>
	/// Integer entries read from the second table; they stay null unless ReadIndices ran with a
	/// non-empty second buffer.
	/// </summary>
	List<int> _secondPositions;
	List<int> _firstPositions;
	ProofState _currentProofState;
	ProofState _previousProofState;

	#region 构造方法
	internal SolverDataReader() { }

	/// <summary>
	/// Both ranges are checked before anything is allocated, so a bad header throws
	/// InvalidDataException without touching the stream.
	/// </summary>
	internal SolverDataReader(FileInformationBlock header, Stream stream, SolverOptions options)
	{
		int firstLength = header.FirstTableLength();
		int secondLength = header.SecondTableLength();
		CheckTableRange(stream, (long)header.FirstTableOffset(), firstLength);
		CheckTableRange(stream, (long)header.SecondTableOffset(), secondLength);
		// The buffers are allocated before UpdatePositions because ReadIndices sizes its lists
		// from their lengths; they are filled only afterwards, so they receive any tables that
		// WriteIndices rewrote.
		_firstBuffer = new byte[firstLength];
		_secondBuffer = new byte[secondLength];
		UpdatePositions(options, header, stream);
		stream.Position = header.FirstTableOffset();
		stream.Read(_firstBuffer, 0, firstLength);
		stream.Position = header.SecondTableOffset();
		stream.Read(_secondBuffer, 0, secondLength);
	}

	private static void CheckTableRange(Stream stream, long offset, int length)
	{
		// Comparing offset with Length minus length avoids overflow in offset plus length: with a
		// stream of 1000 bytes and a length of 100, an offset of 901 throws while 900 passes.
		if (length < 0 || offset < 0 || offset > stream.Length - length)
		{
			throw new InvalidDataException("Table position lies outside the document stream.");
		}
	}
	#endregion

	#region IDisposable Members

	/// <summary>
	/// Clears the buffers and position lists.
	/// </summary>
	public void Dispose()
	{
		// The arrays are zeroed before their references are dropped, so the table bytes do not
		// stay in the released arrays.
		if (_firstBuffer != null)
		{
			Array.Clear(_firstBuffer, 0, _firstBuffer.Length);
			_firstBuffer = null;
		}
		if (_secondBuffer != null)
		{
			Array.Clear(_secondBuffer, 0, _secondBuffer.Length);
			_secondBuffer = null;
		}
		if (_secondPositions != null)
		{
			_secondPositions.Clear();
			_secondPositions = null;
		}
		if (_firstPositions != null)
		{
			_firstPositions.Clear();
			_firstPositions = null;
		}
	}

	#endregion

	#region 属性声明
	internal byte[] FirstBuffer
	{
		get { return _firstBuffer; }
		set { _firstBuffer = value; }
	}

	internal byte[] SecondBuffer
	{
		get { return _secondBuffer; }
		set { _secondBuffer = value; }
	}

	internal ProofState CurrentProofState
	{
		get { return _currentProofState; }
		set { _currentProofState = value; }
	}

	internal ProofState PreviousProofState
	{
		get { return _previousProofState; }
		set { _previousProofState = value; }
	}
	#endregion

	#region 核心算法
	internal void Prepare(FileInformationBlock header, Stream stream)
	{
	}

	/// <summary>
	/// Each list is filled by reading Int32 values from the table's start offset; a zero-length
	/// buffer leaves its list null, which later steps use to skip that table.
	/// </summary>
	internal void ReadIndices(FileInformationBlock header, Stream stream)
	{
		var reader = new BinaryReader(stream);

		if (_firstBuffer.Length > 0)
		{
			_firstPositions = new List<int>();
			int count = (_firstBuffer.Length + 2) / 6;
			reader.BaseStream.Position = header.FirstTableOffset();
			for (int i = 0; i < count; i++)
			{
				_firstPositions.Add(reader.ReadInt32());
			}
		}

		if (_secondBuffer.Length > 0)
		{
			_secondPositions = new List<int>();
			int count = (_secondBuffer.Length + 2) / 6;
			reader.BaseStream.Position = header.SecondTableOffset();
			for (int i = 0; i < count; i++)
			{
				_secondPositions.Add(reader.ReadInt32());
			}
		}
	}

	private void UpdatePositions(SolverOptions options, FileInformationBlock header, Stream stream)
	{
		// With no header text or no options, the tables are left exactly as stored in the stream.
		if (header.HeaderTextLength() <= 0 || options == null)
		{
			return;
		}

		ReadIndices(header, stream);
		// The tables are written back only when a range was removed, so the stream is changed only
		// on success.
		if (RemoveHeaderRange(options, header))
		{
			WriteIndices(stream, header);
		}
	}

	private bool RemoveHeaderRange(SolverOptions options, FileInformationBlock header)
	{
		bool result = false;

		if (header.HeaderTextLength() > 0 && options != null)
		{
			// The range starts after the main and footnote text, and its length comes from entry 6
			// of the option story lengths.
			int start = header.MainTextLength() + header.FootnoteTextLength();
			int length = options.StoryLengths()[6];
			int end = start + length;

			if (_secondPositions != null)
			{
				// The second list is handled first; the first list changes only if that succeeded,
				// so a null second list leaves both unchanged and returns false.
				result = RemoveRange(true, start, end, length);
			}
			if (_firstPositions != null && result)
			{
				result = RemoveRange(false, start, end, length);
			}
		}

		return result;
	}

	private bool RemoveRange(bool useSecond, int start, int end, int length)
	{
		// With positions [0,10,20,30,40], start 10 and end 25 give indices 1 and 3; entries 1 and
		// 2 become 10, and entries from 3 on drop by 15, giving [0,10,10,15,25].
		int startIndex = FindIndex(useSecond, start);
		int endIndex = FindIndex(useSecond, end);

		// A range lying past the last entry aborts the removal and leaves the list unchanged.
		if (startIndex == int.MaxValue || endIndex == int.MaxValue)
		{
			return false;
		}
		// An entry exactly at the end is folded into the collapsed range: with end 30 in the list
		// above, index 4 becomes the first shifted entry.
		if ((useSecond ? _secondPositions : _firstPositions)[endIndex] == end)
		{
			endIndex++;
		}

		FillRange(start, startIndex, endIndex, useSecond);
		ShiftFrom(endIndex, length, useSecond);
		return true;
	}

	private void FillRange(int value, int fromIndex, int toIndex, bool useSecond)
	{
		List<int> positions = useSecond ? _secondPositions : _firstPositions;
		for (int i = fromIndex; i < toIndex; i++)
		{
			positions[i] = value;
		}
	}

	/// <summary>
	/// Linear scan returning the first index whose value is at least the position, or int.MaxValue
	/// as a not-found marker; this assumes the list is in ascending order.
	/// </summary>
	private int FindIndex(bool useSecond, int position)
	{
		List<int> positions = useSecond ? _secondPositions : _firstPositions;
		int result = int.MaxValue;
		for (int i = 0; i < positions.Count; i++)
		{
			if (positions[i] >= position)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Moves every entry from the given index down by the removed length, keeping later positions
	/// consistent with the shortened text.
	/// </summary>
	private void ShiftFrom(int startIndex, int amount, bool useSecond)
	{
		List<int> positions = useSecond ? _secondPositions : _firstPositions;
		for (int i = startIndex; i < positions.Count; i++)
		{
			positions[i] = positions[i] - amount;
		}
	}

	/// <summary>
	/// The lists are written as Int32 values at the same offsets they were read from.
	/// </summary>
	private void WriteIndices(Stream stream, FileInformationBlock header)
	{
		var writer = new BinaryWriter(stream);

		if (_firstPositions != null)
		{
			writer.BaseStream.Position = header.FirstTableOffset();
			for (int i = 0; i < _firstPositions.Count; i++)
			{
				writer.Write(_firstPositions[i]);
			}
		}

		if (_secondPositions != null)
		{
			writer.BaseStream.Position = header.SecondTableOffset();
			for (int i = 0; i < _secondPositions.Count; i++)
			{
				writer.Write(_secondPositions[i]);
			}
		}
	}
	#endregion
}

/// <summary>
/// Escher container tagged with the solver container record type and bound to the given document.
/// </summary>
internal class SolverContainer : EscherContainer
{
	internal SolverContainer(Document doc)
		: base(MSOFBT.msofbtSolverContainer, doc)
	{
	}
}

[CLSCompliant(false)]
internal class TextMeasurer : IDisposable
{
	Graphics _graphics;
	Graphics _graphics1;
	Font _font;
	UnitConverter _unitConvertor;

	#region 属性声明
	/// <summary>
	/// Scales the cell ascent by font size over em height: 12 points with ascent 1638 and em height
	/// 2048 gives about 9.6 points.
	/// </summary>
	public double Ascent
	{
		get
		{
			double result;
			GraphicsUnit pageUnit;

			var emHeight = _font.FontFamily.GetEmHeight(_font.Style);
			var cellAscent = _font.FontFamily.GetCellAscent(_font.Style);
			result = (_font.SizeInPoints * cellAscent) / (double)emHeight;

			pageUnit = this._graphics1.PageUnit;

			// A point page unit returns the value unchanged, a pixel unit goes through the unit
			// converter, and any other unit throws NotSupportedException; the other metrics follow
			// the same rule.
			switch (pageUnit)
			{
				case GraphicsUnit.Pixel:
					return _unitConvertor.ConvertToPrinterUnits(result, PrintUnits.Point);
				case GraphicsUnit.Point:
					return result;
				default:
					throw new NotSupportedException();
			}
		}
	}

	public double Descent
	{
		get
		{
			double result;
			GraphicsUnit pageUnit;

			var emHeight = _font.FontFamily.GetEmHeight(_font.Style);
			var cellDescent = _font.FontFamily.GetCellDescent(_font.Style);
			result = (_font.SizeInPoints * cellDescent) / (double)emHeight;

			pageUnit = this._graphics1.PageUnit;

			switch (pageUnit)
			{
				case GraphicsUnit.Pixel:
					return _unitConvertor.ConvertToPrinterUnits(result, PrintUnits.Point);
				case GraphicsUnit.Point:
					return result;
				default:
					throw new NotSupportedException();
			}
		}
	}

	public double LineSpacing
	{
		get
		{
			double result;
			GraphicsUnit pageUnit;

			var emHeight = _font.FontFamily.GetEmHeight(_font.Style);
			var cellSpacingNormal = _font.FontFamily.GetLineSpacing(_font.Style);
			result = (_font.SizeInPoints * cellSpacingNormal) / (double)emHeight;
			pageUnit = this._graphics1.PageUnit;

			switch (pageUnit)
			{
				case GraphicsUnit.Pixel:
					return _unitConvertor.ConvertToPrinterUnits(result, PrintUnits.Point);
				case GraphicsUnit.Point:
					return result;
				default:
					throw new NotSupportedException();
			}
		}
	}

	public double EmSize
	{
		get
		{
			double result;
			GraphicsUnit pageUnit;

			var emHeight = _font.FontFamily.GetEmHeight(_font.Style);

			result = (_font.SizeInPoints * emHeight) / (double)emHeight;
			pageUnit = this._graphics1.PageUnit;

			switch (pageUnit)
			{
				case GraphicsUnit.Pixel:
					return _unitConvertor.ConvertToPrinterUnits(result, PrintUnits.Point);
				case GraphicsUnit.Point:
					return result;
				default:
					throw new NotSupportedException();
			}
		}
	}


	#endregion

	/// <summary>
	/// Lazily builds a graphics object on a one-pixel bitmap and caches it, so repeated calls reuse
	/// the same instance.
	/// </summary>
	protected Graphics CreateScratchGraphics()
	{
		if (this._graphics == null)
		{
			var bitmap = new System.Drawing.Bitmap(1, 1);
			this._graphics = Graphics.FromImage(bitmap);
		}

		return this._graphics;
	}

	#region 构造方法
	/// <summary>
	/// This constructor leaves the font unset, so Initialize must be called before any metric is
	/// read, or the properties fail on a null font.
	/// </summary>
	public TextMeasurer() { }
	public TextMeasurer(Font font) : this(font, null) { }
	public TextMeasurer(Font font, Graphics graphics)
	{
		Initialize(graphics, font);
	}
	#endregion

	#region IDisposable Members

	/// <summary>
	/// Releases the graphics objects and related resources.
	/// </summary>
	public void Dispose()
	{
		if (this._graphics != null)
		{
			_graphics.Dispose();
			_graphics = null;
		}
		if (this._graphics1 != null)
		{
			_graphics1.Dispose();
			_graphics1 = null;
		}
		if (this._font != null)
		{
			_font = null;
		}
		if (this._unitConvertor != null)
		{
			_unitConvertor.Dispose();
			_unitConvertor = null;
		}
	}

	#endregion
	#region 核心算法

	/// <summary>
	/// The font is required, and SetGraphics falls back to the scratch graphics when none is
	/// supplied.
	/// </summary>
	public void Initialize(Graphics graphics, Font font)
	{
		if (font == null)
		{
			var num = 3;
			throw new ArgumentNullException(BookmarkStart.b("", num));
		}
		this._font = font;
		SetGraphics(graphics);
	}

	public void SetGraphics(Graphics graphics)
	{
		// The unit converter is rebuilt on every call so that it always matches the graphics whose
		// page unit the properties inspect.
		this._graphics1 = ((graphics == null) ? this.CreateScratchGraphics() : graphics);
		this._unitConvertor = new UnitConverter(this._graphics1);
	}
	#endregion
}
