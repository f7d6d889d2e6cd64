/*
 * Abstract stream that copies from another stream into its own Write in pieces of at most 61440
 * bytes; subclasses provide chunk-level read and write.
 */
using System.IO;

internal abstract class ChunkedStream :Stream 
{
	public ChunkedStream()
	{
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return 0;
	}

	public long  CopyTo(System.IO.Stream source, long count)
	{
		int iLength=0;
		
		// A count of zero means copy the whole source, rewound to its start.
		if( 0 == count)
		{
			source.Position=0;  
			count= source.Length;
		}

		long result= count ;

		if( count<=61440 )
		{
			iLength=(int)count;
		}
		else
		{
			iLength=61440;
		}
		byte[] buffer=new byte[iLength];
			
		while(count>0)   
		{
			if( count<iLength )
			{
				iLength=(int)count;
			}

			source.Read(buffer,0,iLength);
			Write(buffer,0,iLength);
			count-=iLength;
		}
		return result;
	}

	public abstract int WriteChunk(byte[] buffer,int n);
	public abstract int Read(byte[] buffer,int n);
}
