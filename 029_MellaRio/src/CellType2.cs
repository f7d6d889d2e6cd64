internal enum CellType2
{
    Type0,
    Type1,
    Type2,
    Type3,
    // The cell value kinds Cell3.ValueType()/ComputeValueType() return, named as the callers name them. The code
    // gives them no values and no writer stores them (they are compared by name only), so they take
    // numbers of our own from 1000. Bool, Text and Empty are the names SheetDataWriter.2's switch over ValueType()
    // gives to Boolean, String and Blank; Numeric is the kind WorksheetXmlWriter.2 gives a negative number.
    Blank = 1000,
    Boolean,
    DateTime,
    Error,
    Formula,
    Number,
    RichText,
    String,
    Unknown,
    Numeric,
    Bool = Boolean,
    Text = String,
    Empty = Blank,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Absolute = 1010,
    Array = 1011,
    Cell = 1012,
    Const = 1013,
    Date = 1014,
    Missing = 1015,
    Named = 1016,
    None = 1017,
    Reference = 1018,
    Relative = 1019
}
