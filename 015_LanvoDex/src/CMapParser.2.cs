using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using LanvoDex.Actions;

internal class CMapParser
{
    /// <summary>
    /// PostScript key word 'beginbfchar'.
    /// </summary>
    const string BeginBfChar = "beginbfchar";

    /// <summary>
    /// PostScript key word 'beginbfrange'.
    /// </summary>
    const string BeginBfRange = "beginbfrange";

    /// <summary>
    /// PostScript key word 'begincidchar'.
    /// </summary>
    const string BeginCidChar = "begincidchar";

    /// <summary>
    /// PostScript key word 'begincidrange'.
    /// </summary>
    const string BeginCidRange = "begincidrange";

    /// <summary>
    /// PostScript key word 'begincodespacerange'.
    /// </summary>
    const string BeginCodeSpaceRange = "begincodespacerange";

    /// <summary>
    /// PostScript key word 'endbfchar'.
    /// </summary>
    const string EndBfChar = "endbfchar";

    /// <summary>
    /// PostScript key word 'endbfrange'.
    /// </summary>
    const string EndBfRange = "endbfrange";

    /// <summary>
    /// PostScript key word 'endcidchar'.
    /// </summary>
    const string EndCidChar = "endcidchar";

    /// <summary>
    /// PostScript key word 'endcidrange'.
    /// </summary>
    const string EndCidRange = "endcidrange";

    /// <summary>
    /// PostScript key word 'endcodespacerange'.
    /// </summary>
    const string EndCodeSpaceRange = "endcodespacerange";

    /// <summary>
    /// PostScript key word 'usecmap'.
    /// </summary>
    const string UseCMap = "usecmap";

    /// <summary>
    /// PostScript key word 'WMode'.
    /// </summary>
    const string WMode = "/WMode";

    /// <summary>
    /// PostScript key word '%%BeginResource:'.
    /// </summary>
    const string BeginResource = "%%BeginResource:";

    /// <summary>
    /// Парамерт 'CMapName'.
    /// </summary>
    private string cmapName;

    /// <summary>
    /// Признак горизонтального режима записи (WMode 0).
    /// </summary>
    private bool horizontal;

    /// <summary>
    /// Регистр.
    /// </summary>
    private readonly string registry;

    /// <summary>
    /// Порядок.
    /// </summary>
    private readonly string ordering;

    /// <summary>
    /// Дополнение.
    /// </summary>
    private readonly int supplement = 0;

    /// <summary>
    /// Признак загрузки базовой карты CMap, указанной через 'usecmap'.
    /// </summary>
    private bool loadingBaseCMap = false;

    /// <summary>
    /// Максимальная длина последовательности Unicode в байтах.
    /// </summary>
    private int maxCodeLength;

    /// <summary>
    /// Словарь кодов символов и соответствующих им последовательностей Unicode.
    /// </summary>
    internal readonly Dictionary<int, ArrayList> CharMappings = new Dictionary<int, ArrayList>();

    /// <summary>
    /// Словарь последовательностей Unicode и соответствующих им кодов символов.
    /// </summary>
    private readonly Dictionary<string, ArrayList> codesByChar = new Dictionary<string, ArrayList>();

    /// <summary>
    /// Признак автоматического расчёта максимальной длины последовательности.
    /// </summary>
    private bool autoCodeLength = true;

    /// <summary>
    /// Символы-разделители.
    /// </summary>
    private static string delimiters;

    /// <summary>
    /// Получатель данных CMap при каждом изменении карты.
    /// </summary>
    private CMapDataSink target;

