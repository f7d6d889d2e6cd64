class LongQuad
{
public long First ;
public long Second ;
public long Third ;
public long Fourth ;
}
#if LANVODEX_062_UNNAMED_DECLS // PairComparer: named by no compiled file; its pair sprᰬ is held nowhere
/// <summary>
/// Orders pairs by the second field, then by the first.
/// </summary>
class PairComparer : System . Collections . IComparer
{
int System . Collections . IComparer . Compare ( object x , object y )
{
int result ;
int firstX = ( ( sprᰬ ) x ) . ᜀ ;
int secondX = ( ( sprᰬ ) x ) . ᜁ ;
int firstY = ( ( sprᰬ ) y ) . ᜀ ;
int secondY = ( ( sprᰬ ) y ) . ᜁ ;
if ( ( result = secondX - secondY ) == 0 ) {
// Equal pairs return 0.
if ( ( result = firstX - firstY ) == 0 ) return 0 ;
return result ;
}
return result ;
}
}
#endif
