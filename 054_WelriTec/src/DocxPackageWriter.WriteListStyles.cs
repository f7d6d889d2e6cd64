using System;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using seg = WelriTec.BookmarkStart;

internal partial class DocxPackageWriter : IDisposable
{
#if WELRITEC_DOCXPACKAGEWRITER442_NUMBERING_COPY // the numbering part writer again: built in DocxPackageWriter.WriteNumbering (WriteNumbering)
    private void Export()
    {
        MemoryStream stream = null;
        if (this.document.ListStyles.Count == 0 && this.document.ListOverrides.Count == 0)
        {
            return;
        }
        this.namespaceMap = this.document.DocxNameSpace.GetNamespaceTables()[seg.b("橆榈笘穚穜謞豠躢隤飦駨髪髬e", 9)];
        stream = new MemoryStream();
        this.writer = this.CreateWriter(stream);
        this.StartDocument(true);
        this.writer.WriteStartElement(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("蒨蒞蒠", 9), this.namespaceMap[seg.b("蒨蒞蒠", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("蒬蒮蒰蒪", 9), (string)null, this.namespaceMap[seg.b("蒬蒮蒰蒪", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("蒴蒶蒸蒺蒼蒾蒬芀", 9), (string)null, this.namespaceMap[seg.b("蒴蒶蒸蒺蒼蒾蒬芀", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芆芋芍芇芎", 9), (string)null, this.namespaceMap[seg.b("芆芋芍芇芎", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芊芰芦芢芣芮芤芯芫芭芨", 9), (string)null, this.namespaceMap[seg.b("芊芰芦芢芣芮芤芯芫芭芨", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芍芎芌芏芊芍", 9), (string)null, this.namespaceMap[seg.b("芍芎芌芏芊芍", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芘芣芣芝芏芮芘", 9), (string)null, this.namespaceMap[seg.b("芘芣芣芝芏芮芘", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芨芘芎芊芍", 9), (string)null, this.namespaceMap[seg.b("芨芘芎芊芍", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芞芎芣芍芊芋芤芏", 9), (string)null, this.namespaceMap[seg.b("芞芎芣芍芊芋芤芏", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芎芪芋芍芄节", 9), (string)null, this.namespaceMap[seg.b("芎芪芋芍芄节", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芍芔芎", 9), (string)null, this.namespaceMap[seg.b("芍芔芎", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芍芘芩芊", 9), (string)null, this.namespaceMap[seg.b("芍芘芩芊", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芏芸芲芻芿芊芪芌芐芎芔", 9), (string)null, this.namespaceMap[seg.b("芏芸芲芻芿芊芪芌芐芎芔", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芮芨芪芔芣", 9), (string)null, this.namespaceMap[seg.b("芮芨芪芔芣", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芊芎芣芤芍芘芪芏芄", 9), (string)null, this.namespaceMap[seg.b("芊芎芣芤芍芘芪芏芄", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("", 9), (string)null, this.namespaceMap[seg.b("", 9)]);
        this.writer.WriteAttributeString(seg.b("跺跾蒀蒂釄钆鉈銌鍎預鬒魔ll", 9), seg.b("芪芔芣芠芣芲芔花芋芮芈节芈芪芊芪芋芴芏芈芐芈芋芎芌芮芓芪芒节芑节芏芊", 9), (string)null, seg.b("芎芉芎殨秓積秙秐秔秕秏秐秏秕秏秒秏穿", 9));
        if (this.document.ListStyles.Count > 0)
        {
            this.WritePictureBullets(this.document.ListStyles);
            this.WriteAbstractLists(this.document.ListStyles);
            this.WriteListInstances(this.document.ListStyles);
            this.WriteListStyles(this.document.ListOverrides);
        }
        this.writer.WriteEndElement();
        this.writer.Flush();
        this.archive.AddEntry(seg.b("", 9), stream, false, FileAttributes.Archive);
    }

    private void WriteListStyles(StyleDirectory overrides)
    {
        if (this.levelNumbers == null || this.levelNumbers.Count == 0)
        {
            return;
        }
        foreach (int abstractIndex in this.levelNumbers.Keys)
        {
            Dictionary<int, string> numbers = this.levelNumbers[abstractIndex];
            string name = string.Empty;
            foreach (int numberId in numbers.Keys)
            {
                name = numbers[numberId];
                this.writer.WriteStartElement(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 14), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 14)]);
                this.writer.WriteAttributeString(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 14), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 14)], numberId.ToString());
                this.writer.WriteStartElement(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 14), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 14)]);
                this.writer.WriteAttributeString(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 14), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 14)], abstractIndex.ToString());
                this.writer.WriteEndElement();
                ListOverrideItem overrideItem = overrides.FindOverride(name);
                if (overrideItem != null)
                {
                    this.WriteOverrides(overrideItem);
                }
                this.writer.WriteEndElement();
            }
        }
    }

