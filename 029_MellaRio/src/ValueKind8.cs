/// <summary>
/// Values run 0 to 6 without gaps. default(ValueKind8) is Kind0.
/// </summary>
internal enum ValueKind8
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    // The cell value kinds Cell.ClassifyValue()/ValueKind() return, named as the callers name them (session 19,
    // MR1c; as CellType2 for Cell3). The code gives them no values and no writer stores them (they are compared
    // by name only), so they take numbers of our own from 1000, clear of Kind0..Kind6. Empty and Text are the
    // names other callers give Blank and String.
    Blank = 1000,
    Boolean,
    DateTime,
    Error,
    Formula,
    Number,
    RichText,
    String,
    Other,
    Empty = Blank,
    Text = String
}
