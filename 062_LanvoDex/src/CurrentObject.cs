/*
 * Metafile object that always reports type Current; its handle is set by SetHandle and read
 * through the property or the interface method.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class CurrentObject : IMetafileObject
{
	MfGdiObjectType IMetafileObject.ObjectType()
	{
		return MfGdiObjectType.Current;
	}

	public int Handle
	{
		get
		{
			return this.handle;
		}
	}

	public void SetHandle(int value)
	{
		this.handle = value;
	}

	int IMetafileObject.Handle()
	{
		return this.Handle;
	}

	private int handle;
}
