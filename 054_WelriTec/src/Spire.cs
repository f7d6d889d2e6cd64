using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using WelriTec;
using Separator = WelriTec.Utilities.Text.Separator;

#if WELRITEC_UNUSED_SECTIONTABLE // SectionTable: the 0xFFFF/Int32-count list of sprᱎ records over adm (both declared nowhere), a repeat of spr.cs RecordEntryList; the type is named by no file
internal class SectionTable : IEnumerable
{
    internal void Read(BinaryReader reader, adm location)
    {
        if (location.ᜁ == 0)
        {
            return;
        }
        reader.BaseStream.Position = (long)location.lea;
        reader.ReadUInt16();
        int count = reader.ReadInt32();
        reader.ReadInt16();
        for (int index = 0; index < count; index++)
        {
            items.Add(new sprᱎ(reader));
        }
    }

    internal adm Write(BinaryWriter writer)
    {
        int number = 1;
        int start = (int)writer.BaseStream.Position;
        writer.Write((ushort)0xffff);
        writer.Write(items.Count);
        writer.Write((ushort)0);
        foreach (sprᱎ section in items)
        {
            section.ᜀ(writer, number++);
        }
        return new adm(start, (int)(writer.BaseStream.Position - start));
    }

    public sprᱎ this[int index]
    {
        get { return (sprᱎ)items[index]; }
    }

    internal void Add(sprᱎ section)
    {
        items.Add(section);
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    internal int Count
    {
        get { return items.Count; }
    }

    private readonly ArrayList items = new ArrayList();
}
#endif

internal class KeyList : List<SortKey>
{
    public new void Sort()
    {
        if (Count == 0)
        {
            return;
        }
        for (int end = Count - 1; end >= 0; end--)
        {
            for (int begin = end - 1; begin >= 0; begin--)
            {
                SortKey right = this[end];
                SortKey left = this[begin];
                if (SortKey.Compare(right, left) < 0)
                {
                    Swap(ref right, ref left);
                    this[end] = right;
                    this[begin] = left;
                }
            }
        }
    }

    public void Swap(ref SortKey lhs, ref SortKey rhs)
    {
        SortKey value = lhs;
        lhs = rhs;
        rhs = value;
    }
}

internal class CaseInsensitiveList : List<string>
{
    public bool MatchesName(string name, bool removeSeparator)
    {
        foreach (string item in this)
        {
            string candidate = removeSeparator
                ? item.ToLower().Replace(BookmarkStart.b("", 6), string.Empty)
                : item.ToLower();
            if (string.Equals(name, candidate))
            {
                return true;
            }
        }
        return false;
    }
}

internal class ProcessDiagnostics
{
    [DllImport("user32.dll", EntryPoint = "GetGuiResources", CharSet = CharSet.Auto)]
    public static extern long GetGuiResources(IntPtr processHandle, long flags);

    public static string GetResourceSummary()
    {
        Process process = Process.GetCurrentProcess();
        long handleCount = process.HandleCount;
        long privateMemory = process.PrivateMemorySize64;
        long virtualMemory = process.VirtualMemorySize64;
        long workingSet = process.WorkingSet64;
        long managedMemory = GC.GetTotalMemory(false);
        int gdiObjects = (int)GetGuiResources(process.Handle, 0L);
        int userObjects = (int)GetGuiResources(process.Handle, 1L);
        return string.Format(BookmarkStart.b("", 2), handleCount, privateMemory >> 10, virtualMemory >> 10, workingSet >> 10, managedMemory >> 10, gdiObjects, userObjects);
    }
}

internal class WordTokenizer
{
    public const char Space = ' ';
    public const char Tab = '\t';

    private const RegexOptions DefaultRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
    private const string BlankPattern = @"^[ \t]+$";
    public static readonly char[] Whitespace;
    private static Regex blankRegex;
    private string text;
    private int position;

    public WordTokenizer(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 1));
        }
        this.text = text;
    }

    private int Length
    {
        get { return text.Length; }
    }

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    public string NextToken()
    {
        int end = position;
        bool quotePrefix = false;
        string token;
        while (end < Length)
        {
            char current = text[end];
            if (current == Tab || current == Space)
            {
                if (end == position)
                {
                    end++;
                }
                token = text.Substring(position, end - position);
                position = end;
                return token;
            }
            if (current == '\n' || current == '\r')
            {
                if (current == '\r' && end + 1 < Length && text[end + 1] == '\n')
                {
                    end++;
                }
                token = text.Substring(position, end - position + 1);
                position = end + 1;
                return token;
            }

            Separator kind = ClassifySeparator(current);
            switch (kind)
            {
                case Separator.Separator:
                    end++;
                    token = text.Substring(position, end - position);
                    position = end;
                    return token;

                case Separator.InitialQuotePunctuation:
                    if (end <= position)
                    {
                        quotePrefix = true;
                    }
                    else if (!quotePrefix)
                    {
                        token = text.Substring(position, end - position);
                        position = end;
                        return token;
                    }
                    end++;
                    break;

                case Separator.G7FFLetter:
                    if (end > position && !quotePrefix)
                    {
                        token = text.Substring(position, end - position);
                        position = end;
                        return token;
                    }
                    int next = end + 1;
                    if (next < Length && ClassifySeparator(text[next]) == Separator.Separator)
                    {
                        end++;
                    }
                    end++;
                    token = text.Substring(position, end - position);
                    position = end;
                    return token;

                default:
                    quotePrefix = false;
                    end++;
                    break;
            }
        }
        if (end <= position)
        {
            return null;
        }
        token = text.Substring(position, end - position);
        position = end;
        return token;
    }

    public string PeekToken()
    {
        int saved = position;
        string value = this.NextToken();
        position = saved;
        return value;
    }

    internal static Separator ClassifySeparator(char ch)
    {
        if (char.IsLetterOrDigit(ch))
        {
            if (ch >= 2048)
            {
                return Separator.G7FFLetter;
            }
            return Separator.None;
        }
        UnicodeCategory category = char.GetUnicodeCategory(ch);
        if (category == UnicodeCategory.InitialQuotePunctuation || category == UnicodeCategory.OpenPunctuation)
        {
            return Separator.InitialQuotePunctuation;
        }
        return Separator.Separator;
    }

    internal static bool IsDelimiter(char ch)
    {
        return ClassifySeparator(ch) != Separator.None;
    }

    static WordTokenizer()
    {
        Whitespace = new char[] { Space, Tab };
        blankRegex = new Regex(BookmarkStart.b("", 16), DefaultRegexOptions);
    }
}
