internal enum CellType2
{
    Type0,
    Type1,
    Type2,
    Type3
}
