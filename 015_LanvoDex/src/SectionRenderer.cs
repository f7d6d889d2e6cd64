using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Turns each entry of a layout list into page output: one-row groups with widely spaced script
/// points are first split into single-item groups, then groups become frames, boxes are added
/// directly and cursors get a point renderer.
/// </summary>
internal class SectionRenderer:PageSectionBase
{
	private ItemProcessor processor;
	internal SectionRenderer(PageDescriptor2 document):base(document)
	{
		this.processor = new ItemProcessor(document);
		this.processor.__n5feceb66ffc86f38d952786c(true);
	}
	/// <summary>
	/// Entries already in columninfo are skipped. An entry is checked against each type in turn, so
	/// one matching several types is handled by each branch. The result is never set to false.
	/// </summary>
	protected override bool __n5feceb66ffc86f38d952786c(LayoutBuilder alist,PageElementList columninfo)
	{
		bool result=true;
		SplitColumns(alist);
		foreach(ListCursor item in alist)
		{
			if(columninfo.Contains(item))
			{
				continue;
			}
			ElementGroup3 mainlist=item.get_Current() as ElementGroup3;
			if(mainlist!=null)
			{
				this.RenderGroup(mainlist);
			}
			PageElementBox alistlct=item.get_Current() as PageElementBox;
			if(alistlct!=null)
			{
				this.AddElement(alistlct);
			}
			ElementCursor alistln=item.get_Current() as ElementCursor;
			if(alistln!=null)
			{
				this.AddPointRenderer(alistln);
			}
		}
		return result;
	}
	/// <summary>
	/// Only groups with exactly one row, whose first element is a script group with more than one
	/// point and no special content, are split. The limit is the painter's measured width times the
	/// group weight: width 6 and weight 2 give 12, so any neighbouring pair 12 or more apart
	/// triggers the split.
	/// </summary>
	private static void SplitColumns(LayoutBuilder alist)
	{
		ElementBucket newmainlist=new ElementBucket();
		ElementGroup3 internallist;
		Painter2 bmp=new Painter2();
		foreach(ListCursor column in alist)
		{
			ElementGroup3 columnlist=column.get_Current() as ElementGroup3;
			if(columnlist==null||columnlist.ItemCount()!=1)
			{
				continue;
			}
			ScriptGroup listln=columnlist[0][0] as ScriptGroup;
			if(listln==null||listln.GetPointCount()==1||listln.ContainsSpecial())
			{
				continue;
			}
			System.Drawing.SizeF size=bmp.abdt(PdfNamedAction.b("",8),((Figure)((PolylinePath)listln)[0]).akui());
			float maxwidth=size.Width*columnlist.Weight();
			bool flag=false;
			for(int i=1;i<listln.GetPointCount();i++)
			{
				Figure pre=(Figure)((PolylinePath)listln)[i-1];
				Figure current=(Figure)((PolylinePath)listln)[i];
				if(FloatComparer.ajiz(pre,current)>=maxwidth)
				{
					flag=true;
					break;
				}
			}
			if(!flag)
			{
				continue;
			}
			// Each point and then each script element gets its own one-item group, collected apart
			// so the list being enumerated is not changed.
			foreach(ListCursor item in listln)
			{
				internallist=new ElementGroup3();
				internallist.Add(item.get_Current());
				newmainlist.Add(internallist);
			}
			foreach(ListCursor item in listln.ScriptElements())
			{
				internallist=new ElementGroup3();
				internallist.Add(item.get_Current());
				newmainlist.Add(internallist);
			}
			column.Initialize();
		}
		bmp.Dispose();
		alist.Normalize();
		// New groups are added after Normalize, so they are not included in that call.
		alist.AddAll((ElementGroup2)newmainlist);
	}
	private void RenderGroup(ElementGroup3 alist)
	{
		// The frame becomes the current slot while the processor runs, and the previous slot is
		// put back before boxes are added.
		LayoutNode2 previousslot=DocumentState.GetSlot();
		AttributeSet attributes=this.CreatePageBounds(alist);
		FrameNode frame=new FrameNode(attributes);
		DocumentState.GetSlot().Add(frame);
		DocumentState.SetSlot(frame);
		ArrayList elements=new ArrayList();
		for(int j=0;j<alist.ItemCount();j++)
		{
			PolylinePath row=alist[j];
			for(int i=0;i<row.GetPointCount();i++)
			{
				LayoutElement item=row[i];
				if(item is PageElementBox)
				{
					elements.Add(item);
					continue;
				}
				ElementGroup3 newlist=new ElementGroup3();
				newlist.Add(item);
				newlist.SetParent(alist);
				if(!this.processor.kao((LayoutElement)newlist))
				{
					throw new InvalidOperationException(PdfNamedAction.b("",18));
				}
			}
		}
		DocumentState.SetSlot(previousslot);
		// The unboxing cast needs the stored value to be a float. Height 40 with top 100 sets
		// scale 140.
		float height=(float)attributes[FormatAttributeEnum.Height];
		RectangleF bounds=alist.Bounds();
		DocumentState.SetScale(height+bounds.Y);
		foreach(PageElementBox element in elements)
		{
			this.AddElement(element);
		}
	}
	private void AddPointRenderer(ElementCursor alist)
	{
		DocumentState.GetSlot().Add(new PointRenderer(alist));
	}
}
