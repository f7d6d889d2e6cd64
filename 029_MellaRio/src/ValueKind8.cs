/// <summary>
/// Kind0 to Kind6 run 0 to 6 without gaps. default(ValueKind8) is Kind0.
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
    // The cell value kinds Cell.ClassifyValue()/ValueKind() return, named as the callers name them (as CellType2
    // for Cell3). The code gives them no values and no writer stores them (they are compared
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
    Text = String,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    Value3 = Kind3,
    Value4 = Kind4,
    Value5 = Kind5,
    Value6 = Kind6,
    // FormulaCell.2 also sets 7 and 8 (numbers past the placeholders)
    Value7 = 7,
    Value8 = 8,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Array = 1009,
    Between = 1010,
    BoolErrRecord = 1011,
    Cell = 1012,
    Custom = 1013,
    Date = 1014,
    Descending = 1015,
    Drawing = 1016,
    EditTime = 1017,
    Ememo = 1018,
    General = 1019,
    Image = 1020,
    Integer = 1021,
    NegativeNumber = 1022,
    None = 1023,
    NotBetween = 1024,
    NumberRecord = 1025,
    qyo = 1026,
    qyp = 1027,
    qyt = 1028,
    Range = 1029,
    Reference = 1030,
    RevisionNumber = 1031,
    SparkLine = 1032,
    StringRecord = 1033,
    Unspecified = 1034
}