    private void WriteOverrides(ListOverrideItem overrideItem)
    {
        foreach (KeyValuePair<int, int> entry in overrideItem.GetOverrideLevels().GetIndexMap())
        {
            this.WriteOverrideLevel(entry.Key, overrideItem.GetOverrideLevels().GetLevel(entry.Key));
        }
    }

    private void WriteOverrideLevel(int levelIndex, OverrideLevelFormat levelFormat)
    {
        this.writer.WriteStartElement(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 8), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 8)]);
        this.writer.WriteAttributeString(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 8), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 8)], levelIndex.ToString());
        if (levelFormat.OverrideStartAtValue)
        {
            this.writer.WriteStartElement(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 8), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 8)]);
            this.writer.WriteAttributeString(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 8), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 8)], levelFormat.StartAt.ToString());
            this.writer.WriteEndElement();
        }
        if (levelFormat.OverrideFormatting)
        {
            this.WriteLevel(levelFormat.OverrideListLevel, levelIndex);
        }
        this.writer.WriteEndElement();
    }

    private void WriteListInstances(ListStyleCollection styles)
    {
        for (int num2 = 0; num2 < styles.Count; num2++)
        {
            this.writer.WriteStartElement(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 4), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 4)]);
            this.writer.WriteAttributeString(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 4), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 4)], (num2 + 1).ToString());
            this.writer.WriteStartElement(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 4), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 4)]);
            this.writer.WriteAttributeString(seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 4), this.namespaceMap[seg.b("芀芽芖芄芗芈芚芐芔芓芐芆芊", 4)], num2.ToString());
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
        }
    }

    private void WriteAbstractLists(ListStyleCollection styles)
    {
        int num = 0;
        foreach (ListStyle style in styles)
        {
            this.writer.WriteStartElement(seg.b("芎芰", 2), this.namespaceMap[seg.b("芎芰", 2)]);
            this.writer.WriteAttributeString(seg.b("芎芰", 2), this.namespaceMap[seg.b("芎芰", 2)], num.ToString());
            if (style.IsHybrid)
            {
                this.writer.WriteStartElement(seg.b("芎芰", 2), this.namespaceMap[seg.b("芎芰", 2)]);
                this.writer.WriteAttributeString(seg.b("芎芰", 2), this.namespaceMap[seg.b("芎芰", 2)], seg.b("芎芰", 2));
                this.writer.WriteEndElement();
            }
            else if (style.IsSimple)
            {
                if (style.Levels.Count == 1)
                {
                    this.writer.WriteStartElement(seg.b("芎芰", 2), this.namespaceMap[seg.b("芎芰", 2)]);
                    this.writer.WriteAttributeString(seg.b("芎芰", 2), this.namespaceMap[seg.b("芎芰", 2)], seg.b("芎芰", 2));
                    this.writer.WriteEndElement();
                }
            }
            else if (style.Levels.Count > 1)
            {
                this.writer.WriteStartElement(seg.b("芎芰", 2), this.namespaceMap[seg.b("芎芰", 2)]);
                this.writer.WriteAttributeString(seg.b("芎芰", 2), this.namespaceMap[seg.b("芎芰", 2)], seg.b("芎芰", 2));
                this.writer.WriteEndElement();
            }
            int num2 = 0;
            int num3 = style.Levels.Count;
            while (num2 < num3)
            {
                this.WriteLevel(style.Levels[num2], num2);
                num2++;
            }
            this.writer.WriteEndElement();
            num++;
        }
    }
