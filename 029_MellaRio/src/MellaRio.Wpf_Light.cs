/*
 * Reads and organizes binary spreadsheet records. BiffRecordReader walks a BinaryReader one record
 * at a time and yields a record only while its id is in its tracked list; at the first untracked
 * id it stops and steps back over that record's 4-byte header. BiffRecordRawCollection stores raw
 * records and provides a typed enumerator. SortKeyComparer orders field layout attributes by
 * offset, and RecordFieldBinding pairs those attributes with reflected fields and raises change
 * events. SheetConditionalFormats routes conditional-format calls through the parent multi-sheet
 * range to each worksheet's own collection.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Parser.Biff_Records;

internal class SheetConditionalFormats : XlsObject, IConditionalFormats
{
	private MultiSheetRange parentRange;

	internal SheetConditionalFormats(IApplicationContext application, object parent) : base(application, parent)
	{
	}

	/// <summary>
	/// Walks up the parent chain to the enclosing MultiSheetRange and throws
	/// ArgumentOutOfRangeException if there is none. GetFormatsAt and GetCount read the field this
	/// sets.
	/// </summary>
	private void FindParentRange()
	{
		this.parentRange = base.FindParent(typeof(MultiSheetRange)) as MultiSheetRange;
		if (this.parentRange == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		}
	}

	private void SynchronizeFormats()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Casts the worksheet range at the given index to XlsRange and returns that sheet's own
	/// conditional-format collection.
	/// </summary>
	public IConditionalFormats GetFormatsAt(int index)
	{
		return ((XlsRange)this.parentRange.WorksheetRangeAt(index)).ConditionalFormats;
	}

	public int GetCount()
	{
		return this.parentRange.WorksheetCount();
	}

	/// <summary>
	/// The condition is added to the first worksheet's collection, and its index is that
	/// collection's new count minus one. For example, a count of 3 after the add gives index 2,
	/// which is then read back through this object's indexer after synchronizing.
	/// </summary>
	public IConditionalFormat AddCondition()
	{
		this.GetFormatsAt(0).AddCondition();
		int index = this.GetFormatsAt(0).Count - 1;
		this.SynchronizeFormats();
		IConditionalFormats formats = this;
		return formats[index];
	}

	public void Remove()
	{
		throw new NotImplementedException();
	}

	public void RemoveAt(int index)
	{
		throw new NotImplementedException();
	}

	public IEnumerator GetEnumerator()
	{
		return null;
	}

	public void BeginUpdate()
	{
		throw new NotImplementedException();
	}

	public void EndUpdate()
	{
		throw new NotImplementedException();
	}

	int IConditionalFormats.Count
	{
		get
		{
			return 0;
		}
	}

	IConditionalFormat IConditionalFormats.this[int index]
	{
		get
		{
			throw new NotImplementedException();
		}
	}
}

[CLSCompliant(false)]
internal class BiffRecordRawCollection : CollectionBase
{
	/// <summary>
	/// The setter and the Add, Insert and Remove methods go through List, so CollectionBase's
	/// validation and change hooks run. ContainsRecord and IndexOf read InnerList directly, because
	/// a lookup needs no hooks.
	/// </summary>
	public BiffRecordRaw this[int index]
	{
		get
		{
			return (BiffRecordRaw)this.List[index];
		}
		set
		{
			this.List[index] = value;
		}
	}

	public int Add(BiffRecordRaw record)
	{
		return this.List.Add(record);
	}

	public bool ContainsRecord(BiffRecordRaw record)
	{
		return this.InnerList.Contains(record);
	}

	public void CopyToArray(BiffRecordRaw[] records, int index)
	{
		this.List.CopyTo(records, index);
	}

	public BiffRecordRawCollection.RecordEnumerator GetRecordEnumerator()
	{
		return new BiffRecordRawCollection.RecordEnumerator(this);
	}

	public int IndexOf(BiffRecordRaw record)
	{
		return this.InnerList.IndexOf(record);
	}

	public void Insert(int index, BiffRecordRaw record)
	{
		this.List.Insert(index, record);
	}

	public void Remove(BiffRecordRaw record)
	{
		this.List.Remove(record);
	}

	/// <summary>
	/// Until the first MoveNext and after MoveNext has returned false, current is null, so
	/// GetCurrentRecord throws in those states.
	/// </summary>
	internal class RecordEnumerator : IEnumerator
	{
		private BiffRecordRawCollection collection;

		private int index = -1;

		private BiffRecordRaw current;

		public RecordEnumerator(BiffRecordRawCollection collection)
		{
			this.collection = collection;
		}

		public BiffRecordRaw GetCurrentRecord()
		{
			if (this.current == null)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 9));
			}
			return this.current;
		}

		object IEnumerator.Current
		{
			get
			{
				return this.GetCurrentRecord();
			}
		}

		/// <summary>
		/// With two records, the index moves from -1 to 0 and then to 1. On the third call 1 is not
		/// less than 1, so the method clears current and returns false.
		/// </summary>
		public bool MoveNext()
		{
			if (this.index < this.collection.Count - 1)
			{
				this.index++;
				this.current = this.collection[this.index];
				return true;
			}
			this.current = null;
			return false;
		}

		public void Reset()
		{
			this.index = -1;
			this.current = null;
		}
	}
}

internal partial class SortKeyComparer : IComparer, IComparer<FieldLayoutAttribute>
{
	/// <summary>
	/// Ordering is by Offset first. At equal offsets a bit field sorts after a non-bit field, and
	/// two bit fields are ordered by Length. For example, bit fields at offset 4 with lengths 1 and
	/// 3 compare as -1. The casts throw InvalidCastException for objects that are not
	/// FieldLayoutAttribute.
	/// </summary>
	public int Compare(object x, object y)
	{
		FieldLayoutAttribute first;
		int offset;
		FieldLayoutAttribute second;
		first = (FieldLayoutAttribute)x;
		second = (FieldLayoutAttribute)y;
		offset = first.Offset;
		int num = offset.CompareTo(second.Offset);
		if (num != 0)
		{
			return num;
		}
		if (first.IsBit)
		{
			if (second.IsBit)
			{
				return first.Length.CompareTo(second.Length);
			}
			return 1;
		}
		if (second.IsBit)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Uses the same ordering as the non-generic Compare, without the casts.
	/// </summary>
	int IComparer<FieldLayoutAttribute>.Compare(FieldLayoutAttribute x, FieldLayoutAttribute y)
	{
		int offset = x.Offset;
		int num = offset.CompareTo(y.Offset);
		if (num != 0)
		{
			return num;
		}
		if (x.IsBit)
		{
			if (y.IsBit)
			{
				return x.Length.CompareTo(y.Length);
			}
			return 1;
		}
		if (y.IsBit)
		{
			return -1;
		}
		return 0;
	}
}

internal class RecordFieldBinding
{
	private FieldLayoutAttribute[] records;

	private FieldInfo[] fields;

	public event EventHandler RecordsChanged;

	public event EventHandler FieldsChanged;

	/// <summary>
	/// The setter compares by reference, so assigning the same array instance raises no event even
	/// if its contents changed.
	/// </summary>
	public FieldLayoutAttribute[] Records
	{
		get
		{
			return this.records;
		}
		set
		{
			if (value != this.records)
			{
				this.records = value;
				this.OnRecordsChanged();
			}
		}
	}

	public FieldInfo[] Fields
	{
		get
		{
			return this.fields;
		}
		set
		{
			if (value != this.fields)
			{
				this.fields = value;
				this.OnFieldsChanged();
			}
		}
	}

	private void OnRecordsChanged()
	{
		if (this.RecordsChanged != null)
		{
			this.RecordsChanged(this, EventArgs.Empty);
		}
	}

	private void OnFieldsChanged()
	{
		if (this.FieldsChanged != null)
		{
			this.FieldsChanged(this, EventArgs.Empty);
		}
	}

	private RecordFieldBinding()
	{
	}

	/// <summary>
	/// Assigns the backing fields directly, so no change events fire during construction.
	/// </summary>
	public RecordFieldBinding(FieldLayoutAttribute[] records, FieldInfo[] fields)
	{
		this.records = records;
		this.fields = fields;
	}
}

[CLSCompliant(false)]
internal class BiffRecordReader : IEnumerator
{
	private readonly static int[] defaultRecordIds = new int[] { 60 };

	/// <summary>
	/// Copied from the shared default array, so TrackRecordId on one reader never changes what
	/// other readers track.
	/// </summary>
	private List<int> trackedRecordIds = new List<int>(defaultRecordIds);

	private BinaryReader reader;

	private long startPosition;

	private BiffRecordRaw currentRecord;

	private bool hasCurrent;

	private DataProvider dataProvider;

	private IDecryptor decryptor;

	private BiffRecordReader()
	{
	}

	/// <summary>
	/// The stream position at construction is saved as the point Reset rewinds to, until MarkStart
	/// replaces it.
	/// </summary>
	public BiffRecordReader(BinaryReader reader, IDecryptor decryptor, DataProvider dataProvider)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		this.reader = reader;
		this.startPosition = reader.BaseStream.Position;
		this.dataProvider = dataProvider;
		this.decryptor = decryptor;
	}

	/// <summary>
	/// Returns true when reading should stop: at end of stream, when a peeked record is null, or
	/// when peeking throws any exception. Returns false only when a record can be read, which is
	/// the case MoveNext continues on.
	/// </summary>
	protected bool TryAdvance()
	{
		bool result;
		int num = 9;
		if (this.reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		try
		{
			if (this.reader.BaseStream.Position != this.reader.BaseStream.Length)
			{
				BiffRecordRaw record = this.PeekRecord();
				if (record != null)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			else
			{
				result = true;
			}
		}
		catch (Exception)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// The position is restored after reading, so peeking never consumes bytes from the stream.
	/// </summary>
	protected BiffRecordRaw PeekRecord()
	{
		int num = 1;
		if (this.reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		long position = this.reader.BaseStream.Position;
		BiffRecordRaw result = RecordFactory.ReadRawRecord(this.reader);
		this.reader.BaseStream.Position = position;
		return result;
	}

	/// <summary>
	/// Throws ArgumentException unless MoveNext has loaded a record and marked it current.
	/// </summary>
	public BiffRecordRaw GetCurrentRecord()
	{
		int num = 14;
		if (this.reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (this.currentRecord == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		if (this.hasCurrent)
		{
			return this.currentRecord;
		}
		throw new ArgumentException(RecordTableEnumerator.b("", num));
	}

	/// <summary>
	/// Later Reset calls rewind to this new position, and the cleared state means Current throws
	/// until MoveNext succeeds.
	/// </summary>
	public long MarkStart()
	{
		this.startPosition = this.reader.BaseStream.Position;
		this.currentRecord = null;
		this.hasCurrent = false;
		return this.startPosition;
	}

	/// <summary>
	/// The IndexOf check keeps the list free of duplicate ids.
	/// </summary>
	public void TrackRecordId(TBIFFRecord recordType)
	{
		int num = (int)recordType;
		if (this.trackedRecordIds.IndexOf(num) == -1)
		{
			this.trackedRecordIds.Add(num);
		}
	}

	void IEnumerator.Reset()
	{
		int num = 2;
		if (this.reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		this.reader.BaseStream.Position = this.startPosition;
		this.hasCurrent = true;
	}

	object IEnumerator.Current
	{
		get
		{
			int num = 17;
			if (this.reader == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", num));
			}
			if (this.currentRecord == null)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", num));
			}
			if (this.hasCurrent)
			{
				return this.currentRecord;
			}
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
	}

	bool IEnumerator.MoveNext()
	{
		if (this.reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		if (this.TryAdvance())
		{
			this.currentRecord = null;
			this.hasCurrent = false;
			return false;
		}
		// The header is two 16-bit values: the record id, then the payload length.
		int num = this.reader.ReadInt16();
		int length = this.reader.ReadInt16();
		// Untracked id: the 4 header bytes are pushed back so the record stays unread for whatever
		// reads the stream next, and enumeration ends.
		if (this.trackedRecordIds.IndexOf(num) == -1)
		{
			this.reader.BaseStream.Position -= 4L;
			this.currentRecord = null;
			this.hasCurrent = false;
			return false;
		}
		this.currentRecord = RecordFactory.CreateRecord(num);
		this.currentRecord.Length = length;
		byte[] array = this.reader.ReadBytes(length);
		// The decryptor receives the payload wrapped in a provider, together with the stream
		// offset where the payload began, computed as the current position minus length.
		if (this.decryptor != null)
		{
			ByteArrayDataProvider provider = new ByteArrayDataProvider(array);
			this.decryptor.Decrypt(provider, 0, length, this.reader.BaseStream.Position - length);
		}
		this.currentRecord.Data = array;
		this.hasCurrent = true;
		return true;
	}
}
