/// <summary>
/// Reports both reading and writing as supported, and prints each text or message as its own line
/// on standard output.
/// </summary>
class ConsoleOutput : sprᨙ
{
public bool CanRead ( )
{
return true ;
}
public bool CanWrite ( )
{
return true ;
}
public void WriteText ( string text )
{
System . Console . Out . WriteLine ( text ) ;
}
public void WriteMessage ( string message )
{
System . Console . Out . WriteLine ( message ) ;
}
}
