using System.Collections;
using LanvoDex.General.Paper.Base;

internal class EntryWriter : IRuleApplier
{
    /// <summary>
    /// Writes the entries into the brush's image data
    /// </summary>
    /// <param name="brush">Brush holding the image data</param>
    /// <param name="colorContext">Color context</param>
    /// <param name="entries">Entries to write</param>
    public void Apply(TextureBrush2 brush, ColorContext colorContext, ArrayList entries)
    {
        ICollection items = CollectionUtil.ToCollection(entries);
        if (items.Count == 0)
            return;

        FileFormat format = ImageFormatDetector.DetectFormat(brush.Data);
        INodeCollection nodes = colorContext.GetNodes();
        using (PngImageStream stream = new PngImageStream(brush))
        {
            foreach (EntryItem entry in items)
            {
                entry.Write(stream, format, nodes);
            }
            stream.Complete();
            brush.Data = stream.ToArray();
        }
    }
}
