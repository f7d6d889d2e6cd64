// Written from its callers: the cell value kind Cell3.ValueKind() returns (Cell3.3.cs: Blank, Boolean, DateTime, Integer, Number,
// Error, String, Formula), compared by the sheet writers, CellImageRenderer and the evaluators (EvaluationContext2.lly(),
// spr1818.ahps()). Another enum than CellType2 (Cell3.ValueType() in the same file returns that one, without Integer). The code
// gives the kinds no numbers and no writer stores them, so they take numbers of our own from 1000, in memory only. Text is the
// name FormulaTextConverter gives String.
internal enum CellKind6
{
    Blank = 1000,
    Boolean,
    DateTime,
    Integer,
    Number,
    Error,
    String,
    Formula,
    Text = String
}
