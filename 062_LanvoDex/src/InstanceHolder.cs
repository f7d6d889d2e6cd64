/// <summary>
/// Holds one instance created at construction and returns that same object every time.
/// </summary>
class InstanceHolder
{
private sprᰎ instance ;
public InstanceHolder ( ) {
instance = new sprᰎ ( ) ;
}
public sprᰎ Instance ( )
{
return instance ;
}
}
