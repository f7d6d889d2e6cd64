/*
 * Writes list-level attributes, picture bullets, theme font data and document styles through the
 * shared writer field. Tag names come from the tagNames dictionary, keyed by a prefix plus a
 * hexadecimal number. SaveToPackage and SaveNumbering each replace tagNames and writer with a new
 * writer over a fresh MemoryStream, write their content into it, and then add that stream to
 * packageWriter under a fixed entry name. Every helper reads writer and tagNames as set by the
 * save method currently running. WriteStyles renames duplicate style names before each style is
 * written.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes nothing unless Word6Legacy is set. Otherwise it writes one element with three
    /// attributes: a fixed string, LegacySpace and LegacyIndent. All of them use the tag name keyed
    /// by the prefix plus "2".
    /// </summary>
    private void WriteLegacyAttributes(ListLevel level)
    {
        if (!level.Word6Legacy)
        {
            return;
        }
        writer.aezt("\u0014", tagNames["\u0014" + 2.ToString("X")]);
        writer.aezp("\u0001", tagNames["\u0014" + 2.ToString("X")], "\u0014");
        writer.aezp("\u007f", tagNames["\u0014" + 2.ToString("X")], level.LegacySpace.ToString());
        writer.aezp("\u0005", tagNames["\u0014" + 2.ToString("X")], level.LegacyIndent.ToString());
        writer.aezq();
    }

    /// <summary>
    /// Chooses the written value by FollowCharacter. Space gets one fixed string, Tab gets a tab
    /// character, and any other value gets a third string. Because of the else-if order, only Tab
    /// reaches the last branch.
    /// </summary>
    private void WriteFollowCharacter(ListLevel level)
    {
        string bullet = string.Empty;
        if (level.FollowCharacter == FollowCharacterType.Space)
        {
            bullet = "\u0017";
        }
        else if (level.FollowCharacter != FollowCharacterType.Tab)
        {
            bullet = "\u000e";
        }
        else
        {
            bullet = "\t";
        }
        // 16.ToString("X") yields "10", so the key is the prefix followed by "10".
        writer.aezt("\u0014", tagNames["\u0014" + 16.ToString("X")]);
        writer.aezp("\u0001", tagNames["\u0014" + 16.ToString("X")], bullet);
        writer.aezq();
    }

    /// <summary>
    /// Bullet levels write BulletCharacter directly. Numbered levels build their text from the
    /// prefix, num and levelIndex. When the level has no suffix text and its pattern is None, they
    /// fall back to LevelText instead. In any other case only the prefix, or an empty string, is
    /// written.
    /// </summary>
    private void WriteLevelText(ListLevel level, int levelIndex)
    {
        int num = 1;
        writer.aezt("\u0014", tagNames["\u0014" + num.ToString("X")]);
        if (level.PatternType == ListPatternType.Bullet)
        {
            writer.aezp("\u0001", tagNames["\u0014" + num.ToString("X")], level.BulletCharacter);
        }
        else
        {
            string text = string.Empty;
            if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
            {
                text = ReplaceSpecialTokens(level.NumberPrefix);
            }
            string text2 = text;
            // num and levelIndex are appended as decimal text. For example, an empty prefix,
            // levelIndex 2 and suffix ")" give "12)". The separator array holds a single '\0', so
            // Trim strips only leading and trailing null characters.
            if (!level.NoLevelText && level.NumberSufix != null)
            {
                char numberType = MapControlChar(level.LevelNumber);
                // Overwrites the level's own NumberSufix, removing every occurrence of the
                // character MapControlChar returns for LevelNumber. Any later read sees the
                // stripped suffix.
                level.NumberSufix = level.NumberSufix.Replace(numberType.ToString(), string.Empty);
                char[] separator = new char[1];
                text2 = text2 + num + levelIndex.ToString() + level.NumberSufix.Trim(separator);
            }
            else if (level.PatternType == ListPatternType.None)
            {
                text2 = level.LevelText;
            }
            writer.aezp("\u0001", tagNames["\u0014" + num.ToString("X")], text2);
        }
        writer.aezq();
    }

    /// <summary>
    /// Visits every level of every list style. It writes a picture bullet only where both PicBullet
    /// and its ImageBytes are non-null, and skips all other levels.
    /// </summary>
    private void WriteListStyles(ListStyleCollection listStyles)
    {
        foreach (ListStyle listStyle in listStyles)
        {
            int num = 0;
            int count = listStyle.Levels.Count;
            while (num < count)
            {
                ListLevel listLevel = listStyle.Levels[num];
                if (listLevel.PicBullet != null && listLevel.PicBullet.ImageBytes != null)
                {
                    WritePictureBullet(listLevel);
                }
                num++;
            }
        }
    }

    /// <summary>
    /// Registers the image through FindOrAddPictureKey and sets hasBodyParts. It then takes an id
    /// from knh, which is both written out and stored on the level as PicBulletId after a cast to
    /// short.
    /// </summary>
    private void WritePictureBullet(ListLevel level)
    {
        int num = 9;
        DocPicture picBullet = level.PicBullet;
        string text = FindOrAddPictureKey(knf(), picBullet.ImageRecord);
        hasBodyParts = true;
        int num2 = knh();
        level.PicBulletId = (short)num2;
        // Example: width 12 and height 10 append "12", a separator, "10" and another separator.
        // The Replace then swaps one fixed character for another across the whole built string.
        StringBuilder stringBuilder = new StringBuilder("\u0010");
        stringBuilder.Append(picBullet.Width.ToString());
        stringBuilder.Append("\u0013");
        stringBuilder.Append(picBullet.Height.ToString());
        stringBuilder.Append("\u0013");
        stringBuilder.Replace("\u0005", "\u0001");
        // The three aezt calls opened here match the three final aezq calls. The conditional block
        // below opens and closes its own element.
        writer.aezt("\u0014", tagNames["\u0014" + num.ToString("X")]);
        writer.aezp("\u0001", tagNames["\u0014" + num.ToString("X")], num2.ToString());
        writer.aezt("\u0014", tagNames["\u0014" + num.ToString("X")]);
        writer.aezt("\u0014", tagNames["\u0014" + num.ToString("X")]);
        writer.aezr("\u0006", "7");
        writer.aezr("\u0006", stringBuilder.ToString());
        writer.aezp("\u0001", tagNames["\u0014" + num.ToString("X")], "\u0001");
        // Only a picture that is not empty gets the inner element carrying the key returned by
        // FindOrAddPictureKey.
        if (!level.IsEmptyPicture)
        {
            writer.aezt("\u0014", tagNames["\u0014" + num.ToString("X")]);
            writer.aezp("\u0001", tagNames["\u0014" + num.ToString("X")], text);
            writer.aezp("\u0001", tagNames["\u0014" + num.ToString("X")], string.Empty);
            writer.aezq();
        }
        writer.aezq();
        writer.aezq();
        writer.aezq();
    }

    /// <summary>
    /// Returns without adding any entry when document.Themes is null. knp(true) runs on the new
    /// writer before any element is written.
    /// </summary>
    private void SaveToPackage()
    {
        if (document.Themes == null)
        {
            return;
        }
        tagNames = document.DocxNameSpace.xke()["La"];
        MemoryStream memoryStream = new MemoryStream();
        writer = koo(memoryStream);
        knp(true);
        writer.aezr("La", "a", tagNames["La"]);
        writer.aezq("La", "b", (string)null, tagNames["La"]);
        writer.aezr("La", "c");
        writer.aezr("La", "d", tagNames["La"]);
        writer.aezr("La", "e", tagNames["La"]);
        writer.aezr("La", "f");
        // Each theme section is written only when its dictionary is non-empty. The surrounding
        // elements are written in every case.
        if (document.Themes.hoz().Count > 0)
        {
            WriteThemeSchemes();
        }
        writer.aezq();
        writer.aezr("La", "p", tagNames["La"]);
        writer.aezr("La", "g");
        if (document.Themes.hpb().Count > 0)
        {
            WriteThemeEntries(true);
        }
        if (document.Themes.hpa().Count > 0)
        {
            WriteThemeEntries(false);
        }
        writer.aezq();
        // The stream stored under key "l" is copied into the output only when that key is present.
        if (document.Themes.hpc().Count > 0 && document.Themes.hpc().ContainsKey("l"))
        {
            Stream item = document.Themes.hpc()["l"];
            WriteStreamContent(item);
        }
        writer.aezq();
        writer.aezr("La", "h", tagNames["La"]);
        writer.aezq();
        writer.aezr("La", "i", tagNames["La"]);
        writer.aezq();
        writer.aezq();
        writer.aezv();
        // The stream is handed to packageWriter as entry "cd" only after aezv has been called.
        packageWriter.AddEntry("cd", memoryStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Only the Latin and EastAsian slots produce output, and any other slot writes nothing. Latin
    /// writes both hqq and hqr, while EastAsian writes only hqr.
    /// </summary>
    private void WriteThemeSchemes()
    {
        foreach (KeyValuePair<string, FontStyleEntry> current in document.Themes.hoz())
        {
            switch (current.Value.hqs())
            {
                case FontSlot.Latin:
                    writer.aezr("La", current.Value.hqp(), tagNames["La"]);
                    writer.aezr("La", "j", tagNames["La"]);
                    writer.aezr("La", current.Value.hqq());
                    writer.aezr("La", current.Value.hqr());
                    writer.aezq();
                    writer.aezq();
                    break;
                case FontSlot.EastAsian:
                    writer.aezr("La", current.Value.hqp(), tagNames["La"]);
                    writer.aezr("La", "j", tagNames["La"]);
                    writer.aezr("La", current.Value.hqr());
                    writer.aezq();
                    writer.aezq();
                    break;
            }
        }
    }

    private void WriteThemeEntries(bool major)
    {
        // major selects both the opening name and which dictionary is iterated: hpb when true, hpa
        // when false.
        string text = (major ? "a" : "*");
        writer.aezr("La", text, tagNames["La"]);
        Dictionary<string, FontEntry> dictionary = major ? document.Themes.hpb() : document.Themes.hpa();
        foreach (KeyValuePair<string, FontEntry> item in dictionary)
        {
            string text2 = item.Value.FontName();
            // Entries named "l", "o" or "n" are written under that name with ResolvedName. Every
            // other entry goes under "k" and also carries AltName.
            switch (text2)
            {
                case "l":
                case "o":
                case "n":
                    writer.aezr("La", item.Value.FontName(), tagNames["La"]);
                    writer.aezr("La", item.Value.ResolvedName());
                    writer.aezq();
                    break;
                default:
                    writer.aezr("La", "k", tagNames["La"]);
                    writer.aezr("La", item.Value.AltName());
                    writer.aezr("La", item.Value.ResolvedName());
                    writer.aezq();
                    break;
            }
        }
        writer.aezq();
    }

    /// <summary>
    /// Unlike SaveToPackage, this has no null guard and does not call knp. It writes the header
    /// elements, then document defaults, then styles, and adds the stream as entry "i".
    /// </summary>
    private void SaveNumbering()
    {
        tagNames = document.DocxNameSpace.xke()["q"];
        MemoryStream memoryStream = new MemoryStream();
        writer = koo(memoryStream);
        writer.aezr("q", "a", tagNames["q"]);
        writer.aezq("q", "b", null, tagNames["q"]);
        writer.aezq("q", "c", null, tagNames["q"]);
        writer.aezq("q", "d", null, tagNames["q"]);
        writer.aezq("q", "e", null, tagNames["q"]);
        writer.aezq("q", "f", null, "\u0012");
        WriteDocumentDefaults();
        WriteStyles();
        writer.aezq();
        writer.aezv();
        packageWriter.AddEntry("i", memoryStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// baseStyles maps each name already written to a rename counter. For three styles named A, the
    /// first is written as A. The second is renamed A_0 and raises A's counter to 1. The third
    /// becomes A_1. The while loop repeats if the new name is itself taken, and renamed styles are
    /// marked custom.
    /// </summary>
    private void WriteStyles()
    {
        Dictionary<string, int> baseStyles = new Dictionary<string, int>();
        foreach (Style current in document.Styles)
        {
            while (baseStyles.ContainsKey(current.Name))
            {
                current.IsCustomStyle = true;
                string name = current.Name;
                current.iwy(current.Name + "_" + baseStyles[current.Name].ToString());
                baseStyles[name] = baseStyles[name] + 1;
            }
            WriteStyle(current, document);
            // Add cannot throw a duplicate-key error here, because the loop above guarantees the
            // name is absent.
            baseStyles.Add(current.Name, 0);
        }
        document.Styles.ckh();
    }
}
