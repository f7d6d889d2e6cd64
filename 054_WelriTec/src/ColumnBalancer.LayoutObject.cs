using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class ColumnBalancer : LayoutBase
{
    protected virtual LayoutBase LayoutObject()
    {
        while (true)
        {
            LayoutElement2 item = BuildFieldTextRange;
            htz = item;
            if (item == null)
            {
                hub = true;
                return null;
            }

            if (item.GetLayoutInfo() != null && (item.GetLayoutInfo() as LayoutInfo).IsSkipped()
                && !(PeekNextItem() is Table && (PeekNextItem() as Table).TableFormat.WrapTextAround))
            {
                if (MoveNextFrame())
                {
                    continue;
                }
                hub = true;
                return null;
            }

            Field field = item as Field;
            if (field != null && field.Type == FieldType.FieldHyperlink && field.NextSibling is FieldMark
                && (field.NextSibling as FieldMark).Type == FieldMarkType.FieldEnd)
            {
                if (MoveNextFrame())
                {
                    continue;
                }
                hub = true;
                return null;
            }

            if (field != null && field.Type == FieldType.FieldNumPages && field.NextSibling is FieldMark
                && (field.NextSibling as FieldMark).Type == default(FieldMarkType)
                && field.NextSibling.NextSibling is TextRange
                && field.NextSibling.NextSibling.NextSibling is FieldMark
                && (field.NextSibling.NextSibling.NextSibling as FieldMark).Type == FieldMarkType.FieldEnd
                && !field.IsLocked)
            {
                TextRange pageText = field.NextSibling.NextSibling as TextRange;
                string year = pageText.Text;
                if (year.Length < 4)
                {
                    pageText.Text = year.PadRight(3, '0');
                }
                else
                {
                    pageText.Text = year.Substring(0, 3);
                }
            }

            ShapeObject2 shape = item as ShapeObject2;
            if (shape != null && shape.DocumentObjectType == DocumentObjectType.TextBox)
            {
                foreach (object shapeTextBox in shape.TextBoxes())
                {
                    (shapeTextBox as ParagraphBase).SetOwner(shape.OwnerBase);
                    return LayoutBase.ejl(shapeTextBox as LayoutElement2, eix, eiw.hvg());
                }
            }

            PictureParagraph xmlItem = item as PictureParagraph;
            if (xmlItem != null && xmlItem.Picture != null && xmlItem.Shape == null)
            {
                Paragraph interParagraph = xmlItem.OwnerParagraph;
                item = xmlItem.Picture;
                (item as DocPicture).SetOwner(interParagraph);
            }

            LayoutParagraph(item);

            Paragraph paragraph = item as Paragraph;
            if (paragraph != null)
            {
                bool htzisHidden = false;
                bool hasFrame = false;
                if (paragraph.BreakCharacterFormat != null)
                {
                    htzisHidden = paragraph.BreakCharacterFormat.Hidden;
                    hasFrame = paragraph.HasOnlyHiddenText();
                }

                if (!IsFloatingFrameParagraph(paragraph))
                {
                    ParagraphLayoutInfo partTemp = item.GetLayoutInfo() as ParagraphLayoutInfo;
                    RectangleF newHvpms = eiw.hvp();
                    partTemp.cdm(newHvpms.Y);
                }
                else
                {
                    RectangleF objSize = this.CalculateBounds(paragraph, eiw.hvp());
                    ParagraphLayoutInfo partTemp = item.GetLayoutInfo() as ParagraphLayoutInfo;
                    partTemp.cdm(objSize.Y);
                    partTemp.cdo(objSize.X);
                }

                bool skipParagraph = htzisHidden && hasFrame && !eje().GetPdfParameters().IsHidden
                    && !(PeekNextItem() is Table && (PeekNextItem() as Table).TableFormat.WrapTextAround);
                if (skipParagraph || eiw.hvp().Width - paragraph.Format.LeftIndent < 0f)
                {
                    if (MoveNextFrame())
                    {
                        continue;
                    }
                    hub = true;
                    return null;
                }
            }

            Table table = item as Table;
            if (table != null && IsStandaloneTable(table))
            {
                this.CalculateBounds(table, eiw.hvp());
            }

            TextRange textRange = item as TextRange;
            if (textRange != null)
            {
                bool isHidden = false;
                if (textRange.CharacterFormat != null)
                {
                    bool isNoProof = textRange.CharacterFormat.IsNoProof;
                    bool isWebHidden = textRange.CharacterFormat.IsWebHidden;
                    if (!(item is TextFormField))
                    {
                        isHidden = textRange.CharacterFormat.Hidden;
                    }
                    else if (textRange.CharacterFormat.Hidden)
                    {
                        isHidden = true;
                    }
                    else
                    {
                        TextFormField formField = item as TextFormField;
                        isHidden = formField.TextRange != null && formField.TextRange.CharacterFormat.Hidden;
                    }
                }

                if (isHidden && !eje().GetPdfParameters().IsHidden)
                {
                    if (MoveNextFrame())
                    {
                        continue;
                    }
                    hub = true;
                    Paragraph emptyParagraph = textRange.OwnerEmptyParagraph != null ? textRange.OwnerEmptyParagraph : textRange.OwnerParagraph;
                    if (emptyParagraph != null && emptyParagraph.NextSibling is Table
                        && (emptyParagraph.NextSibling as Table).TableFormat.WrapTextAround)
                    {
                        return LayoutBase.ejl(item, eix, eiw.hvi());
                    }
                    return null;
                }

                if (textRange.OwnerParagraph == null)
                {
                    (item.GetLayoutInfo() as LayoutInfo).HasFixedHeight = ejc().HasFixedHeight;
                }
                else
                {
                    (item.GetLayoutInfo() as LayoutInfo).HasFixedHeight = (((LayoutElement2)textRange.OwnerParagraph).GetLayoutInfo() as LayoutInfo).HasFixedHeight;
                }
            }

#if WELRITEC_UNSETTLED_FIELDSEPARATORNODE // the type FieldSeparatorNode is held nowhere (twin BodyLayouter.4:154 names it FloatingShape, a data class, not an item); no built object is of it
            if (item is ShapeObject2 || item is FieldSeparatorNode || item is GroupedShapeObject || item is PictureParagraph)
#else
            if (item is ShapeObject2 || item is GroupedShapeObject || item is PictureParagraph)
#endif
            {
                return LayoutBase.ejl(item, eix, eiw.hvg(), ejk());
            }

            TextBox textBox = item as TextBox;
            if (textBox == null || textBox.Format.ShapeTypeId == 202 || textBox.ShapeInfo == null)
            {
                return LayoutBase.ejl(item, eix, eiw.hvi());
            }

            textBox.ShapeInfo.SetOwner(textBox.Owner);
            textBox.ShapeInfo.ParentContainer = textBox;
            return LayoutBase.ejl(textBox.ShapeInfo, eix, eiw.hvg(), ejk());
        }
    }

    private void LayoutParagraph(LayoutElement2 A_0)
    {
        if (A_0 is Paragraph)
        {
            (A_0.GetLayoutInfo() as ParagraphLayoutInfo).SetSplit(true);
            if (!IsFloatingFrameParagraph(A_0 as Paragraph))
            {
                ParagraphLayoutInfo partTemp = A_0.GetLayoutInfo() as ParagraphLayoutInfo;
                RectangleF newHvpms = eiw.hvp();
                partTemp.cdm(newHvpms.Y);
            }
            else
            {
                RectangleF objSize = this.CalculateBounds((A_0 as Paragraph), eiw.hvp());
                (A_0.GetLayoutInfo() as ParagraphLayoutInfo).cdm(objSize.Y);
            }
        }

        ChildWindow window = A_0 as ChildWindow;
        if (window == null || !(window.Parent is Paragraph))
        {
            return;
        }

        Paragraph paragraph = window.Parent as Paragraph;
        int num = paragraph.ChildObjects.Count;
        if (num > window.Count2
            && paragraph.ChildObjects[num - 1 - window.Count2].DocumentObjectType.ToString() == ClipboardData.b("hbmnnlgmdg", 12))
        {
            DocumentObject temp = paragraph.ChildObjects[num - 1 - window.Count2];
            Break textPartTemp = temp as Break;
            if (textPartTemp.BreakType == default(BreakType) || textPartTemp.BreakType == BreakType.ColumnBreak)
            {
                ParagraphLayoutInfo p29hvazf = paragraph.LayoutInfo as ParagraphLayoutInfo;
                RectangleF newHvpms = eiw.hvp();
                p29hvazf.cdm(newHvpms.Y);
            }
            return;
        }

        if (eje().GetActiveItem().vkc().Count == 2)
        {
            float remainLength = (paragraph.LayoutInfo as ParagraphLayoutInfo).cdl();
            RectangleF newHvpms = eiw.hvp();
            if (remainLength > newHvpms.Y)
            {
                ParagraphLayoutInfo p29hvazf = paragraph.LayoutInfo as ParagraphLayoutInfo;
                RectangleF newHvpms2 = eiw.hvp();
                p29hvazf.cdm(newHvpms2.Y);
            }
        }
    }

    protected virtual void LayoutRemainingItems(LayoutBase A_0)
    {
        eiy = A_0.ejj();
        if (TrySplitLastElement())
        {
            return;
        }

        if (!hub)
        {
            eip = LayoutState.NotFitted;
            return;
        }

        CreateLayoutArea(BuildFieldTextRange);
        ParagraphLayoutInfo b17hv334 = ejc() as ParagraphLayoutInfo;
        if (b17hv334 != null)
        {
            UpdateBreakState(A_0, b17hv334);
        }

        eip = LayoutState.Splitted;
    }

    private bool IsBreakInCell(LayoutElement2 A_0)
    {
        if (A_0 is Break)
        {
            Break obj = A_0 as Break;
            if (obj.OwnerParagraph != null && obj.OwnerParagraph.IsInCell)
            {
                return true;
            }
        }

        return false;
    }

    private void AttachFloatingObjects(LayoutBlock A_0, bool attachToCurrent)
    {
        foreach (LayoutBlock rc in A_0.Children())
        {
            bool isFloating = false;
            if (rc.Owner() is Table && (rc.Owner() as Table).IsTextBox)
            {
                isFloating = (rc.Owner() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                    || (rc.Owner() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText;
            }

            if (!isFloating && rc.Owner() is DocPicture)
            {
                isFloating = (rc.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.InFrontOfText
                    || (rc.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Behind;
            }

            if (!isFloating)
            {
                AttachFloatingObjects(rc, attachToCurrent);
            }
            else if (attachToCurrent)
            {
                eje().GetActiveItem().RemovePending(rc);
                eje().GetActiveItem().Detach(rc);
            }
            else
            {
                eje().GetLayoutItems()[eje().GetLayoutItems().Count - 2].RemovePending(rc);
                eje().GetLayoutItems()[eje().GetLayoutItems().Count - 2].Detach(rc);
            }
        }
    }
}
