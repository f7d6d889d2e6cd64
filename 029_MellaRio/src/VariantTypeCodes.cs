using System.Drawing.Printing;
internal abstract class VariantTypeCodes
{
	public const byte Int32Tag = 3;

	public const byte SingleTag = 4;

	public const byte DoubleTag = 5;

	public const byte CurrencyTag = 6;

	public const byte DateTag = 7;

	public const byte StringTag = 8;

	public const byte DispatchTag = 9;

	public const byte ErrorTag = 10;

	public const byte BooleanTag = 11;

	public const byte VariantTag = 12;

	public const byte UnknownTag = 13;

	public const byte DecimalTag = 14;

	public const byte ByteTag = 15;

	public const byte SByteTag = 16;

	public const byte UnsignedShortTag = 17;

	public const byte UnsignedIntTag = 18;

	public const byte LongTag = 19;

	public const byte UnsignedLongTag = 20;

	public const byte IntegerTag = 21;

	public const byte UnsignedIntegerTag = 22;
}