    static CMapParser()
    {
        delimiters = PdfNamedAction.b("\ue3b6", 8);
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    public CMapParser()
	{
		int a = 9;
		cmapName = PdfNamedAction.b("섭佪舚嶩崓斺鑧◸智泞䳗㪙ꚙ㺛紝圦畫ሪ\u0f68ᝨۣ墬鉦",a);
		horizontal = true;
		registry = PdfNamedAction.b("\uf8f2譳邵頷\ue124\ue599㲺沼\u0c5e쎤ꀦ蔨贲\uae92ㆤ",a);
		ordering = PdfNamedAction.b("獭ꂯ㬱쎳À늵ꌷ\u0c39僻ᮽ\ueec8들츾靠돂㴄殆䲈\u20ca",a);
		supplement = 0;
	}

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="A_0">Парамерт 'CMapName'.</param>
    /// <param name="A_1">Признак горизонтального режима записи.</param>
    /// <param name="A_2">Регистр.</param>
    /// <param name="A_3">Порядок.</param>
    /// <param name="A_4">Дополнение.</param>
    public CMapParser(string A_0, bool A_1, string A_2, string A_3, int A_4)
    {
        cmapName = A_0;
        horizontal = A_1;
        registry = A_2;
        ordering = A_3;
        supplement = A_4;
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="A_0">ToUnicode CMap.</param>
    public CMapParser(Stream A_0)
    {
        try
        {
            Parse(A_0);
        }
        catch (EndOfStreamException)
        {
        }
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="A_0">ToUnicode CMap.</param>
    /// <param name="A_1">Фиксированная максимальная длина последовательности.</param>
    public CMapParser(Stream A_0, int A_1)
        : this(A_0)
    {
        maxCodeLength = A_1;
        autoCodeLength = false;
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="A_0">Кодировка шрифта или имя ToUnicode CMap файла.</param>
    public CMapParser(string A_0)
    {
        LoadNamed(A_0);
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="A_0">ToUnicode CMap.</param>
    /// <param name="A_1">Имя ToUnicode CMap файла.</param>
    public CMapParser(Stream A_0, string A_1)
        : this(A_1)
    {
        Parse(A_0);
    }

    /// <summary>
    /// Получатель данных CMap.
    /// </summary>
    public CMapDataSink Target
    {
        get { return target; }
        set { target = value; }
    }

    /// <summary>
    /// Максимальная длина последовательности Unicode в байтах.
    /// </summary>
    public int MaxCodeLength
    {
        get { return maxCodeLength; }
    }

    /// <summary>
    /// Параметр 'CMapName'.
    /// </summary>
    public string CMapName
    {
        get { return cmapName; }
    }

    /// <summary>
    /// Признак горизонтального режима записи (WMode 0).
    /// </summary>
    public bool IsVertical
    {
        get { return horizontal; }
    }

    /// <summary>
    /// Регистр.
    /// </summary>
    public string Registry
    {
        get { return registry; }
    }

    /// <summary>
    /// Порядок.
    /// </summary>
    public string Ordering
    {
        get { return ordering; }
    }

    /// <summary>
    /// Дополнение.
    /// </summary>
    public int Supplement
    {
        get { return supplement; }
    }

    /// <summary>
    /// Доступные коды символов в этой карте CMap.
    /// </summary>
    public int[] Codes
    {
        get { return new ArrayList(CharMappings.Keys).ToArray(typeof(int)) as int[]; }
    }

    /// <summary>
    /// Загружает архив ресурсов из сборки.
    /// </summary>
    /// <returns>Архив ресурсов.</returns>
    internal PackageArchive LoadResourceDictionary()
    {
        string a = PdfNamedAction.b("愈愮慄㳡华傱䵇查㸟攁䷅ユ桳ᕵु椻ᜡ椵芫吕", 6);
        PackageArchive b = null;
        using (var c = Assembly.GetExecutingAssembly().GetManifestResourceStream(a))
        {
            b = new PackageArchive();
            b.yht(c, false);
        }

        return b;
    }

    /// <summary>
    /// Добавляет соответствие кода символа и последовательности Unicode.
    /// </summary>
    /// <param name="A_0">Код символа.</param>
    /// <param name="A_1">Последовательность Unicode в шестнадцатиричном виде.</param>
    /// <param name="A_2">Признак добавления в начало списка.</param>
    public void AddMapping(int A_0, string A_1, bool A_2)
    {
        int a = A_1.Length / 2;
        if (autoCodeLength && a > maxCodeLength)
        {
            maxCodeLength = a;
        }

        A_1 = A_1.ToUpper();
        if (!CharMappings.ContainsKey(A_0))
        {
            CharMappings[A_0] = new ArrayList();
        }

        if (A_2)
        {
            CharMappings[A_0].Insert(0, A_1);
        }
        else
        {
            CharMappings[A_0].Add(A_1);
        }

        if (!codesByChar.ContainsKey(A_1))
        {
            codesByChar[A_1] = new ArrayList();
        }

        if (A_2)
        {
            codesByChar[A_1].Insert(0, A_0);
        }
        else
        {
            codesByChar[A_1].Add(A_0);
        }

        if (Target != null)
        {
            byte[] b = BuildCMapData();
            Target.kpt(b);
        }
    }

    /// <summary>
    /// Есть ли ресурс ToUnicode CMap с данным именем.
    /// </summary>
    /// <param name="A_0">Данные для проверки.</param>
    /// <returns>Содержится или нет.</returns>
    public static bool ResourceExists(string A_0)
    {
        using (var a = OpenCMapStream(A_0))
        {
            return a != null;
        }
    }

    /// <summary>
    /// Вывод состояния CMap в массив байт с текущими параметрами.
    /// </summary>
    /// <returns>Состояние CMap.</returns>
    public byte[] BuildCMapData()
    {
        return BuildCMap(CMapName, IsVertical, Registry, Ordering, Supplement);
    }

    /// <summary>
    /// Вывод состояния CMap в массив байт.
    /// </summary>
    /// <param name="A_0">Параметр 'CMapName'.</param>
    /// <param name="A_1">Признак горизонтального режима записи.</param>
    /// <param name="A_2">регистр.</param>
    /// <param name="A_3">Порядок.</param>
    /// <param name="A_4">Дополнение.</param>
    /// <returns>Состояние CMap.</returns>
    public byte[] BuildCMap(string A_0, bool A_1, string A_2, string A_3, int A_4)
    {
        int m = 17;
        using (var a = new MemoryStream())
        using (var b = new StreamWriter(a))
        {
            int c = 0;
            byte[] d = BuildRangeData(out c);
            b.WriteLine(PdfNamedAction.b("힉嶏損㵟癡滣㵥仧čȣࠥ",m));
            b.WriteLine(string.Empty);
            b.WriteLine(PdfNamedAction.b("簱䭳\u0c75佷䱹\u33fb嵽壿矁\u23c3ᇅኇ㝉",m));
            b.WriteLine(string.Empty);
            b.WriteLine(PdfNamedAction.b("\u1fd1㷓㋕䯗㫙剛䣝ⳟ怡倣",m));
            b.WriteLine(string.Empty);
            b.WriteLine(PdfNamedAction.b("펫㞭̤蹦樨㦪ȬƮ᭰Ț",m));
            b.WriteLine(string.Format(PdfNamedAction.b("돱㎳̵鹷榹㨻Ƚ帿ੁῃࡅϧ෉た惌絎Ἑୖ杘",m), A_2));
            b.WriteLine(string.Format(PdfNamedAction.b("돱㎳̵鹷榹㨻Ƚ帿ੁῃࡅϧ෉た惌絎ἐୖ杘",m), A_3));
            b.WriteLine(string.Format(PdfNamedAction.b("쵤㔦ຨ緪榬䞮͐껲벴䋶\u0bf8㏺嗼슾지졂慄홆畈\uba8a",m), A_4));
            b.WriteLine(PdfNamedAction.b("ෛ䷝ꂟ쪡ơʣࡥ셧ϩ",m));
            b.WriteLine(string.Empty);
            b.WriteLine(string.Format(PdfNamedAction.b(",䒮里䶰䉲䙴䕶䡸ⱺ̼巾煀Ầ鍆∈暊繌栎咐虒",m), A_0));
            b.WriteLine(PdfNamedAction.b("ᾂᏄ繆㞈탊㞌潎\ue8d0ᵒ嫔欖",m));
            b.WriteLine(string.Format(PdfNamedAction.b("ន猪ᒬ࿮뮰삲\u007f㢺䴼慾木慂昄圆䆈念䞮ৰ",m), A_1 ? 0 : 1));
            WriteCodeSpaceRange(b);
            b.Flush();
            a.Write(d, 0, d.Length);
            b.WriteLine(PdfNamedAction.b("𿑔Ḗ䵘Ꞛ虜㉞璠楢區₤ᶦ⒨ﾪ豬坮ᚰᲲꢴﾲ\U000eb0b8믺◼Ἶ櫾",m));
            b.WriteLine(PdfNamedAction.b("𿑔Ḗ䵘Ꞛ虜㉞璠楢ʤϦ╨Ӫ趬෮",m));
            b.WriteLine(PdfNamedAction.b("ೳᘵḷŹẻấ㕽䂿昁邃䅅蓇捉ᶋㄍ扏才椑≓㈕䜗⣙ꘛ溝撟Ⅳ浤䕢ⵦ≨㥨⅓",m));
            b.WriteLine(PdfNamedAction.b("펫㞭̤蹦樨㦪ȬƮ᭰ŲӴࡶ",m));
            b.Flush();
            a.Seek(0, SeekOrigin.Begin);
            return a.ToArray();
        }
    }

    /// <summary>
    /// Очистка и повторная загрузка карты CMap из потока.
    /// </summary>
    /// <param name="A_0">ToUnicode CMap.</param>
    public void ReloadFrom(Stream A_0)
    {
        this.CharMappings.Clear();
        Parse(A_0);
    }

    /// <summary>
    /// Обеспечивает последовательность Unicode символов для любого одного кода символов.
    /// Корректен, когда в cmap содержится не больше одного соответствия для данного кода.
    /// </summary>
    /// <param name="A_0">Код символов.</param>
    /// <returns>The Unicode sequence.</returns>
    public string GetFirstChar(int A_0)
    {
        ArrayList a;
        if (this.CharMappings.TryGetValue(A_0, out a))
        {
            if (a.Count > 0)
            {
                return (string)a[0];
            }
        }
        return String.Empty;
    }

    /// <summary>
    /// Обеспечивает коллекцию последовательность Unicode символов для любого одного кода символов.
    /// Корректен, когда в cmap содержится больше одного соответствия для данного кода.
    /// </summary>
    /// <param name="A_0">Код символа.</param>
    /// <returns>Коллекция последовательность Unicode.</returns>
    public string[] GetAllChars(int A_0)
    {
        ArrayList a;
        if (CharMappings.TryGetValue(A_0, out a))
        {
            if (a.Count > 0)
            {
                return a.ToArray(typeof(string)) as string[];
            }
        }
        return new string[] { string.Empty };
    }

    /// <summary>
    /// Обеспечивает последовательность Unicode символов для любого одного кода символов.
    /// Корректен, когда в cmap содержится не больше одного соответствия для данного кода.
    /// </summary>
    /// <param name="A_0">Код символа в виде шестнадцатиричного числа.</param>
    /// <returns>последовательность Unicode.</returns>
    public string GetCharFromHex(string A_0)
    {
        return GetFirstChar(Int32.Parse(A_0, System.Globalization.NumberStyles.HexNumber));
    }

    /// <summary>
    /// Возвращает коды символов для последовательности Unicode.
    /// </summary>
    /// <param name="A_0">Unicode последовательность.</param>
    /// <returns>Коды символов.</returns>
    public int[] GetCodesForName(string A_0)
    {
        A_0 = A_0.ToUpper();
        ArrayList a;
        if (codesByChar.TryGetValue(A_0, out a))
        {
            return a.ToArray(typeof(int)) as int[];
        }
        int[] ret = new int[1];
        return ret;
    }

    /// <summary>
    /// Возвращает коды символов для символа Unicode.
    /// </summary>
    /// <param name="A_0">Символ Unicode.</param>
    /// <returns>Коды символов.</returns>
    public int[] GetCodesForChar(int A_0)
    {
        string unicodeString = Convert.ToString(A_0, 16).ToUpper();
        return (GetCodesForName(unicodeString));
    }

    /// <summary>
    /// Кодирует диапозоны и символы.
    /// </summary>
    /// <returns>Кодированные диапозоны и символы.</returns>
    private CodeRange[] GetCodeRanges()
    {
        int a = Int32.MaxValue;
        int b = Int32.MinValue;
        foreach (int e in this.CharMappings.Keys)
        {
            if (e < a)
                a = e;
            if (e > b)
                b = e;
        }

        ArrayList c = new ArrayList();
        CodeRange d = new CodeRange(a, a, this.GetFirstChar(a));
        for (int f = a + 1; f <= b; f++)
        {
            if (!this.CharMappings.ContainsKey(f))
            {
                continue;
            }

            string g = this.GetFirstChar(f);
            if (d.viq())
            {
                c.Add(d);
                d = new CodeRange(f, f, g);
            }
            else
            {
                int h = Int32.Parse(g, System.Globalization.NumberStyles.HexNumber);
                if (d.vio + 1 == f && d.vir() + f == h && d.vio - d.vin != 255)
                {
                    d.vio = d.vio + 1;
                }
                else
                {
                    c.Add(d);
                    d = new CodeRange(f, f, g);
                }
            }
        }
        c.Add(d);
        return (CodeRange[])c.ToArray(typeof(CodeRange));
    }

    /// <summary>
    /// Выводит диапазоны кодов блоками по 100 записей.
    /// </summary>
    /// <param name="A_0">Количество блоков.</param>
    /// <returns>Данные диапазонов.</returns>
    private byte[] BuildRangeData(out int A_0)
    {
        int m = 19;
        using (var a = new MemoryStream())
        using (var b = new StreamWriter(a))
        {
            CodeRange[] c = GetCodeRanges();
            A_0 = (c.Length / 100) + 1;
            int d = c.Length % 100;
            int e = 0;
            for (int f = 0; f < A_0; f++)
            {
                int g = f == A_0 - 1 ? d : 100;
                b.Write(g);
                b.Write(PdfNamedAction.b("抍㪏\ue6d9䰛ᶝ崟⦡﹣ܥ额à",m));
                b.WriteLine(PdfNamedAction.b("겇4幉쾋ﺍࣔ疖嬘킚Ϝࣞ",m));
                for (int h = 0; h < g; h++)
                {
                    CodeRange i = c[e++];
                    b.WriteLine(string.Format(PdfNamedAction.b("ﾇ਱⊳怵㊷䢹毻მトꁀ",m), i.vin.ToString(PdfNamedAction.b("כ",m)), i.vio.ToString(PdfNamedAction.b("כ",m)), i.vip));
                }
                b.WriteLine(PdfNamedAction.b("ᷗ㫙Қ",m));
            }
            b.Flush();
            a.Seek(0, SeekOrigin.Begin);
            return a.ToArray();
        }
    }

    /// <summary>
    /// Записывает диапазон пространства кодов.
    /// </summary>
    /// <param name="A_0">Поток для занесения состояния ToUnicode CMap.</param>
    private void WriteCodeSpaceRange(StreamWriter A_0)
    {
        int m = 19;
        int a = int.MaxValue;
        int b = int.MinValue;
        foreach (int c in CharMappings.Keys)
        {
            if (this.GetFirstChar(c).Length > 4)
                continue;
            if (c < a)
                a = c;
            if (c > b)
                b = c;
        }
        A_0.WriteLine(PdfNamedAction.b(",䒮環恲䭴絶㹸\u06fa蹼䝾ࠀ行瀄歊ꉌ즎ࡐᢒҔҖࡘࣚ࢜ϞȠ",m));
        A_0.WriteLine(string.Format(PdfNamedAction.b("<䛮灰绲尴瀶谸灺̼舾⩀ࠂ݅ľڎ჈ٌͪ폎成ҒԔၗគ༜਩㮮٨ੲݴಶꂸ",m),
            a.ToString(PdfNamedAction.b("힉",m)),
            b.ToString(PdfNamedAction.b("힉",m))));
        A_0.WriteLine(PdfNamedAction.b(";弮Ū䏰漲洴",m));
    }

    /// <summary>
    /// Разбор карты CMap из потока.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    private void Parse(Stream A_0)
    {
        string c = default(string);
        string e = default(string);
        string f = default(string);
        int l = default(int);

        int m = 1;

        using (var a = new StreamReader(A_0))
        {
            try
            {
                string b = String.Empty;
                while (!a.EndOfStream)
                {
                    c = ReadToken(a);
                    if (c != null)
                    {
                        if (GlyphNameMaps.afli == null)
                        {
                            Dictionary<string, int> z = new Dictionary<string, int>(8);
                            z.Add(PdfNamedAction.b("A", m), 0);
                            z.Add(PdfNamedAction.b("B", m), 1);
                            z.Add(PdfNamedAction.b("C", m), 2);
                            z.Add(PdfNamedAction.b("D", m), 3);
                            z.Add(PdfNamedAction.b("E", m), 4);
                            z.Add(PdfNamedAction.b("F", m), 5);
                            z.Add(PdfNamedAction.b("G", m), 6);
                            z.Add(PdfNamedAction.b("H", m), 7);
                            GlyphNameMaps.afli = z;
                        }

                        if (GlyphNameMaps.afli.TryGetValue(c, out l))
                        {
                            int p;
                            switch (l)
                            {
                                case 0:
                                    SkipCodeSpaceRange(a);
                                    break;

                                case 1:
                                    p = int.Parse(b);
                                    this.ReadBfChars(a, p, PdfNamedAction.b("]", m));
                                    break;

                                case 2:
                                    p = int.Parse(b);
                                    ReadBfRanges(a, p, PdfNamedAction.b("]", m));
                                    break;

                                case 3:
                                    p = int.Parse(b);
                                    this.ReadCidChars(a, p, PdfNamedAction.b("]", m));
                                    break;

                                case 4:
                                    p = int.Parse(b);
                                    this.ReadCidRanges(a, p, PdfNamedAction.b("]", m));
                                    break;

                                case 5:
                                    loadingBaseCMap = true;
                                    try
                                    {
                                        this.LoadNamed(b.Trim().TrimStart('/'));
                                    }
                                    finally
                                    {
                                        loadingBaseCMap = false;
                                    }
                                    break;

                                case 6:
                                    e = ReadToken(a);
                                    if (!string.IsNullOrEmpty(e) && !loadingBaseCMap)
                                    {
                                        horizontal = int.Parse(e) == 0;
                                    }
                                    break;

                                case 7:
                                    f = ReadToken(a);
                                    if (f == PdfNamedAction.b("<", m))
                                    {
                                        string r = ReadToken(a);
                                        cmapName = r.Trim('(', ')');
                                    }
                                    break;
                            }
                        }
                    }

                    b = c;
                }
            }
            catch (Exception n)
            {
                if (a.EndOfStream)
                    throw new EndOfStreamException(PdfNamedAction.b("끇뺉겋볍䱏輑뺓窕", m), n);
            }
        }
    }

    /// <summary>
    /// Получает поток для указанного ресурса.
    /// </summary>
    /// <param name="A_0">Кодировка шрифта или имя ToUnicode CMap файла.</param>
    /// <returns>Поток.</returns>
    internal static Stream OpenCMapStream(string A_0)
    {
        string a = PdfNamedAction.b("愈愮慄㳡䋣㛥奧廩㳫",13);
        PackageArchive b = null;
        ZipEntry c = null;

        using (var d = Assembly.GetExecutingAssembly().GetManifestResourceStream(a))
        {
            b = new PackageArchive();
            b.yht(d, false);
            c = b.yhm()[string.Concat(PdfNamedAction.b("愈愮慄㳡䋣㛥奧廩㳫",13), A_0)];
        }

        if (c == null)
            return null;

        return c.Data;
    }

    /// <summary>
    /// Загрузка ToUnicode CMap из ресурса по имени.
    /// </summary>
    /// <param name="A_0">Код или имя класса CMap данные которого должны загрузиться.</param>
    private void LoadNamed(string A_0)
    {
        int c = 10;
        using (var a = OpenCMapStream(A_0))
        {
            if (a == null)
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("᮰൲򴴶๸໺狼姾ݠ⡂݄ᡆ཈秊㡌婎㱐畒抔堖杘呚㽜㵞Ⱡㅢ", c), A_0));
            }

            Parse(a);
        }
    }

    /// <summary>
    /// Раздел пространства кодов не обрабатывается.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    private void SkipCodeSpaceRange(StreamReader A_0)
    {
        return;
    }

    /// <summary>
    /// Считывает диапазоны кодов с последовательностями Unicode.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    /// <param name="A_1">Количество диапазонов.</param>
    /// <param name="A_2">Завершающий тэг раздела.</param>
    private void ReadBfRanges(StreamReader A_0, int A_1, string A_2)
    {
        int n = 8;
        for (int a = 0; a < A_1; a++)
        {
            string b = this.ReadDelimited(A_0, '<', '>');
            string c = this.ReadDelimited(A_0, '<', '>');
            int d = int.Parse(b, System.Globalization.NumberStyles.HexNumber);
            int e = int.Parse(c, System.Globalization.NumberStyles.HexNumber);
            this.SkipDelimiters(A_0);

            if (A_0.Peek() == '[')
            {
                A_0.Read();
                for (int f = d; f <= e; f++)
                {
                    string g = this.ReadDelimited(A_0, '<', '>');
                    bool h = true;
                    for (int i = 0; i < g.Length; i += 4)
                    {
                        this.AddMapping(f, g.Substring(i, Math.Min(4, g.Length - i)), h);
                        h = false;
                    }
                }
            }
            else if (A_0.Peek() == '<')
            {
                string m = this.ReadDelimited(A_0, '<', '>');
                int l = m.Length;
                if (l > 8)
                {
                    if (d != e)
                    {
                        throw new NotSupportedException(PdfNamedAction.b(" ", n));
                    }

                    bool v = true;
                    for (int w = 0; w < m.Length; w += 4)
                    {
                        this.AddMapping(d, m.Substring(w, Math.Min(4, m.Length - w)), v);
                        v = false;
                    }
                }
                else
                {
                    int o = int.Parse(m, System.Globalization.NumberStyles.HexNumber);
                    for (int p = d; p <= e; p++)
                    {
                        string r = (o + (p - d)).ToString(string.Format(PdfNamedAction.b("₡䩢", n), l));
                        bool s = true;
                        for (int t = 0; t < m.Length; t += 4)
                        {
                            this.AddMapping(p, r.Substring(t, Math.Min(4, m.Length - t)), s);
                            s = false;
                        }
                    }
                }
            }
            else
            {
                int z = int.Parse(ReadToken(A_0));
                for (int q = d; q <= e; q++)
                {
                    string unicodeDig = (q - d + z).ToString(PdfNamedAction.b("61掆깈㺊곌Ў禐ߒ㬔Ö", n));
                    this.AddMapping(q, unicodeDig, true);
                }
            }
        }

        while (ReadToken(A_0) != A_2 && !IsAtEnd(A_0))
        {
        }
    }

    /// <summary>
    /// Считывает диапазоны кодов с идентификаторами глифов.
    /// </summary>
    /// <param name="A_0">Поток для cчитывания.</param>
    /// <param name="A_1">Количество диапазонов.</param>
    /// <param name="A_2">Завершающий тэг раздела.</param>
    private void ReadCidRanges(StreamReader A_0, int A_1, string A_2)
    {
        var qmh = 8;
        for (int a = 0; a < A_1; a++)
        {
            string b = this.ReadDelimited(A_0, '<', '>');
            string c = this.ReadDelimited(A_0, '<', '>');
            int d = int.Parse(b, System.Globalization.NumberStyles.HexNumber);
            int e = int.Parse(c, System.Globalization.NumberStyles.HexNumber);

            this.SkipDelimiters(A_0);

            if (A_0.Peek() == '[')
            {
                A_0.Read();
                for (int f = d; f <= e; f++)
                {
                    string g = this.ReadDelimited(A_0, '<', '>');
                    this.AddMapping(f, g, true);
                }
            }
            else if (A_0.Peek() == '<')
            {
                string h = this.ReadDelimited(A_0, '<', '>');
                int i = h.Length;
                if (i > 8)
                {
                    if (d != e)
                    {
                        throw new NotSupportedException(PdfNamedAction.b(" ", qmh));
                    }

                    this.AddMapping(d, h, true);
                }
                else
                {
                    int l = int.Parse(h, System.Globalization.NumberStyles.HexNumber);
                    for (int m = d; m <= e; m++)
                    {
                        string n = (l + (m - d)).ToString(string.Format(PdfNamedAction.b("₡䩢", qmh), i));
                        this.AddMapping(m, n, true);
                    }
                }
            }
            else
            {
                int p = int.Parse(ReadToken(A_0));
                for (int r = d; r <= e; r++)
                {
                    string s = (r - d + p).ToString(PdfNamedAction.b("61掆깈㺊곌Ў禐ߒ㬔Ö", qmh));
                    this.AddMapping(r, s, true);
                }
            }
        }

        while (ReadToken(A_0) != A_2 && !IsAtEnd(A_0))
        {
        }
    }

    /// <summary>
    /// Считывает одиночные коды с идентификаторами глифов.
    /// </summary>
    /// <param name="A_0">Поток для cчитывания.</param>
    /// <param name="A_1">Количество записей.</param>
    /// <param name="A_2">Завершающий тэг раздела.</param>
    private void ReadCidChars(StreamReader A_0, int A_1, string A_2)
    {
        var qmi = 7;
        for (int a = 0; a < A_1; a++)
        {
            string b = this.ReadDelimited(A_0, '<', '>');
            this.SkipDelimiters(A_0);

            string d;
            if (A_0.Peek() == '<')
            {
                d = this.ReadDelimited(A_0, '<', '>');
            }
            else
            {
                string c = ReadToken(A_0);
                int e = Int32.Parse(c);
                d = e.ToString(PdfNamedAction.b(";⸐",qmi));
            }

            int f = Int32.Parse(b, System.Globalization.NumberStyles.HexNumber);
            this.AddMapping(f, d, true);
        }

        while (ReadToken(A_0) != A_2 && !IsAtEnd(A_0))
        {
        }
    }

    /// <summary>
    /// Считывает одиночные коды с последовательностями Unicode.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    /// <param name="A_1">Количество записей.</param>
    /// <param name="A_2">Завершающий тэг раздела.</param>
    private void ReadBfChars(StreamReader A_0, int A_1, string A_2)
    {
        var qmi = 10;
        for (int a = 0; a < A_1; a++)
        {
            string b = this.ReadDelimited(A_0, '<', '>');
            this.SkipDelimiters(A_0);
            int e = int.Parse(b, System.Globalization.NumberStyles.HexNumber);

            if (A_0.Peek() == '<')
            {
                string c = this.ReadDelimited(A_0, '<', '>');
                bool g = true;
                for (int h = 0; h < c.Length; h += 4)
                {
                    this.AddMapping(e, c.Substring(h, Math.Min(4, c.Length - h)), g);
                    g = false;
                }
            }
            else
            {
                string c = ReadToken(A_0);
                int i = int.Parse(c);
                string d = i.ToString(PdfNamedAction.b("οẑừắὕỗမふଛἝ速ʡᄣἥᬧ",qmi));
                this.AddMapping(e, d, true);
            }
        }

        while (ReadToken(A_0) != A_2 && !IsAtEnd(A_0))
        {
        }
    }

    /// <summary>
    /// Считывает лексему до ближайшего разделителя.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    /// <returns>Данные считываемые из потока.</returns>
    private string ReadToken(StreamReader A_0)
    {
        StringBuilder a = new StringBuilder();
        while (true)
        {
            if (!IsAtEnd(A_0))
            {
                if (!this.IsDelimiter(A_0))
                {
                    a.Append((char)A_0.Read());
                }
                else
                {
                    A_0.Read();
                    break;
                }
            }
            else
            {
                break;
            }
        }
        return a.ToString();
    }

    /// <summary>
    /// Считывает содержимое между открывающим и закрывающим символами.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    /// <param name="A_1">Открывающий символ.</param>
    /// <param name="A_2">Закрывающий символ.</param>
    /// <returns>Содержимое.</returns>
    private string ReadDelimited(StreamReader A_0, char A_1, char A_2)
    {
        while (A_0.Peek() != A_1 && !IsAtEnd(A_0))
        {
            A_0.Read();
        }

        A_0.Read();
        this.SkipDelimiters(A_0);
        StringBuilder a = new StringBuilder();

        while (!IsAtEnd(A_0) && !this.IsDelimiter(A_0) && A_0.Peek() != A_2)
        {
            a.Append((char)A_0.Read());
        }

        if (!IsAtEnd(A_0))
        {
            this.SkipDelimiters(A_0);
            if (!IsAtEnd(A_0))
            {
                A_0.Read();
            }
        }
        return a.ToString();
    }

    /// <summary>
    /// Пропускает разделители во входном потоке.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    private void SkipDelimiters(StreamReader A_0)
    {
        while (true)
        {
            if (IsAtEnd(A_0) || !this.IsDelimiter(A_0))
            {
                break;
            }

            A_0.Read();
        }
    }

    /// <summary>
    /// Признак достижения конца потока.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    /// <returns>Достигнут ли конец потока.</returns>
    public static bool IsAtEnd(StreamReader A_0)
    {
        return A_0.EndOfStream;
    }

    /// <summary>
    /// Является ли следующий символ потока разделителем.
    /// </summary>
    /// <param name="A_0">Поток для считывания.</param>
    /// <returns>Признак разделителя.</returns>
    private bool IsDelimiter(StreamReader A_0)
    {
        return ContainsSubstring(delimiters, new string((char)A_0.Peek(), 1));
    }

    /// <summary>
    /// Содержит ли строка указанную подстроку.
    /// </summary>
    /// <param name="A_0">Строка.</param>
    /// <param name="A_1">Подстрока.</param>
    /// <returns>Содержится или нет.</returns>
    public static bool ContainsSubstring(string A_0, string A_1)
    {
        if (string.IsNullOrEmpty(A_1))
        {
            return false;
        }

        if (string.IsNullOrEmpty(A_0))
        {
            return false;
        }

        return A_0.IndexOf(A_1, StringComparison.Ordinal) >= 0;
    }
}
