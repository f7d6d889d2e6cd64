// Written from its callers: the kind of .xls cell record a cell value is written as, which Cell3.ParseNumber (Cell3.3.cs) returns
// and PageWriter.2 switches on. The two files name the kinds differently; by what ParseNumber returns and what PageWriter.2 writes
// for it: Number (fits an RK value) = RK (gathered into MULRK), Invalid (a number that does not fit an RK) = NUMBER (record 515),
// Formula (a ResourceEntry value) = LABEL (the formula cell records), String = STRING (LABELSST 253 with the string index),
// Boolean/Error = BOOLERR (517), Blank = BLANK. The code gives the kinds no numbers and no writer stores them, so they take
// numbers of our own from 1000, in memory only.
internal enum CellType
{
    Blank = 1000,
    Boolean,
    Error,
    Number,
    Invalid,
    String,
    Formula,
    BLANK = Blank,
    BOOLEAN = Boolean,
    ERROR = Error,
    RK = Number,
    NUMBER = Invalid,
    STRING = String,
    LABEL = Formula
}
