internal partial class PageLayoutWriter : LayoutBlockBase
{
	public PageLayoutWriter(InputStream input,CacheContext cache,SizeCalculator headerSize,HeaderSource header,SizeCalculator firstSize,SizeCalculator secondSize,SizeCalculator thirdSize,ObjectTable2 objects,OffsetCalculator offsets) : base(cache,headerSize,header,firstSize,secondSize,thirdSize,objects)
	{
		const int stringKey = 15;
		pxi = offsets;
		if(header.afmz() == 0)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
		input.abrx(header.afmz());
		byte[] headerBytes = input.abry(header.afnb());
		pxk = HeaderParser.whw(headerBytes);
		if(pxk.afnd() != 0)
		{
			input.abrx(header.afmz() + pxk.afnd());
			pxj = input.absb();
		}
	}
	public override void __n5feceb66ffc86f38d952786c(ByteWriter writer)
	{
		ResetHeader();
		CalculateOffsets();
		WriteParts(writer);
	}
	private void ResetHeader()
	{
		pxc.afmt(0);
		if(this.pwy == null)
		{
			pxc.afne();
		}
		if(this.pxj == null)
		{
			pxk.afmw();
		}
	}
	private void CalculateOffsets()
	{
		int count = pxc.afng();
		int tableSize = SizeCalculator.aama(1,count);
		int offset = pxa.absd() + pxe.aaly() + tableSize + pxb.aaly() + pwz.aaly();
		pxc.afmt(pxi.__n5feceb66ffc86f38d952786c(offset));
		int dataStart = offset + pxi.__n5feceb66ffc86f38d952786c();
		int extra = 0;
		if(this.pwy != null)
		{
			pxc.afmw(dataStart);
			extra = pwy.kvm();
		}
		pxc.afmy(dataStart + extra);
		pxc.afna(pxc.afmx() + pxd.aaly());
		pxc.afnc(pxk.afng());
		if(this.pxj != null)
		{
			pxk.afne(pxc.afnb());
		}
	}
	private void WriteParts(ByteWriter writer)
	{
		LayoutItem item = new LayoutItem(writer);
		pxa.absd(item);
		pxe.aama(item);
		pxg(item);
		pxb.aama(item);
		pwz.aama(item);
		pxi.__n5feceb66ffc86f38d952786c(item);
		if(this.pwy != null)
		{
			pwy.kvm(item);
		}
		pxd.aama(item);
		pxk.afni(writer);
		if(this.pxj != null)
		{
			pxj.aama(item);
		}
	}
}
