/*
 * Abstract content source: subclasses supply a stream and a content object, while this class
 * stores a position and reports seeking as possible unless a subclass overrides it.
 */
using System.IO;

#region Members
internal abstract class ContentSource2
{
	#region Properties
	
	public long Position
	{
		get
		{
			return position;
		}
		
		set
		{
			position = value;
		}
	}
	#endregion

	#region Methods

	public abstract Stream OpenStream();


	public abstract object GetContentBytes();


	public virtual bool CanSeek()
	{
		return true;
	}
	#endregion

	#region Var
	private long position;
	#endregion
}
#endregion
