/// <summary>
/// Holds two ushort arrays behind read-write properties that store and return the same array
/// references.
/// </summary>
internal class CodeTables
{
private ushort[] firstTable;
private ushort[] secondTable;
public ushort[] FirstTable
{
get
{
return this.firstTable;
}
set
{
this.firstTable = value;
}
}
public ushort[] SecondTable
{
get
{
return this.secondTable;
}
set
{
this.secondTable = value;
}
}
}
