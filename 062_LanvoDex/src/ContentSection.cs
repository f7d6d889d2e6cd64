/*
 * Serializes up to three parts in a fixed order (prologue, directory, flag record). A count set
 * through SetLevel decides how many of them take part, and reading and writing follow the same
 * count.
 */
using System.IO;

internal class ContentSection: BinaryRecord, IRecordPart
{
	/// <summary>
	/// Level 0 handles no parts and 1 handles the prologue only. Level 2 adds the directory, and 3
	/// or more handles all three. Reader and writer need the same value to stay aligned.
	/// </summary>
	private short _parameters = 3;
	private PrologueRecord _fontformatting = new PrologueRecord();	  
	private LengthPrefixedRecord _colorformatting = new LengthPrefixedRecord();
	private FlagRecord _borderformatting = new FlagRecord();

	public PrologueRecord Prologue()
	{
		return _fontformatting;
	}

	public void Prologue(PrologueRecord ff)
	{
		_fontformatting = ff;
	}

	public LengthPrefixedRecord Directory()
	{
		return _colorformatting;
	}

	public void Directory(LengthPrefixedRecord cf)
	{
		_colorformatting=cf;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		if(_parameters>0)
			_fontformatting.ReadFrom(reader);
		if(_parameters>1)
			_colorformatting.ReadFrom(reader);
		if(_parameters>2)
			_borderformatting.ReadFrom(reader);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		if(_parameters>0)
			_fontformatting.WriteTo(writer);
		if(_parameters>1)
			_colorformatting.WriteTo(writer);
		if(_parameters>2)
			_borderformatting.WriteTo(writer);
	}

	public void SetLevel(short input)
	{
		_parameters=input;
	}
}
