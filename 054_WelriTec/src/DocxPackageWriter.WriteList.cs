// Written from its caller (DocxPackageWriter.WriteParagraphFormat: the paragraph's list, or its revised list on the
// revision pass): WriteList and the revision-aware WriteListStyle as the out rendering DocxPackageWriter.ParagraphFormat.cs
// has them (.56.cs WriteListProperties the same); Styles.cjl there is Styles.Insert, the name the built WriteListFormat (.54.3) uses.
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter
{
    private void WriteList(ListFormat list, bool isRevision)
    {
        if (list.ListType != ListType.NoList && list.HasKey(1))
        {
            WriteListStyle(list, isRevision);
            return;
        }

        if (list.IsEmptyList)
        {
            WriteOptionalValues(0, 0);
        }
    }

    private void WriteListStyle(ListFormat list, bool isRevision)
    {
        int key = 6;
        string parastyleName = null;
        Style defaultParaStyle = null;

        if (list.CurrentListStyle.IsBuiltInStyle && list.OwnerParagraph != null)
        {
            ParagraphFormat curParaFormat = list.OwnerParagraph.Format;
            defaultParaStyle = list.OwnerParagraph.ParaStyle;

            if (isRevision)
            {
                curParaFormat = curParaFormat.FormatRevision.abui() as ParagraphFormat;
                defaultParaStyle = curParaFormat.BaseFormat != null
                    ? curParaFormat.BaseFormat.OwnerBase as ParagraphStyle
                    : null;
            }

            parastyleName = defaultParaStyle != null ? defaultParaStyle.Name : null;
        }

        int listId = GetListIdentifier(list);

        if (parastyleName == null || list.OwnerParagraph.Format.HasListReference)
        {
            WriteOptionalValues(listId, list.ListLevelNumber);
            return;
        }

        Document doc = list.OwnerParagraph.Document;
        ParagraphStyle autoGenStyle = defaultParaStyle as ParagraphStyle;

        if (autoGenStyle.ListIndex != -1)
        {
            return;
        }

        ListStyle listStyle = list.OwnerParagraph.Document.ListStyles.FindByName(list.CustomStyleName);
        autoGenStyle.ListIndex = listId;
        doc.Styles.Insert(autoGenStyle);

        if (listStyle.Levels.Count > 1)
        {
            autoGenStyle.ListLevel = list.ListLevelNumber;
        }

        parastyleName = parastyleName.Replace(BookmarkStart.b("", key), "");
        listStyle.Levels[list.ListLevelNumber].ParaStyleName = parastyleName;
    }
}
