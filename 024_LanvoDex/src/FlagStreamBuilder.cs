/*
 * Decodes one region segment from a content stream. It reads the segment's flag words and a
 * four-value count, then gathers symbol bitmaps from the referred segments of type 0. When a flag
 * calls for tables, it picks predefined tables and reads a code-length table. Otherwise it sets up
 * enc for fixed-width symbol IDs. It then decodes the region bitmap and either merges it into the
 * page bitmap or hands it to ene as a result.
 */
using System.Collections;
using LanvoDex.Annotations;

internal partial class FlagStreamBuilder:FlagStreamBase
{
	/// <summary>
	/// combineWithPage is kept in enr and later picks whether the decoded region is merged into the
	/// page or stored on its own. ens and ent start at zero and only ReadFlags overwrites them.
	/// </summary>
	public FlagStreamBuilder(ContentStream stream,bool combineWithPage):base(stream)
	{
		eno=new FlagStore();
		enp=new ByteFlags();
		ens=new short[]{(short)0,0};
		ent=new short[]{(short)0,0};
		enu=new TableSource();
		env=new PackedReader();
		enw=new TableFactory();
		enr=combineWithPage;
	}

	/// <summary>
	/// Order matters: the base call and ReadFlags consume the header before the count is read, and
	/// every later GetFlagValue call reads fields from the words ReadFlags loaded.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		this.ReadFlags();
		short[] countBytes=new short[4];
		this.ene.acrf(countBytes);
		this.enq=this.env.sou(countBytes);
		int referredCount=this.ena.qzz();
		int[] referredSegments=this.ena.rae();
		ArrayList tables=new ArrayList();
		ArrayList dictionaries=new ArrayList();
		int symbolCount=0;

		// Only referred segments of type 0 add symbols, and checked arithmetic makes an
		// overflowing psk total throw instead of wrapping.
		for(int i=0;i<referredCount;i++)
		{
			ImageResource segment=this.ene.acri(referredSegments[i]);
			int segmentType=segment.ena.qzx();
			if(segmentType==0)
			{
				dictionaries.Add(segment);
				symbolCount=checked(symbolCount+((SizedItem)(object)segment).psk());
			}
			else if(segmentType==53)
			{
				tables.Add(segment);
			}
		}

		// Finds the smallest bit count whose power of two reaches symbolCount. For 5 symbols,
		// limit goes 1, 2, 4, 8, giving 3. For 0 or 1 symbols it stays 0.
		int codeLength=0;
		long limit=1;
		while(limit<symbolCount)
		{
			codeLength++;
			limit<<=1;
		}

		// Symbols are copied in dictionary order. The symbolIndex bound stops copying once the
		// array is full, even if psn returns more bitmaps than psk counted.
		BitmapBuffer[] symbols=new BitmapBuffer[symbolCount];
		int symbolIndex=0;
		foreach(ImageResource dictionary in dictionaries)
		{
			if(dictionary.ena.qzx()!=0)
				continue;
			BitmapBuffer[] dictionarySymbols=((SizedItem)(object)dictionary).psn();
			for(int j=0;j<dictionarySymbols.Length&&symbolIndex<symbols.Length;j++)
			{
				symbols[symbolIndex]=dictionarySymbols[j];
				symbolIndex++;
			}
		}

		int[][] fsTable=null;
		int[][] dsTable=null;
		int[][] dtTable=null;
		int[][] rdwTable=null;
		int[][] rdhTable=null;
		int[][] rdxTable=null;
		int[][] rdyTable=null;
		int[][] sizeTable=null;
		bool huffman=!(this.eno.GetFlagValue(Pdf3DActivation.b("",0))==0);

		// Each selection picks a predefined table by index. A value outside the listed cases
		// leaves that table null.
		if(huffman)
		{
			int selection=this.enp.GetFlagValue(Pdf3DActivation.b("",0));
			if(selection==0)
				fsTable=this.enu.ucw;
			else if(selection==1)
				fsTable=this.enu.ucx;

			selection=this.enp.GetFlagValue(Pdf3DActivation.b("",0));
			if(selection==0)
				dsTable=this.enu.ucy;
			else if(selection==1)
				dsTable=this.enu.ucz;
			else if(selection==2)
				dsTable=this.enu.uda;

			selection=this.enp.GetFlagValue(Pdf3DActivation.b("",0));
			if(selection==0)
				dtTable=this.enu.udb;
			else if(selection==1)
				dtTable=this.enu.udc;
			else if(selection==2)
				dtTable=this.enu.udd;

			selection=this.enp.GetFlagValue(Pdf3DActivation.b("",0));
			if(selection==0)
				rdwTable=this.enu.ude;
			else if(selection==1)
				rdwTable=this.enu.udf;

			selection=this.enp.GetFlagValue(Pdf3DActivation.b("",0));
			if(selection==0)
				rdhTable=this.enu.ude;
			else if(selection==1)
				rdhTable=this.enu.udf;

			selection=this.enp.GetFlagValue(Pdf3DActivation.b("",0));
			if(selection==0)
				rdxTable=this.enu.ude;
			else if(selection==1)
				rdxTable=this.enu.udf;

			selection=this.enp.GetFlagValue(Pdf3DActivation.b("",0));
			if(selection==0)
				rdyTable=this.enu.ude;
			else if(selection==1)
				rdyTable=this.enu.udf;

			if(this.enp.GetFlagValue(Pdf3DActivation.b("",0))==0)
				sizeTable=this.enu.ucr;
		}