#endif

    private void WriteLevel(ListLevel level, int levelIndex)
    {
        string label = string.Empty;
        this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
        this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], levelIndex.ToString());
        this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
        this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], level.StartAt.ToString());
        this.writer.WriteEndElement();
        if (level.PatternType == ListPatternType.CustomType)
        {
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), seg.b("芫茬茟渷", 13));
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], seg.b("芫茬茟菰", 13));
            if (level.CustomPattern.CustomPart == CustomPatternPart.LeadingTwoZero)
            {
                this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], seg.b("晴暌晞", 13));
            }
            else if (level.CustomPattern.CustomPart == CustomPatternPart.LeadingThreedZero)
            {
                this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], seg.b("", 13));
            }
            else if (level.CustomPattern.CustomPart == CustomPatternPart.LeadingFourZero)
            {
                this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], seg.b("", 13));
            }
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], this.ListPatternToText(level.CustomPattern.Pattern));
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
        }
        else
        {
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], this.ListPatternToText(level.PatternType));
            this.writer.WriteEndElement();
        }
        if (level.NoRestartByHigher)
        {
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], seg.b("", 13));
            this.writer.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(level.ParaStyleName))
        {
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], level.ParaStyleName);
            this.writer.WriteEndElement();
        }
        if (level.IsLegalStyleNumbering)
        {
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteEndElement();
        }
        this.WriteLevelSuffix(level);
        this.WriteLevelText(level, levelIndex + 1);
        this.WriteLegacyLevel(level);
        if (level.PicBulletId > 0)
        {
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], level.PicBulletId.ToString());
            this.writer.WriteEndElement();
        }
        if (level.NumberAlignment != ListNumberAlignment.Left)
        {
            this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
            label = string.Empty;
            if (level.NumberAlignment == ListNumberAlignment.Right)
            {
                label = seg.b("晴暌晞", 13);
            }
            else
            {
                label = seg.b("晴暌晞晅晩晪", 13);
            }
            this.writer.WriteAttributeString(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)], label);
            this.writer.WriteEndElement();
        }
        this.writer.WriteStartElement(seg.b("芫茬茟菰茳茶茩茟", 13), this.namespaceMap[seg.b("芫茬茟菰茳茶茩茟", 13)]);
        this.WriteParagraphFormat(level.ParagraphFormat, null);
        this.writer.WriteEndElement();
        this.WriteCharacterProperties(level.CharacterFormat);
        this.writer.WriteEndElement();
    }

    private void WriteLegacyLevel(ListLevel level)
    {
        if (level.Word6Legacy)
        {
            this.writer.WriteStartElement(seg.b("花芨芣芢芰", 14), this.namespaceMap[seg.b("花芨芣芢芰", 14)]);
            this.writer.WriteAttributeString(seg.b("花芨芣芢芰", 14), this.namespaceMap[seg.b("花芨芣芢芰", 14)], seg.b("花芨芣", 14));
            int legacySpace = level.LegacySpace;
            this.writer.WriteAttributeString(seg.b("花芨芣芢芰", 14), this.namespaceMap[seg.b("花芨芣芢芰", 14)], legacySpace.ToString());
            int legacyIndent = level.LegacyIndent;
            this.writer.WriteAttributeString(seg.b("花芨芣芢芰", 14), this.namespaceMap[seg.b("花芨芣芢芰", 14)], legacyIndent.ToString());
            this.writer.WriteEndElement();
        }
    }
}
