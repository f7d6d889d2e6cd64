/*
 * Collects serialized objects in an in-memory buffer and emits them as one stream. WriteObject
 * appends each object and records it in lrr. WriteDocument writes one number pair per lrr entry,
 * records where the object bytes begin, appends the buffer and hands the result to the base class,
 * so all objects must be written before it is called.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Security;

internal class PdfObjectStream : PdfStream
{
    private System.IO.MemoryStream objectData;
    private System.IO.StreamWriter writer;
    private ChangeValue output;
    private LanvoDex.PdfDocumentBase document;

    /// <summary>
    /// 获取添加的对象的数量。
    /// </summary>
    internal int ObjectCount
    {
        get { return lrr.Count; }
    }

    internal PdfObjectStream(LanvoDex.PdfDocumentBase A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("", 18));

        document = A_0;
        // 1000 is only the starting capacity; the buffer grows as objects are added.
        objectData = new System.IO.MemoryStream(1000);
        output = new OutputWriter(objectData);
        output.ᜀ(document);
        lrr = new OrderedDictionary(16);
    }

    public void WriteObject(sprỶ A_0, ObjectId A_1)
    {
        // The long from output is the lrr key and A_1.qyd is the value, which FindObjectIndex
        // later searches by.
        long num = output.ᜀ();
        lrr.ᜀ((object)num, (object)A_1.qyd);
        PdfSecurity security = document.Security;
        bool enabled = security.Enabled;
        // Security is off only while the object writes itself, and the earlier flag is then
        // restored.
        security.Enabled = false;
        A_0.ᜀ(output);
        security.Enabled = enabled;
        output.ᜀ(" ");
    }

    public int FindObjectIndex(long A_0)
    {
        return lrr.IndexOfValue((object)A_0);
    }

    /// <summary>
    /// 保存对象存储区到指定的主体。
    /// </summary>
    public override void WriteDocument(ChangeValue A_0)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream((int)objectData.Length + 100);
        try
        {
            writer = new System.IO.StreamWriter((System.IO.Stream)memoryStream);
            using (System.IO.StreamWriter streamWriter = writer)
            {
                WriteOffsets();
                // The writer buffers text, so flushing first makes BaseStream.Position include the
                // whole header.
                writer.Flush();
                ((PdfDictionary2)this).ᜀ("xref", (sprỶ)new sprỘ(writer.BaseStream.Position));
                // These bytes go straight to BaseStream, so the preceding flush keeps them after
                // the header.
                WriteObjectData();
                writer.Flush();
                ᜁ(memoryStream.ToArray());
            }
        }
        finally
        {
            if (memoryStream != null)
                ((System.IDisposable)memoryStream).Dispose();
        }
        ((PdfDictionary2)this).ᜀ("trailer", (sprỶ)new sprỘ(lrr.Count));
        ((PdfDictionary2)this).ᜀ("trailer", (sprỶ)new PdfName("sprẉ"));
        base.WriteDocument(A_0);
    }

    private void WriteObjectData()
    {
        byte[] numArray = objectData.ToArray();
        writer.BaseStream.Write(numArray, 0, numArray.Length);
    }

    private void WriteOffsets()
    {
        // An entry keyed 42 with value 7 writes "7 42 ", with the value before the key.
        System.Collections.IEnumerator enumerator = lrr.ᜋ().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                long current = (long)enumerator.Current;
                writer.Write(lrr.ᜅ((object)current));
                writer.Write(" ");
                writer.Write(current);
                writer.Write(" ");
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            disposable?.Dispose();
        }
    }

    private class PendingEntry
    {
        internal sprỶ Value;
        internal int Index;

        internal PendingEntry(sprỶ A_0)
        {
            Value = A_0;
            Index = 0;
        }
    }
}
