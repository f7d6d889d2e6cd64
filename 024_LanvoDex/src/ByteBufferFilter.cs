/*
 * Collects the bytes the filter passes through and, at Finish, stores them on a fresh
 * PdfDictionary2 marked as an AutoFillInstruction item, then deactivates the filter. Initialize
 * must run before any byte is collected, since it creates both the list and the dictionary.
 */
using System.Collections;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ByteBufferFilter : StreamFilter
{
	#region Variables
	private PdfDictionary2 dictionary;
	private ArrayList collectedBytes;
	#endregion

	#region Constructors

	public ByteBufferFilter(ObjectSource A_0, StreamFilter A_1) : base(A_0, A_1)
	{
		int key = 10;
		this.stopMarkers = new byte[0][];
		this.startMarkers = new byte[][]{Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("",key))};
	}

	#endregion

	#region Properties

	public PdfDictionary2 Dictionary
	{
		get { return dictionary;}
		set { dictionary = value;}
	}
	#endregion

	#region Methods

	public override void Initialize()
	{
		this.dictionary = new PdfDictionary2();
		this.collectedBytes = new ArrayList();
		base.Initialize();
	}

	protected override bool TryReadRaw(int index, out byte[] filteredData, out int passTheIndex)
	{
		passTheIndex = -1;
		filteredData = null;

		// A delimiter at index counts as handled: the same index comes back with empty data. Any
		// other byte returns false.
		if ( FilterUtils.IsDelimiter(this.buffer,index) )
		{
			passTheIndex = index;
			filteredData = new byte[0];
			return true;
		}
		return false;
	}

	protected override void CollectItem(int index)
	{
		this.collectedBytes.Add(this.buffer[index]);
		base.CollectItem(index);
	}

	protected override void Finish()
	{
		// Bytes were added boxed, so ToArray(typeof(byte)) gives a byte[] in the order they were
		// collected.
		this.dictionary.SetData((byte[])this.collectedBytes.ToArray(typeof(byte)));
		this.dictionary.SetItemType(ArrayItemTypeEnum.AutoFillInstruction);

		this.SetActive(false);
		base.Finish();
	}
	#endregion
}
