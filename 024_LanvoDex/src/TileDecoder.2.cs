/*
 * Decodes a symbol dictionary segment into PageBlock symbols. Decode first calls ReadHeader, which
 * parses the flag word, the adaptive pixel offsets and the exported and new symbol counts. It then
 * gathers the exported symbols of referred type-0 segments as imported symbols. New symbols are
 * decoded one height class at a time, with either Huffman tables or the arithmetic decoder kfl.
 * Alternating export runs then choose which symbols go into pbr, which TileCount and GetEntries
 * expose to later dictionaries that refer to this one.
 */
using System;
using System.Collections;
internal partial class TileDecoder : DecoderBase
{
	/// <summary>
	/// Number of exported symbols; a dictionary referring to this one adds it to its imported
	/// count.
	/// </summary>
	internal int TileCount
	{
		get
		{
			return pbp;
		}
		set
		{
			pbp=value;
		}
	}
	/// <summary>
	/// The arrays of size 4 and 2 hold the generic and refinement adaptive-pixel coordinates that
	/// ReadHeader fills.
	/// </summary>
	public TileDecoder(DecodeContext context) : base(context)
	{
		pbs=new FlagSet2();
		pbv=new CoefficientTables();
		pbw=new CodeBuilder();
		pbx=new BandIndex();
		pby=new short[4];
		pbz=new short[4];
		pca=new short[2];
		pcb=new short[2];
	}
	public override void Decode()
	{
		int key=17;
		ReadHeader();
		IList tableSegments=new ArrayList();
		int importedCount=0;
		// Referred segments are walked in the order segmentNumbers gives, and that order fixes the
		// indices of imported symbols.
		int segmentCount=kfj.mow();
		int[] segmentNumbers=kfj.mox();
		for(int e=0;e<segmentCount;e++)
		{
			DecoderBase segment=kfn.alet(segmentNumbers[e]);
			int segmentType=segment.kfj.mou();
			if(segmentType==0)
			{
				importedCount+=((TileDecoder)segment).pbp;
			}
			else if(segmentType==53)
			{
				tableSegments.Add(segment);
			}
		}
		// The long cast keeps importedCount+pbq from overflowing inside the check; asking to
		// export more symbols than exist is rejected.
		if(pbq<0||pbp<0||importedCount<0||(long)importedCount+pbq>int.MaxValue||pbp>importedCount+pbq)
		{
			throw new InvalidOperationException("Invalid symbol dictionary segment.");
		}
		int codeLength=0;
		int i;
		// codeLength is the smallest n with 2^n at least the total symbol count: for 5 symbols,
		// bound goes 1, 2, 4, 8, giving 3; for 0 or 1 symbols it is 0.
		for(long bound=1;bound<importedCount+pbq;bound<<=1)
		{
			codeLength++;
		}
		// Imported symbols fill the front in referred-segment order, and new symbol i goes at
		// importedCount+i.
		PageBlock[] symbols=new PageBlock[importedCount+pbq];
		int symbolIndex=0;
		TileDecoder lastDictionary=null;
		for(i=0;i<segmentCount;i++)
		{
			DecoderBase segment=kfn.alet(segmentNumbers[i]);
			if(segment.kfj.mou()!=0)
			{
				continue;
			}
			lastDictionary=(TileDecoder)segment;
			for(int p=0;p<lastDictionary.pbp;p++)
			{
				symbols[symbolIndex++]=lastDictionary.pbr[p];
			}
		}
		int[][] heightTable=null;
		int[][] widthTable=null;
		int[][] sizeTable=null;
		int[][] aggregateTable=null;
		bool huffman=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key))!=0;
		int heightSelection=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		int widthSelection=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		int sizeSelection=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		int aggregateSelection=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		if(huffman)
		{
			if(heightSelection==0)
			{
				heightTable=pbv.aeul;
			}
			else if(heightSelection==1)
			{
				heightTable=pbv.aeum;
			}
			if(widthSelection==0)
			{
				widthTable=pbv.aeuj;
			}
			else if(widthSelection==1)
			{
				widthTable=pbv.aeuk;
			}
			if(sizeSelection==0)
			{
				sizeTable=pbv.aeui;
			}
			if(aggregateSelection==0)
			{
				aggregateTable=pbv.aeui;
			}
		}
		int contextUsed=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		int template=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		if(!huffman)
		{
			// With context reuse, the arithmetic decoder is given the pbt state stored by the last
			// imported dictionary instead of null.
			if(contextUsed!=0&&lastDictionary!=null)
			{
				kfl.zkh(template,lastDictionary.pbt);
			}
			else
			{
				kfl.zkh(template,(ActionTarget)null);
			}
			kfl.zkh(codeLength);
			kfl.zki();
		}
		int aggregate=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		int refinementTemplate=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		if(aggregate!=0)
		{
			if(contextUsed!=0&&lastDictionary!=null)
			{
				kfl.zju(refinementTemplate,lastDictionary.pbu);
			}
			else
			{
				kfl.zju(refinementTemplate,(ActionTarget)null);
			}
		}
		int[] symbolWidths=new int[pbq];
		int height=0;
		i=0;
		// Each outer pass is one height class: height adds the decoded delta, and every symbol in
		// the class shares that height.
		while(i<pbq)
		{
			int heightDelta;
			if(huffman)
			{
				heightDelta=kfk.aeux(heightTable).zkq();
			}
			else
			{
				heightDelta=kfl.zju(kfl.zjt()).zkq();
			}
			height+=heightDelta;
			int symbolWidth=0;
			int totalWidth=0;
			int firstIndex=i;
			while(true)
			{
				BitStream deltaStream;
				if(huffman)
				{
					deltaStream=kfk.aeux(widthTable);
				}
				else
				{
					deltaStream=kfl.zju(kfl.zju());
				}
				// When zkr returns false the height class ends; the i>=pbq check keeps a class
				// from writing past the new-symbol slots.
				if(!deltaStream.zkr())
				{
					break;
				}
				if(i>=pbq)
				{
					throw new InvalidOperationException("Invalid symbol dictionary segment.");
				}
				int widthDelta=deltaStream.zkq();
				symbolWidth+=widthDelta;
				// Huffman coding without refinement only records widths here; the bitmaps are cut
				// later from one collective bitmap.
				if(huffman&&aggregate==0)
				{
					symbolWidths[i]=symbolWidth;
					totalWidth+=symbolWidth;
				}
				else if(aggregate==1)
				{
					int instanceCount;
					if(huffman)
					{
						instanceCount=kfk.aeux(aggregateTable).zkq();
					}
					else
					{
						instanceCount=kfl.zju(kfl.zjw()).zkq();
					}
					// An instanceCount other than 1 decodes the symbol as an aggregate of
					// instances; exactly 1 refines a single earlier symbol.
					if(instanceCount!=1)
					{
						PageBlock symbol=new PageBlock(symbolWidth,height,kfl,kfk,kfm);
						symbol.ajso(huffman,true,instanceCount,0,importedCount+i,(int[][])null,codeLength,symbols,0,0,false,1,0,pbv.aeun,pbv.aeup,pbv.aeus,pbv.aeuw,pbv.aeuw,pbv.aeuw,pbv.aeuw,pbv.aeui,refinementTemplate,pca,pcb,kfn);
						symbols[importedCount+i]=symbol;
					}
					else
					{
						int symbolId;
						int refDx;
						int refDy;
						if(huffman)
						{
							symbolId=kfn.ales(codeLength);
							refDx=kfk.aeux(pbv.aeuw).zkq();
							refDy=kfk.aeux(pbv.aeuw).zkq();
							kfn.aler();
							kfl.zki();
						}
						else
						{
							symbolId=(int)kfl.zkh((long)codeLength,kfl.zkg());
							refDx=kfl.zju(kfl.zkb()).zkq();
							refDy=kfl.zju(kfl.zkc()).zkq();
						}
						// A reference may only name a symbol that is already filled: an imported
						// one or a new one before i.
						if(symbolId<0||symbolId>=importedCount+i)
						{
							throw new InvalidOperationException("Invalid symbol dictionary segment.");
						}
						PageBlock reference=symbols[symbolId];
						PageBlock symbol=new PageBlock(symbolWidth,height,kfl,kfk,kfm);
						symbol.ajso(refinementTemplate,false,reference,refDx,refDy,pca,pcb);
						symbols[importedCount+i]=symbol;
					}
				}
				else
				{
					PageBlock symbol=new PageBlock(symbolWidth,height,kfl,kfk,kfm);
					symbol.ajso(false,template,false,false,(PageBlock)null,pby,pbz,0);
					symbols[importedCount+i]=symbol;
				}
				i++;
			}
			if(huffman&&aggregate==0)
			{
				int bitmapSize=kfk.aeux(sizeTable).zkq();
				kfn.aler();
				PageBlock collective=new PageBlock(totalWidth,height,kfl,kfk,kfm);
				// A nonzero bitmapSize is passed to ajso for decoding; zero means the rows are
				// read as raw bytes.
				if(bitmapSize!=0)
				{
					collective.ajso(true,0,false,false,(PageBlock)null,(short[])null,(short[])null,bitmapSize);
				}
				else
				{
					int lastBits=totalWidth%8;
					int bytesPerRow=(int)Math.Ceiling(totalWidth/8d);
					// Rows are whole bytes: totalWidth 16 and height 3 give bytesPerRow 2 and 6
					// bytes read.
					int byteCount=height*(totalWidth+7>>3);
					short[] rawBytes=new short[byteCount];
					kfn.alep(rawBytes);
					short[][] rows=pbx.pbn(height,bytesPerRow);
					int byteIndex=0;
					for(int row=0;row<height;row++)
					{
						for(int column=0;column<bytesPerRow;column++)
						{
							rows[row][column]=rawBytes[byteIndex];
							byteIndex++;
						}
					}
					int y=0;
					int x=0;
					for(int row=0;row<height;row++)
					{
						for(int column=0;column<bytesPerRow;column++)
						{
							if(column!=bytesPerRow-1)
							{
								short currentByte=rows[row][column];
								for(int bit=7;bit>=0;bit--)
								{
									short mask=(short)(1<<bit);
									int pixel=(currentByte&mask)>>bit;
									collective.ajso(x,y,pixel);
									x++;
								}
							}
							else
							{
								short currentByte=rows[row][column];
								// The last byte of a row is read from bit 7 down to bit lastBits,
								// and then x and y move to the next row.
								for(int bit=7;bit>=lastBits;bit--)
								{
									short mask=(short)(1<<bit);
									int pixel=(currentByte&mask)>>bit;
									collective.ajso(x,y,pixel);
									x++;
								}
								y++;
								x=0;
							}
						}
					}
				}
				int offset=0;
				// The collective bitmap is cut left to right by width: widths 3 and 5 give slices
				// starting at x 0 and x 3.
				for(int k=firstIndex;k<i;k++)
				{
					symbols[importedCount+k]=collective.ajso(offset,0,symbolWidths[k],height);
					offset+=symbolWidths[k];
				}
			}
		}
		pbr=new PageBlock[pbp];
		int exportIndex=i=0;
		bool exporting=false;
		// Runs alternate, starting with a run that is not exported: for 5 symbols, runs 2 and 3
		// skip symbols 0–1 and export 2–4.
		while(i<importedCount+pbq)
		{
			int runLength;
			if(huffman)
			{
				runLength=kfk.aeux(pbv.aeui).zkq();
			}
			else
			{
				runLength=kfl.zju(kfl.zjv()).zkq();
			}
			// Each run must fit in the symbols left and, when exporting, in the free slots of pbr.
			if(runLength<0||runLength>importedCount+pbq-i||(exporting&&runLength>pbp-exportIndex))
			{
				throw new InvalidOperationException("Invalid symbol dictionary segment.");
			}
			if(exporting)
			{
				for(int k=0;k<runLength;k++)
				{
					pbr[exportIndex++]=symbols[i++];
				}
			}
			else
			{
				i+=runLength;
			}
			exporting=!exporting;
		}
		int retainFlag=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		// pbt, and pbu when aggregate is 1, are replaced by their zkn results so that a later
		// dictionary reusing contexts can start from them through lastDictionary.
		if(!huffman&&retainFlag==1)
		{
			pbt=pbt.zkn();
			if(aggregate==1)
			{
				pbu=pbu.zkn();
			}
		}
		kfn.aler();
	}
	/// <summary>
	/// Fields are read in stream order, so these steps cannot be reordered: two flag bytes, the
	/// adaptive pixel pairs, then the 4-byte exported and new counts. Template 0 reads four
	/// coordinate pairs and any other template reads one. Refinement pairs are read only when
	/// aggregate is set and refinementTemplate is 0.
	/// </summary>
	private void ReadHeader()
	{
		int key=11;
		short[] flagBytes=new short[2];
		kfn.alep(flagBytes);
		int flags=pbw.pdh(flagBytes);
		pbs.setFlags(flags);
		int huffman=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		int template=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		if(huffman==0)
		{
			if(template!=0)
			{
				pby[0]=kfq();
				pbz[0]=kfq();
			}
			else
			{
				pby[0]=kfq();
				pbz[0]=kfq();
				pby[1]=kfq();
				pbz[1]=kfq();
				pby[2]=kfq();
				pbz[2]=kfq();
				pby[3]=kfq();
				pbz[3]=kfq();
			}
		}
		int aggregate=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		int refinementTemplate=pbs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("∉昧昧昨昪昬昰昶",key));
		if(aggregate!=0&&refinementTemplate==0)
		{
			pca[0]=kfq();
			pcb[0]=kfq();
			pca[1]=kfq();
			pcb[1]=kfq();
		}
		short[] exportedBytes=new short[4];
		kfn.alep(exportedBytes);
		int exportedCount=pbw.pdg(exportedBytes);
		pbp=exportedCount;
		short[] newBytes=new short[4];
		kfn.alep(newBytes);
		int newCount=pbw.pdg(newBytes);
		pbq=newCount;
	}
	/// <summary>
	/// Returns null until Decode has filled pbr.
	/// </summary>
	public PageBlock[] GetEntries()
	{
		return pbr;
	}
}
