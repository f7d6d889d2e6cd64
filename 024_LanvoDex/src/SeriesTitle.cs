/*
 * Holds a chart title's content as plain text, as a StringReference, or as rich text. Setting Text
 * or RichText records which kind was set in TextType. GetDisplayText flattens whichever form is
 * present into a plain string, preferring rich text when it is set.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class SeriesTitle
{
    private String text;
    private CollectionSettings richText;
    private StringReference stringRef;
    private DmlChartTxType textType;

    public DmlChartTxType TextType
    {
        get { return textType; }
    }

    public StringReference StringRef
    {
        get { return stringRef; }
        set { stringRef = value; }
    }

    /// <summary>
    /// If StringHelper.zoy rejects the stored text and a reference exists whose first cached entry
    /// is not null, that entry's text is read, cached into the text field and returned. TextType is
    /// left unchanged.
    /// </summary>
    public String Text
    {
        get
        {
            if (StringHelper.zoy(text))
                return text;
            if (stringRef == null)
                return text;
            if (stringRef.aldk().aevu()[0] == null)
                return text;
            text = ((ChartLabel)stringRef.aldk().aevu()[0]).__nd4735e3a265e16eee03f5971();
            return text;
        }
        set
        {
            textType = DmlChartTxType.SeriesText;
            text = value;
        }
    }

    public CollectionSettings RichText
    {
        get { return richText; }
        set
        {
            textType = DmlChartTxType.ChartText;
            richText = value;
        }
    }

    /// <summary>
    /// Concatenates only NameItem entries of every run in order and skips other entry kinds. It
    /// falls back to Text when no rich text is set.
    /// </summary>
    internal String GetDisplayText()
    {
        if (RichText != null)
        {
            StringBuilder sb = new StringBuilder();
            foreach (CollectionEntry run in RichText.agbu())
            {
                foreach (EntryBase content in run.quj())
                {
                    if (content is NameItem)
                    {
                        sb.Append(((NameItem)content).izh());
                    }
                }
            }
            return sb.ToString();
        }
        else
            return Text;
    }

}
