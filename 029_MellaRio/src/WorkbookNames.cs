/*
 * Assigns ids to workbook entries and tracks picture entries built from style shading bytes.
 * AddName and AddNameWithValue store FileLocation records in definedNames. Their ids come from
 * GetNextId, which scans the records already stored. AddPicture decodes a style's image bytes to
 * pick a file extension, stores an ImageEntry, and registers it so that GetPictureIdFor can later
 * map the style to its id. CollectPictures gathers top-level shapes and first-level group members
 * that pass ShouldSkipRecord, and BuildPictureName forms zero-padded names that avoid collisions.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Web;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

class WorkbookNames
{
    internal string ownerName;
    internal string sourcePath;
    internal SheetPartWriter workbookContext;
    /// <summary>
    /// Every FileLocation added here feeds GetNextId, so ids are chosen from this list alone.
    /// </summary>
    internal ArrayList definedNames = new ArrayList();
    internal Hashtable lookupTable = new Hashtable();
    internal Hashtable reverseLookup = new Hashtable();
    internal ArrayList pendingItems = new ArrayList();
    internal ArrayList pictureEntries = new ArrayList();

    internal WorkbookNames() {}


    /// <summary>
    /// 添加图像。
    /// </summary>
    private void AddPicture(CellStyle9 style)
    {
        
        byte[] pix = style.get_Shading().mer();
        if (pix == null)
            return;
        int num = 18;

        ImageEntry entry = new ImageEntry();
        entry.Data = pix;
        // The bytes are decoded only to read RawFormat for the extension; bytes that are not a
        // valid image make FromStream throw.
        Image image = Image.FromStream(new MemoryStream(pix));
        entry.Extension = CellTokenMapper.aknf(RecordTableEnumerator.b("", num), workbookContext.Context.zjr(), image.RawFormat);
        entry.Tag = style;

        this.pictureEntries.Add(entry);

        // The returned id becomes the entry's Url, which is the value GetPictureIdFor hands back
        // for this style.
        entry.Url = this.AddNameWithValue(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num) + entry.Extension, null);
    }

    /// <summary>
    /// 返回与指定对象关联的图像条目的 Url；未找到时返回 null。
    /// </summary>
    internal string GetPictureIdFor(CellStyle9 style)
    {
        // Returns the Url of the first entry whose Tag equals the style under ==, so a style
        // registered twice resolves to its earliest entry.
        foreach (ImageEntry entry in pictureEntries)
        {
            if (entry.Tag == style)
            {
                return entry.Url;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据序号生成名称；序号按 4 位补 0，名称已存在时增加位数。
    /// </summary>
    private string BuildPictureName(int index)
    {

        // Example: if juy() returns 2 and index is 7, the name is "3" + "0007" = "30007".
        string uri = CellTokenMapper.ToInvariantString(this.workbookContext.Source.juy() + 1) + ZeroPad(index, 4);
        if (this.workbookContext.HasPrintSettings())
        {
            // Only with print settings is each collision retried with one more digit of padding,
            // starting at 5: "300007", then "3000007", until NameExists is false.
            for (int i = 5; this.NameExists(uri); i++)
            {
                uri = CellTokenMapper.ToInvariantString(this.workbookContext.Source.juy() + 1) + ZeroPad(index, i);
            }
        }
        return uri;
    }

    /// <summary>
    /// 根据指定的紧凑长度，向 num 左侧填充必要的 0，结果返回 str。
    /// </summary>
    /// <param name="num"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    internal static string ZeroPad(int num, int length)
    {
        StringBuilder sb = new StringBuilder(length);
        string str = num.ToString();
        sb.Append(str);
        // Inserts length minus digit count zeros, so ZeroPad(7, 4) gives "0007"; a longer number
        // such as ZeroPad(12345, 4) stays "12345".
        for (int i = 0; i < length - str.Length; i++)
        {
            sb.Insert(0, '0');
        }
        return sb.ToString();
    }

    /// <summary>
    /// 判断指定的文件名在工作簿关联中是否已经存在。
    /// </summary>
    /// <param name="uri"></param>
    /// <returns></returns>
    private bool NameExists(string uri)
    {
        // Each element is cast to string, and a match counts if uri occurs anywhere inside an
        // element, not only as a whole value.
        ArrayList objects = this.workbookContext.Source.jrn.avqd;
        int num = objects.Count;
        for (int i = 0; i < num; i++)
        {
            string s = (string)objects[i];
            if (s.IndexOf(uri) != -1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 登记一个名称，返回为其分配的 Id。
    /// </summary>
    internal string AddName(string kind, string target)
    {
        int num = 11;
        string s = RecordTableEnumerator.b("", num) + this.GetNextId();
        FileLocation Item = new FileLocation(s, kind, target, null);
        definedNames.Add(Item);
        return s;
    }


    /// <summary>
    /// 登记一个带附加值的名称，返回为其分配的 Id。
    /// </summary>
    internal string AddNameWithValue(string kind, string target, string mode)
    {
        int num = 15;
        string s = RecordTableEnumerator.b("", num) + this.GetNextId();
        FileLocation Item = new FileLocation(s, kind, target, mode);
        definedNames.Add(Item);
        return s;
    }

    /// <summary>
    /// 返回下一个可以在工作簿关联中可以使用的 ID。
    /// </summary>
    /// <returns></returns>
    private int GetNextId()
    {
        // Starting from Count makes the result at least Count + 1. The loop raises it to the
        // largest number parsed after the prefix's first three characters. Example: two entries
        // ending in 5 and 9 give 10, and an empty list gives 1.
        int num = definedNames.Count;
        foreach (FileLocation spArticleField2 in definedNames)
        {
            try
            {
                int num2 = CellTokenMapper.ParseInt32(spArticleField2.prefix.Substring(3));
                if (num <= num2)
                {
                    num = num2;
                }
            }
            catch
            {
            }
        }
        return num + 1;
    }

    /// <summary>
    /// 获得所有应该存储的图像对象（包括组合中的对象）并加入 ArrayList．
    /// </summary>
    /// <returns></returns>
    private ArrayList CollectPictures()
    {
        ArrayList list = new ArrayList();

        if (this.workbookContext != null)
        {
            foreach (CellStyle9 shape in workbookContext.Source.juw())
            {
                if (CellTokenMapper.ShouldSkipRecord(shape))
                {
                    list.Add(shape);
                    continue;
                }

                // Shapes that fail ShouldSkipRecord are kept only when they are groups, whose
                // direct members are then checked. Members are not searched further down.
                if (shape.Source() != RecordKind.Group)
                {
                    continue;
                }
                // The cast assumes every Group-kind shape is a SharedFormulaRecord2.
                Worksheet2 group = ((SharedFormulaRecord2)shape).SourceFormula();
                if (group.prn() == null || group.prn().Count <= 0)
                {
                    continue;
                }
                foreach (CellStyle9 item in group.prn())
                {
                    if (CellTokenMapper.ShouldSkipRecord(item))
                    {
                        list.Add(item);
                    }
                }
            }
        }
        return list;
    }
}
