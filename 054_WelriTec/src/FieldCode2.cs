using System;
using System.Collections.Generic;
using WelriTec;

internal class FieldCode2
{
    private readonly int index;
    private readonly DateTime timestamp;
    private string text;
    private readonly string switches;
    private readonly string arguments;
    private readonly string code;
    private readonly int number;
    private readonly int offset;
    private readonly string keyword;

#if WELRITEC_FIELDCODE2_READER_UNUSED // named by nothing built; WordReader is declared nowhere and settled by no twin
    internal FieldCode2(WordReader reader)
    {
        index = -1;
        timestamp = DateTime.MinValue;
        text = "";
        switches = "";
        arguments = "";
        code = "";
        number = -1;
        offset = -1;
        keyword = "";
        string field;
        int token;
        while (reader.ReadNextAttribute())
        {
            if ((field = reader.LocalName()) == null)
                continue;
            if (KeywordTables.TokenTable113 == null)
            {
                Dictionary<string, int> parakey = new Dictionary<string, int>(12);
                parakey.Add(BookmarkStart.b("", 0), 0);
                parakey.Add(BookmarkStart.b("", 0), 1);
                parakey.Add(BookmarkStart.b("", 0), 2);
                parakey.Add(BookmarkStart.b("", 0), 3);
                parakey.Add(BookmarkStart.b("", 0), 4);
                parakey.Add(BookmarkStart.b("", 0), 5);
                parakey.Add(BookmarkStart.b("", 0), 6);
                parakey.Add(BookmarkStart.b("", 0), 7);
                parakey.Add(BookmarkStart.b("", 0), 8);
                parakey.Add(BookmarkStart.b("", 0), 9);
                parakey.Add(BookmarkStart.b("", 0), 10);
                parakey.Add(BookmarkStart.b("", 0), 11);
                KeywordTables.TokenTable113 = parakey;
            }
            if (!KeywordTables.TokenTable113.TryGetValue(field, out token))
                continue;
            switch (token)
            {
                case 0:
                    index = reader.ReadIntValue();
                    break;
                case 1:
                case 2:
                    timestamp = ValueConverter2.ParseInvariantDateTime(reader.ReadValue());
                    break;
                case 3:
                    text = reader.ReadValue();
                    break;
                case 4:
                    switches = reader.ReadValue();
                    break;
                case 5:
                    arguments = reader.ReadValue();
                    break;
                case 6:
                    code = reader.ReadValue();
                    break;
                case 7:
                case 8:
                    number = reader.ReadIntValue();
                    break;
                case 9:
                case 10:
                    offset = reader.ReadIntValue();
                    break;
                case 11:
                    keyword = reader.ReadValue();
                    break;
                default:
                    break;
            }
        }
    }
#endif

    internal int Index
    {
        get { return index; }
    }

    internal DateTime Timestamp
    {
        get { return timestamp; }
    }

    internal string Text
    {
        get { return text; }
        set { text = value; }
    }

    internal string Switches
    {
        get { return switches; }
    }

    internal string Arguments
    {
        get { return arguments; }
    }

    internal string Code
    {
        get { return code; }
    }

    internal int Number
    {
        get { return number; }
    }

    internal int Offset
    {
        get { return offset; }
    }

    internal string Keyword
    {
        get { return keyword; }
    }

    internal bool HasIndex
    {
        get { return index >= 0; }
    }

    internal bool IsIndexedKeyword
    {
        get
        {
            if (keyword == BookmarkStart.b("", 15))
                return index >= 0;
            return false;
        }
    }
}