		int[][] runCodeTable=this.enw.prr(36,4);
		int[][] codeTable=this.enw.prr(symbolCount+1,4);

		if(huffman)
		{
			// Lengths for run values 0 to 31 and three repeat codes are each read with acrk(4).
			// udg then turns these 35 entries into runCodeTable.
			this.ene.acrh();
			for(int k=0;k<32;k++)
			{
				runCodeTable[k]=new int[4]{k,this.ene.acrk(4),0,0};
			}
			runCodeTable[32]=new int[4]{259,this.ene.acrk(4),2,0};
			runCodeTable[33]=new int[4]{515,this.ene.acrk(4),3,0};
			runCodeTable[34]=new int[4]{523,this.ene.acrk(4),7,0};
			runCodeTable[35]=new int[3]{0,0,this.enu.ucq};
			runCodeTable=this.enu.udg(runCodeTable,35);

			for(int k=0;k<symbolCount;k++)
			{
				codeTable[k]=new int[4]{k,0,0,0};
			}

			int index=0;
			while(index<symbolCount)
			{
				// A value above 512 writes value-512 zero lengths, and a value from 257 to 512
				// repeats the previous length value-256 times. Any other value is itself the
				// length. For example, 515 writes three zeros. Runs stop at symbolCount, and a
				// repeat at index 0 writes nothing.
				int runValue=this.enb.udg(runCodeTable).mdr();
				if(runValue>512)
				{
					runValue-=512;
					while(runValue!=0&&index<symbolCount)
					{
						codeTable[index++][1]=0;
						runValue--;
					}
				}
				else if(runValue>256)
				{
					runValue-=256;
					while(runValue!=0&&index>0&&index<symbolCount)
					{
						codeTable[index][1]=codeTable[index-1][1];
						index++;
						runValue--;
					}
				}
				else
				{
					codeTable[index++][1]=runValue;
				}
			}

			// The extra entry at symbolCount takes the ucq marker before udg builds the final code
			// table.
			codeTable[symbolCount][1]=0;
			codeTable[symbolCount][2]=this.enu.ucq;
			codeTable=this.enu.udg(codeTable,symbolCount);
			this.ene.acrh();
		}
		else
		{
			// Without tables, symbol IDs are decoded through enc using codeLength bits.
			codeTable=null;
			this.enc.mdh(codeLength);
			this.enc.mdi();
		}

		bool refine=!(this.eno.GetFlagValue(Pdf3DActivation.b("",0))==0);
		int stripSize=this.eno.GetFlagValue(Pdf3DActivation.b("",0));
		int cornerFlag=this.eno.GetFlagValue(Pdf3DActivation.b("",0));
		int transposeFlag=this.eno.GetFlagValue(Pdf3DActivation.b("",0));
		bool pixelFlag=!(this.eno.GetFlagValue(Pdf3DActivation.b("",0))==0);
		int combineFlag=this.eno.GetFlagValue(Pdf3DActivation.b("",0));
		int offsetFlag=this.eno.GetFlagValue(Pdf3DActivation.b("",0));
		int refineTemplate=this.eno.GetFlagValue(Pdf3DActivation.b("",0));

		if(refine)
		{
			this.enc.mdh(refineTemplate,(ContentResources)null);
		}

		BitmapBuffer region=new BitmapBuffer(this.eni,this.enj,this.enc,this.enb,this.end);
		// ens and ent hold the values read by ReadFlags only when refinement with template 0 is
		// set. Otherwise they stay zero.
		region.xso(huffman,refine,this.enq,stripSize,symbolCount,codeTable,codeLength,symbols,cornerFlag,transposeFlag,pixelFlag,combineFlag,offsetFlag,fsTable,dsTable,dtTable,rdwTable,rdhTable,rdxTable,rdyTable,sizeTable,refineTemplate,this.ens,this.ent,this.ene);

		// When merging, the region goes into the page segment's bitmap at enk, enl using the
		// operation field from enm. Otherwise it is tagged with qzv and passed to ene.
		if(this.enr)
		{
			Handle page=this.ene.acrg(this.ena.rab());
			BitmapBuffer pageBitmap=page.ucj();
			int operation=this.enm.GetFlagValue(Pdf3DActivation.b("",0));
			pageBitmap.xso(region,this.enk,this.enl,(long)operation);
		}
		else
		{
			region.xsm=this.ena.qzv();
			this.ene.acrf(region);
		}

		this.ene.acrh();
	}

	/// <summary>
	/// Reads the main flag word into eno. A second word goes into enp only when table coding is
	/// flagged. Four values come through enh only for refinement with template 0.
	/// </summary>
	private void ReadFlags()
	{
		short[] flagBytes=new short[2];
		this.ene.acrf(flagBytes);
		int flags=env.sov(flagBytes);
		eno.setFlags(flags);
		bool huffman=!(eno.GetFlagValue(Pdf3DActivation.b("",8))==0);

		if(huffman)
		{
			short[] huffmanBytes=new short[2];
			this.ene.acrf(huffmanBytes);
			flags=env.sov(huffmanBytes);
			enp.setFlags(flags);
		}

		bool refine=!(eno.GetFlagValue(Pdf3DActivation.b("",8))==0);
		int template=eno.GetFlagValue(Pdf3DActivation.b("",8));

		if(refine&&template==0)
		{
			this.ens[0]=this.enh();
			this.ent[0]=this.enh();
			this.ens[1]=this.enh();
			this.ent[1]=this.enh();
		}
	}
}
