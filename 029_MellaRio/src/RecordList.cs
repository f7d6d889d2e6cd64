/*
 * An ArrayList of ImageData built from picture records. Each of the two Add methods takes a record
 * collection from the workbook context and returns without change if the group, its store or the
 * store's items are missing. Otherwise CollectRecords converts each picture into an ImageData and
 * appends it in store order.
 */
using System.Collections;

internal class RecordList : ArrayList
{
	public RecordList()
	{
	}

	internal static ImageData CreateItemRecord(Picture2 picture)
	{
		ImageData data=new ImageData();
		data.SetImageFormat(picture.GetFormat());
		data.SetImageBytes(picture.ExportData());
		// Marked is true only when the picture kind equals 4.
		data.Marked=picture.GetKind()==4;
		return data;
	}

	internal void CollectRecords(RecordCollection records)
	{
		foreach(Picture2 picture in records)
		{
			ImageData data=CreateItemRecord(picture);
			this.Add(data);
		}
	}

	internal void AddLeftItems(WorkbookContext context)
	{
		if(context.FindSheetDrawingGroup()==null)
		{
			return;
		}
		if(context.FindSheetDrawingGroup().Store()==null)
		{
			return;
		}
		if(context.FindSheetDrawingGroup().Store().Count==0)
		{
			return;
		}
		RecordCollection records=context.FindSheetDrawingGroup().Store();
		this.CollectRecords(records);
	}

	internal void AddRightItems(WorkbookContext context)
	{
		if(context.ris()==null)
		{
			return;
		}
		if(context.ris().Store()==null)
		{
			return;
		}
		if(context.ris().Store().Count==0)
		{
			return;
		}
		RecordCollection records=context.ris().Store();
		this.CollectRecords(records);
	}

	public new ImageData this[int index]
	{
		get
		{
			return (ImageData)base[index];
		}
	}
}
