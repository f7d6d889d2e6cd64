/*
 * Wraps a record whose data buffer holds two 16-bit fields, at offsets 0 and 2, with get and set
 * access through sprhx. The constructor rejects sizes below 4 so that both fields fit, and puts
 * the code into the error message.
 */
using System;
using System.Text;

internal class ellania : sprg1
{
	public ushort ae()
	{
		return sprhx.b(ai(), 2);
	}

	public void c(ushort value)
	{
		sprhx.a(ai(), 2, value);
	}

	public ushort af()
	{
		return sprhx.b(ai(), 0);
	}

	public void d(ushort value)
	{
		sprhx.a(ai(), 0, value);
	}

	public ellania(spraz owner, ushort code, ushort size, byte[] data) : base(owner, code, size, data)
	{
		if (size < 4)
		{
			throw new Exception(string.Format(global::Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("艪郬枯櫰诲贴灶譸趺:泀2趉'W欈", 6)), code));
		}
	}
}
