/*
 * Keeps the list of pictures on a sheet and sends every add or remove through the shared sheet
 * context. Each Add overload either forwards straight to context.AddPicture, or first checks a
 * file path, opens the file for reading, hands the stream to the matching stream overload and
 * closes it. Public removal goes through context.RemoveShape rather than the list itself, while
 * the internal Append and Remove edit the underlying list directly. Every Add returns Count minus
 * one, the index of the last entry once the call has finished.
 */
using System;
using System.Collections;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Charts;

internal class PictureCollection : System.Collections.CollectionBase
{
    private SheetContext2 context;

    internal PictureCollection(SheetContext2 context)
    {
        this.context = context;
    }

    public int Add(int topRow, int leftColumn, int bottomRow, int rightColumn, System.IO.Stream stream)
    {
        context.AddPicture(topRow, leftColumn, bottomRow, rightColumn, stream);
        // Count is read after AddPicture returns, so the result points at the new picture only if
        // that call has appended it to this list; on an empty list it is -1.
        return base.Count - 1;
    }

    public int Add(int topRow, int leftColumn, int bottomRow, int rightColumn, string fileName)
    {
        int num = 17;
        // A missing path is rejected before any stream is opened, with a FileNotFound
        // RecordException whose message is built by StringFormatter.
        if (!System.IO.File.Exists(fileName))
        {
            throw new RecordException(ErrorCode.FileNotFound, EditCommentCommand.StringFormatter(new byte[] {
                60, 26, 13, 0, 31, 59, 60, 30, 50, 0, 23, 22, 2, 24, 59, 55,
                49, 10, 47, 0, 55, 51, 49, 10
            }, num));
        }
        System.IO.FileStream stream = System.IO.File.OpenRead(fileName);
        this.Add(topRow, leftColumn, bottomRow, rightColumn, (System.IO.Stream)stream);
        // The file stream is closed as soon as the stream overload returns, so the picture data
        // has to be read within that call.
        stream.Close();
        return base.Count - 1;
    }

    public int Add(int row, int column, System.IO.Stream stream)
    {
        // Both scale factors default to 100 when none are given.
        return this.Add(row, column, stream, 100, 100);
    }

    public int Add(int row, int column, string fileName)
    {
        int num = 14;
        if (!System.IO.File.Exists(fileName))
        {
            throw new RecordException(ErrorCode.FileNotFound, EditCommentCommand.StringFormatter(new byte[] {
                60, 26, 13, 0, 31, 59, 60, 30, 50, 0, 23, 22, 2, 24, 59, 55,
                49, 10, 47, 0, 55, 51, 49, 10
            }, num));
        }
        System.IO.FileStream stream = System.IO.File.OpenRead(fileName);
        this.Add(row, column, (System.IO.Stream)stream);
        stream.Close();
        return base.Count - 1;
    }

    public int Add(int row, int column, System.IO.Stream stream, int scaleWidth, int scaleHeight)
    {
        context.AddPicture(row, column, stream, scaleWidth, scaleHeight);
        return base.Count - 1;
    }

    public int Add(int row, int column, string fileName, int scaleWidth, int scaleHeight)
    {
        int num = 6;
        if (!System.IO.File.Exists(fileName))
        {
            throw new RecordException(ErrorCode.FileNotFound, EditCommentCommand.StringFormatter(new byte[] {
                60, 26, 13, 0, 31, 59, 60, 30, 50, 0, 23, 22, 2, 24, 59, 55,
                49, 10, 47, 0, 55, 51, 49, 10
            }, num));
        }
        System.IO.FileStream stream = System.IO.File.OpenRead(fileName);
        this.Add(row, column, (System.IO.Stream)stream, scaleWidth, scaleHeight);
        stream.Close();
        return base.Count - 1;
    }

    public Picture2 this[int index]
    {
        get
        {
            return (Picture2)base.InnerList[index];
        }
    }

    public void RemoveAll()
    {
        // The loop ends only when RemoveShape takes the first picture out of this list, for
        // example through Remove, because each pass always reads index 0.
        while (0 < base.InnerList.Count)
        {
            Picture2 picture = (Picture2)base.InnerList[0];
            context.RemoveShape(picture);
        }
    }

    public void DeleteAt(int index)
    {
        // An out-of-range index throws from the underlying ArrayList before the context is
        // touched.
        Picture2 picture = (Picture2)base.InnerList[index];
        context.RemoveShape(picture);
    }

    internal int Append(Picture2 picture)
    {
        base.InnerList.Add(picture);
        return base.Count - 1;
    }

    internal void Remove(Picture2 picture)
    {
        base.InnerList.Remove(picture);
    }
}
