using System;
using System.Collections;
using System.IO;
using System.Reflection;

internal class ResourceIndex : IDisposable
{
    private static readonly Hashtable entriesByName;
    private static readonly Hashtable entriesByCode;
    private static readonly Hashtable entriesByKey;
    private static readonly ResourceIndex instance;

    public static ResourceIndex GetInstance()
    {
        return instance;
    }

    public static int[] LookupCodes(string name)
    {
        if (entriesByName.ContainsKey(name))
            return ((EncodedEntry)entriesByName[name]).Codes;
        return new int[1];
    }

    public static int LookupFirst(int code, EncodingTable table) => LookupCodes(table.GetName(code))[0];

    public static int FindCode(char character, EncodingTable table)
    {
        string[] strArray1 = GetNames(character);
        if (strArray1.Length == 0)
            return 0;
        int num2 = 0;
        for (int index = 0; index < strArray1.Length; ++index)
        {
            if ((num2 = table.GetCode(strArray1[index])) >= 0)
                return num2;
        }
        return num2;
    }

    public static string[] GetNames(int code)
    {
        object obj1;
        if (!entriesByCode.ContainsKey(code))
        {
            return new string[0];
        }

        obj1 = entriesByCode[code];

        if (!(obj1 is IList))
            return new string[1]{ ((EncodedEntry)obj1).Name };
        IList list = (IList)obj1;
        string[] strArray = new string[list.Count];
        int index = 0;
        while (index < list.Count)
        {
            strArray[index] = ((EncodedEntry)list[index]).Name;
            ++index;
        }
        return strArray;
    }

    public static string[] GetNames(string key)
    {
        object obj1;
        if (!entriesByKey.ContainsKey(key))
        {
            return new string[0];
        }

        obj1 = entriesByKey[key];

        if (!(obj1 is IList))
            return new string[1]{ ((EncodedEntry)obj1).Name };
        IList list = (IList)obj1;
        string[] strArray = new string[list.Count];
        int index = 0;
        while (index < list.Count)
        {
            strArray[index] = ((EncodedEntry)list[index]).Name;
            ++index;
        }
        return strArray;
    }

    static ResourceIndex()
    {
        entriesByName = new Hashtable();
        entriesByCode = new Hashtable();
        entriesByKey = new Hashtable();
        instance = new ResourceIndex();
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(LanvoDex.Actions.PdfNamedAction.b("", 13));
        try
        {
            StreamReader streamReader = new StreamReader(stream);
            while (true)
            {
                if (streamReader.EndOfStream)
                    break;
                string str = streamReader.ReadLine();
                EncodedEntry entry = new EncodedEntry(str);
                entriesByName.Add(entry.Name, entry);
                if (!entriesByCode.ContainsKey(entry.FirstCode))
                {
                    entriesByCode.Add(entry.FirstCode, entry);
                }
                else if (entriesByCode[entry.FirstCode] is EncodedEntry)
                {
                    entriesByCode[entry.FirstCode] = new ArrayList
                    {
                        entriesByCode[entry.FirstCode]
                    };
                    ((IList)entriesByCode[entry.FirstCode]).Add(entry);
                }
                else
                    ((IList)entriesByCode[entry.FirstCode]).Add(entry);
                if (!entriesByKey.ContainsKey(entry.Value))
                {
                    entriesByKey.Add(entry.Value, entry);
                }
                else if (entriesByKey[entry.Value] is EncodedEntry)
                {
                    entriesByKey[entry.Value] = new ArrayList
                    {
                        entriesByKey[entry.Value]
                    };
                    ((IList)entriesByKey[entry.Value]).Add(entry);
                }
                else
                    ((IList)entriesByKey[entry.Value]).Add(entry);
            }

        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }

    ~ResourceIndex()
    {
        Dispose();
    }

    public void Dispose()
    {
        entriesByName.Clear();
        entriesByCode.Clear();
        entriesByKey.Clear();
    }
}

internal abstract class ByteWriter2
{
    private byte[] buffer;
    private int position;
    private int remaining;

    public virtual bool WriteByte(int value)
    {
        buffer[position] = (byte)value;
        ++position;
        --remaining;
        if (remaining == 0)
        {
            if (!Grow())
                return false;
        }
        return true;
    }

    protected void SetBuffer(byte[] target, int offset)
    {
        buffer = target;
        remaining = target.Length - offset;
        position = offset;
    }

    protected int GetRemaining() => remaining;
    public abstract void Begin();
    public abstract bool Grow();
    public abstract void Finish();
}

#if LANVODEX_024_UNNAMED_DECLS // TargetByteWriter: named by no compiled file; on a type held nowhere (OutputBuffer2)
internal class TargetByteWriter : ByteWriter2
{
    private OutputBuffer2 target;

    public TargetByteWriter(OutputBuffer2 output) => target = output;

    public override void Begin() => this.SetBuffer(target.qib, 0);

    public override bool Grow()
    {
        byte[] destinationArray = BinaryHelpers.hyj(target.qib, target.qic + 1000);
        this.SetBuffer(destinationArray, target.qic);
        target.qib = destinationArray;
        target.qic += 1000;
        return true;
    }

    public override void Finish() => target.qic -= GetRemaining();
}
#endif
