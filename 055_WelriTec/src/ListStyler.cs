/*
 * Builds a list style from the current XML element: the element's attributes go onto a new
 * ListStyle2, recognised child elements fill its nine levels, and the finished style is added to
 * the document's style collection. Every method reads from the one AttributeReader held by the
 * DocumentXmlReader, so the calls must follow the order ApplyListStyle uses, attributes first and
 * then child elements. Each level is routed by its element name to a numbered, bullet or
 * picture-bullet reader. Each of these reads the level's own attributes, then its formatting child
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using System.Xml.XPath;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal class ListStyler
{
    /// <summary>
    /// Private constructor, so the class is used only through its static methods.
    /// </summary>
    private ListStyler()
    {
    }

    /// <summary>
    /// replaceExisting is passed unchanged to AddListStyle, which decides what happens when a list
    /// style of the same name already exists.
    /// </summary>
    internal static void ApplyListStyle(DocumentXmlReader docReader, bool replaceExisting)
    {
        ListStyle2 listStyle = new ListStyle2();
        ListStyler.ReadListAttributes(docReader, listStyle);
        ListStyler.ReadLevels(docReader, listStyle);
        // Runs after ReadLevels so that LevelStyleNames holds the names the level readers stored.
        // A level keeps its character format unchanged when its name finds nothing, finds a style
        // that is not a NamedStyle, or finds one whose character format is null or empty.
        for (int i = 0; i < 9; i++)
        {
            FormatTarget formatTarget = docReader.GetStyles().FindStyle((string)listStyle.LevelStyleNames()[i], null, docReader.GetStyleContext());
            NamedStyle namedStyle = formatTarget as NamedStyle;
            if (namedStyle != null)
            {
                CharacterFormat characterFormat = namedStyle.GetCharacterFormat();
                if (characterFormat != null && characterFormat.Count > 0)
                {
                    ((WelriTec.Formatting.AttrCollection)characterFormat).CopyTo((WelriTec.Formatting.AttrCollection)listStyle.Definition().Levels[i].CharacterFormat);
                }
            }
        }
        // Registration comes last, so the style added already carries every level and every copied
        // character format.
        docReader.GetStyles().AddListStyle((FormatTarget)listStyle, docReader.GetStyleContext(), replaceExisting);
    }

    private static void ReadListAttributes(DocumentXmlReader docReader, ListStyle2 listStyle)
    {
        AttributeReader reader = docReader.GetReader();
        // Returns the cursor to the element itself so that the attribute walk below begins at the
        // element's first attribute.
        reader.MoveToElement();
        while (reader.MoveToNextAttribute())
        {
            // Every attribute, whatever its name, goes to the shared format-attribute reader,
            // which applies it to the list style.
            DocumentXmlReader.ReadFormatAttribute(reader, (FormatTarget)listStyle);
        }
    }

    private static void ReadLevels(DocumentXmlReader docReader, ListStyle2 listStyle)
    {
        AttributeReader reader = docReader.GetReader();
        reader.MoveToElement();
        // Level 0 starts at 1 before any child is read. A numbered level 0 sets StartAt again from
        // its own attribute, which also defaults to 1. A bullet level leaves this value alone.
        listStyle.Definition().Levels[0].StartAt = 1;
        string text = null;
        while (reader.ReadChildElement(WelriTec.Collections.ColumnCollection.DecodeString("ź", 15)))
        {
            text = reader.LocalName();
            // Only these three element names are read as levels; any other child is skipped whole,
            // so its subtree is not parsed.
            if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 15)
                || text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 15)
                || text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 15))
            {
                ListStyler.ReadLevel(docReader, listStyle);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private static void ReadLevel(DocumentXmlReader docReader, ListStyle2 listStyle)
    {
        AttributeReader reader = docReader.GetReader();
        // The level attribute is one-based, so subtracting 1 gives the index into Levels: "1"
        // gives 0 and "9" gives 8.
        int levelIndex = DateFormatter.ParseInteger(reader.GetAttribute(WelriTec.Collections.ColumnCollection.DecodeString("ź", 15), WelriTec.Collections.ColumnCollection.DecodeString("ź", 15))) - 1;
        // Moves back to the element so the level reader called below walks the attributes from the
        // first one.
        reader.MoveToElement();
        // An out-of-range index returns here, before Levels is indexed, so that level's element is
        // not read at all.
        if (!WelriTec.Documents.ListLevel.IsValidLevelNumber(levelIndex))
        {
            return;
        }
        WelriTec.Documents.ListLevel listLevel = listStyle.Definition().Levels[levelIndex];
        string text = reader.LocalName();
        if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 15))
        {
            ListStyler.ReadNumberedLevel(docReader, listStyle, listLevel);
        }
        else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 15))
        {
            ListStyler.ReadBulletLevel(docReader, listStyle, listLevel);
        }
        else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 15))
        {
            ListStyler.ReadPictureBulletLevel(docReader, listStyle, listLevel);
        }
        // The list-wide character format is copied after the level-specific reader has run, so it
        // is applied on top of whatever that reader set.
        if (listStyle.GetCharacterFormat() != null)
        {
            ((WelriTec.Formatting.AttrCollection)listStyle.GetCharacterFormat()).CopyTo((WelriTec.Formatting.AttrCollection)listLevel.CharacterFormat);
        }
    }

    private static void ReadNumberedLevel(DocumentXmlReader docReader, ListStyle2 listStyle, WelriTec.Documents.ListLevel listLevel)
    {
        AttributeReader reader = docReader.GetReader();
        // Stays None unless the pattern attribute is present.
        listLevel.PatternType = WelriTec.Documents.ListPatternType.None;
        string suffix = "";
        string prefix = "";
        // levelCount sets how many level placeholders the number text holds. startAt is stored
        // even when its attribute is missing.
        int levelCount = 1;
        int startAt = 1;
        string text = null;
        while (reader.MoveToNextAttribute())
        {
            if ((text = reader.LocalName()) != null)
            {
                if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 1))
                {
                    listLevel.PatternType = DocEnumMapper.ParseListPatternType(reader.ReadString());
                }
                else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 1))
                {
                    levelCount = reader.ReadInt();
                }
                else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 1))
                {
                    // The name is stored at this level's own index. ApplyListStyle later looks it
                    // up to copy that style's character format into the level.
                    listStyle.LevelStyleNames()[listLevel.LevelNumber] = ValueConverter.SanitizeIdentifier(reader.ReadString());
                }
                else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 1))
                {
                    startAt = reader.ReadInt();
                }
                else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 1))
                {
                    suffix = reader.ReadString();
                }
                else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 1))
                {
                    prefix = reader.ReadString();
                }
            }
        }
        listLevel.StartAt = startAt;
        // The text is appended to the level's current BulletCharacter, not put in its place.
        // Example: LevelNumber 2, levelCount 2, prefix "(" and suffix ")" add "(", (char)1, '.',
        // (char)2, ")".
        listLevel.BulletCharacter += prefix;
        // Walks the levelCount levels ending at this one and writes each level's number as a char
        // code, with a '.' between them. A levelCount of 0 adds nothing between prefix and suffix.
        for (int level = listLevel.LevelNumber + 1 - levelCount; level <= listLevel.LevelNumber; level++)
        {
            listLevel.BulletCharacter += (char)level;
            if (level != listLevel.LevelNumber)
            {
                listLevel.BulletCharacter += '.';
            }
        }
        listLevel.BulletCharacter += suffix;
        // Child elements supply paragraph and character formatting. Any other child is skipped.
        while (reader.ReadChildElement(WelriTec.Collections.ColumnCollection.DecodeString("ź", 1)))
        {
            text = reader.LocalName();
            if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 1))
            {
                ListLevelHelper.ReadParagraphFormat(docReader, listLevel);
            }
            else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 1))
            {
                CharacterFormat characterFormat = FormatHelper.ReadCharacterFormat(docReader, (NamedStyle)listStyle);
                // An empty character format is not copied, so the level's existing attributes stay
                // as they are.
                if (characterFormat.Count > 0)
                {
                    ((WelriTec.Formatting.AttrCollection)characterFormat).CopyTo((WelriTec.Formatting.AttrCollection)listLevel.CharacterFormat);
                }
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private static void ReadBulletLevel(DocumentXmlReader docReader, ListStyle2 listStyle, WelriTec.Documents.ListLevel listLevel)
    {
        AttributeReader reader = docReader.GetReader();
        // Unlike a numbered level, the pattern is Bullet whatever attributes follow.
        listLevel.PatternType = WelriTec.Documents.ListPatternType.Bullet;
        string bullet = "";
        string text = null;
        while (reader.MoveToNextAttribute())
        {
            if ((text = reader.LocalName()) != null)
            {
                if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 8))
                {
                    listStyle.LevelStyleNames()[listLevel.LevelNumber] = ValueConverter.SanitizeIdentifier(reader.ReadString());
                }
                else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 8))
                {
                    bullet = reader.ReadString();
                }
            }
        }
        // Replaces the bullet text outright; without a bullet attribute the level gets an empty
        // string.
        listLevel.BulletCharacter = bullet;
        while (reader.ReadChildElement(WelriTec.Collections.ColumnCollection.DecodeString("ź", 8)))
        {
            text = reader.LocalName();
            if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 8))
            {
                ListLevelHelper.ReadParagraphFormat(docReader, listLevel);
            }
            else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 8))
            {
                CharacterFormat characterFormat = FormatHelper.ReadCharacterFormat(docReader, (NamedStyle)listStyle);
                if (characterFormat.Count > 0)
                {
                    ((WelriTec.Formatting.AttrCollection)characterFormat).CopyTo((WelriTec.Formatting.AttrCollection)listLevel.CharacterFormat);
                }
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private static void ReadPictureBulletLevel(DocumentXmlReader docReader, ListStyle2 listStyle, WelriTec.Documents.ListLevel listLevel)
    {
        AttributeReader reader = docReader.GetReader();
        listLevel.PatternType = WelriTec.Documents.ListPatternType.Bullet;
        // The picture is read into an inline image shape built for the current document.
        ShapeObject shapeObject = new ShapeObject((WelriTec.Interface.IDocument)docReader.GetDocument(), WelriTec.Documents.ShapeType.Image);
        shapeObject.SetShapeAttribute(4097, WelriTec.Documents.TextWrappingStyle.Inline);
        PictureReader.ReadPicture(docReader, shapeObject, WelriTec.Collections.ColumnCollection.DecodeString("ź", 4));
        // The level's text is a single fixed character, and its pattern type is Bullet.
        listLevel.BulletCharacter = new string('\uF0B7', 1);
        string text = null;
        // Only paragraph formatting is read here; a character-format child is skipped like any
        // other element.
        while (reader.ReadChildElement(WelriTec.Collections.ColumnCollection.DecodeString("ź", 4)))
        {
            text = reader.LocalName();
            if (text == WelriTec.Collections.ColumnCollection.DecodeString("ź", 4))
            {
                ListLevelHelper.ReadParagraphFormat(docReader, listLevel);
            }
            else
            {
                reader.Skip();
            }
        }
    }
}
