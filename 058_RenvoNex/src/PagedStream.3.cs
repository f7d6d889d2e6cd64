/*
 * Keeps stream bytes in memory, splitting them at a fixed capacity (8192 × 16 = 131072 bytes by
 * default). Offsets below the capacity live in a PageTable of lazily allocated fixed-size pages,
 * and offsets at or past it go to an overflow MemoryStream at offset position − capacity. Reads,
 * writes and length changes each serve the page-table part first and send the rest to the overflow
 * stream. The page table is filled up to its capacity before any overflow byte exists, so the two
 * parts read as one run of bytes. A separate logical length covers both parts.
 */
using System;
using System.IO;
internal class PagedStream:spr10979
    {
    /// <summary>
    /// A struct held in a field and changed in place through it; copying it into a local would
    /// split its state from the stream's.
    /// </summary>
    PagedStream.PageTable pageTable;
    static object syncRoot;
    internal static volatile bool Initialized;
    public static int DefaultPageSize=8192;
    /// <summary>
    /// Read once per instance by the constructor, so changing these statics affects only streams
    /// built afterwards.
    /// </summary>
    public static int CacheSize=PagedStream.DefaultPageSize*16;
    public PagedStream()
        {
        pageTable=new PagedStream.PageTable(PagedStream.DefaultPageSize,PagedStream.CacheSize);
        }
    protected override void ReleaseStream()
        {
        // Closes the overflow stream before the base release, and drops it so a later growth
        // creates a fresh one.
        if(overflowStream!=null)
            {
            overflowStream.Close();
            overflowStream=null;
            }
        base.ReleaseStream();
        }
    /// <summary>
    /// Reads from the page table first, then continues in the overflow stream. Example with 131072
    /// capacity: position 131000 and count 200 takes 72 bytes from the pages, then 128 from
    /// overflow offset 0.
    /// </summary>
    internal override int __n5feceb66ffc86f38d952786c(long position,byte[]buffer,int offset,int count)
        {
        int cachedRead=0;
        if(position<pageTable.Capacity())
            {
            cachedRead=pageTable.Read(position,buffer,offset,count);
            offset=offset+cachedRead;
            count=count-cachedRead;
            position=position+cachedRead;
            }
        if(count==0)
            {
            return cachedRead;
            }
        // The page table ran out before its capacity, so the data ends there and the overflow is
        // not consulted.
        if(position<pageTable.Capacity())
            {
            return cachedRead;
            }
        if(overflowStream!=null)
            {
            // Seeks only when the tracked overflow position differs, so sequential reads avoid
            // repeated seeks.
            if(overflowPosition!=position-pageTable.Capacity())
                {
                overflowStream.Position=position-pageTable.Capacity();
                }
            int overflowRead=overflowStream.Read(buffer,offset,count);
            overflowPosition=position-pageTable.Capacity()+overflowRead;
            return cachedRead+overflowRead;
            }
        return cachedRead;
        }
    internal override void __n5feceb66ffc86f38d952786c(long value)
        {
        length=value;
        // Growing past capacity fills the page table to capacity and gives the overflow the rest.
        // Example: value 140000 makes overflow length 140000 − 131072 = 8928.
        if(value>pageTable.Capacity())
            {
            pageTable.SetLength(pageTable.Capacity());
            if(overflowStream==null)
                {
                overflowStream=new MemoryStream();
                overflowPosition=0;
                }
            overflowStream.SetLength(value-pageTable.Capacity());
            // Re-reads the position because MemoryStream.SetLength can move it back when it
            // shortens the stream.
            overflowPosition=overflowStream.Position;
            }
        else
            {
            pageTable.SetLength(value);
            if(overflowStream!=null)
                {
                overflowStream.SetLength(0);
                overflowPosition=overflowStream.Position;
                }
            }
        }
    internal override void WriteAt(long position,byte[]buffer,int offset,int count)
        {
        // Writes the part below capacity into pages; the returned count says how much was taken.
        if(position<pageTable.Capacity())
            {
            int cachedWritten=pageTable.Write(position,buffer,offset,count);
            offset=offset+cachedWritten;
            count=count-cachedWritten;
            position=position+cachedWritten;
            if(position>length)
                {
                length=position;
                }
            }
        if(count==0)
            {
            return;
            }
        // Makes the page table exactly full (zero-filling any gap) so the bytes before the
        // overflow part are readable.
        pageTable.SetLength(pageTable.Capacity());
        if(overflowStream==null)
            {
            overflowStream=new MemoryStream();
            overflowPosition=0;
            }
        if(overflowPosition!=position-pageTable.Capacity())
            {
            overflowStream.Position=position-pageTable.Capacity();
            }
        overflowStream.Write(buffer,offset,count);
        position=position+count;
        overflowPosition=position-pageTable.Capacity();
        if(position>length)
            {
            length=position;
            }
        }
    /// <summary>
    /// Returns the logical length over pages and overflow together.
    /// </summary>
    internal override long __n5feceb66ffc86f38d952786c()
        {
        return length;
        }
    /// <summary>
    /// Runs before first use and sets the same defaults the field initializers give.
    /// </summary>
    static PagedStream()
        {
        PagedStream.syncRoot=new object();
        PagedStream.Initialized=false;
        PagedStream.DefaultPageSize=8192;
        PagedStream.CacheSize=PagedStream.DefaultPageSize*16;
        }
    /// <summary>
    /// Maps offsets to pages: firstPage covers [0, pageSize) and pages[i] covers [pageSize·(i+1),
    /// pageSize·(i+2)). Every byte below length sits in an allocated page, since Write and
    /// SetLength allocate each page they extend into.
    /// </summary>
    struct PageTable    
    {
    int capacity;
    int pageSize;
    byte[][] pages;
    byte[] firstPage;
    long length;
    internal PageTable(int pageSizeValue,int capacityValue)
        {
        pageSize=pageSizeValue;
        capacity=capacityValue;
        length=0;
        firstPage=null;
        pages=null;
        }
    public int Capacity()
        {
        return capacity;
        }
    public int PageSize()
        {
        return pageSize;
        }
    /// <summary>
    /// Returns 0 at or past length and never reads past length, even if count asks for more.
    /// </summary>
    public int Read(long position,byte[]buffer,int offset,int count)
        {
        if(position>=length)
            {
            return 0;
            }
        int totalRead=0;
        if(position<PageSize())
            {
            int firstCount=(int)System.Math.Min(PageSize()-position,length-position);
            if(firstCount>count)
                {
                firstCount=count;
                }
            System.Buffer.BlockCopy(firstPage,(int)position,buffer,offset,firstCount);
            offset=offset+firstCount;
            count=count-firstCount;
            position=position+firstCount;
            totalRead=totalRead+firstCount;
            }
        while(count!=0)
            {
            if(position>=length)
                {
                return totalRead;
                }
            // Example with page size 8192: position 20000 gives pageIndex (20000 − 8192) / 8192 =
            // 1 and pageOffset 11808 − 8192 = 3616.
            int pageIndex=(int)((position-PageSize())/(long)PageSize());
            int pageOffset=(int)((position-PageSize())%(long)PageSize());
            int pageCount=(int)System.Math.Min((long)(PageSize()-pageOffset),length-position);
            if(pageCount>count)
                {
                pageCount=count;
                }
            System.Buffer.BlockCopy(pages[pageIndex],pageOffset,buffer,offset,pageCount);
            offset=offset+pageCount;
            count=count-pageCount;
            position=position+pageCount;
            totalRead=totalRead+pageCount;
            }
        return totalRead;
        }
    public int Write(long position,byte[]buffer,int offset,int count)
        {
        // A write that starts past the end first zero-fills the gap so it holds zeros rather than
        // stale bytes.
        if(position>length)
            {
            SetLength(position);
            }
        // Nothing is stored at or past capacity; the caller writes those bytes elsewhere.
        if(position>=Capacity())
            {
            return 0;
            }
        int totalWritten=0;
        if(position<PageSize())
            {
            if(firstPage==null)
                {
                firstPage=new byte[PageSize()];
                }
            int firstCount=(int)System.Math.Min(PageSize()-position,(long)count);
            System.Buffer.BlockCopy(buffer,offset,firstPage,(int)position,firstCount);
            offset=offset+firstCount;
            count=count-firstCount;
            position=position+firstCount;
            totalWritten=totalWritten+firstCount;
            }
        // Stops at capacity, so the returned total can be less than count.
        while(count!=0&&position<Capacity())
            {
            if(pages==null)
                {
                // Holds (capacity − pageSize) / pageSize slots, 15 by default, because the first
                // page is kept apart.
                pages=new byte[(Capacity()-PageSize())/PageSize()][];
                }
            int pageIndex=(int)((position-PageSize())/(long)PageSize());
            int pageOffset=(int)((position-PageSize())%(long)PageSize());
            if(pages[pageIndex]==null)
                {
                pages[pageIndex]=new byte[PageSize()];
                }
            int pageCount=System.Math.Min(PageSize()-pageOffset,count);
            System.Buffer.BlockCopy(buffer,offset,pages[pageIndex],pageOffset,pageCount);
            offset=offset+pageCount;
            count=count-pageCount;
            position=position+pageCount;
            totalWritten=totalWritten+pageCount;
            }
        if(position>length)
            {
            length=position;
            }
        return totalWritten;
        }
    public void SetLength(long value)
        {
        // Shrinking only moves length; the bytes stay in place and are cleared if the length grows
        // again.
        if(length>=value)
            {
            length=value;
            return;
            }
        if(length<PageSize())
            {
            int firstCount=(int)System.Math.Min(PageSize()-length,value-length);
            if(firstPage==null)
                {
                firstPage=new byte[PageSize()];
                }
            else
                {
                // A fresh array is already zero, so only a reused page needs clearing.
                System.Array.Clear(firstPage,(int)length,firstCount);
                }
            length=length+firstCount;
            }
        while(length<value)
            {
            // Growth stops at capacity, leaving length equal to capacity even when value is
            // larger.
            if(length>=Capacity())
                {
                return;
                }
            if(pages==null)
                {
                pages=new byte[(Capacity()-PageSize())/PageSize()][];
                }
            int pageIndex=(int)((length-PageSize())/(long)PageSize());
            int pageOffset=(int)((length-PageSize())%(long)PageSize());
            int pageCount=(int)System.Math.Min((long)(PageSize()-pageOffset),value-length);
            if(pages[pageIndex]==null)
                {
                pages[pageIndex]=new byte[PageSize()];
                }
            else
                {
                System.Array.Clear(pages[pageIndex],pageOffset,pageCount);
                }
            length=length+pageCount;
            }
        }
    }

    /// <summary>
    /// Holds the bytes at offsets of capacity and above, at offset position − capacity.
    /// </summary>
    Stream overflowStream;
    /// <summary>
    /// The last known position inside the overflow stream, used to skip seeks.
    /// </summary>
    long overflowPosition;
    /// <summary>
    /// Logical stream length over both parts, which can exceed the page table's own length.
    /// </summary>
    long length;
    }
