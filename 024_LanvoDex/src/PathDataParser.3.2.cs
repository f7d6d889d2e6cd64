/*
 * Turns a path data string into a sized document item, and collects named action records into
 * fontTable. GetTransformedBounds parses the data into an element tree, then makes four passes
 * over its root in a fixed order: WriteActionTree, ResolveActionEntries, CollectActionText and
 * MeasureContent. MeasureContent may set the size through its ref argument. Any dimension still
 * zero is then taken from the content's computed bounds.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PathDataParser
{
    public PathDataParser()
    {
    }

    public PathDataParser(DocumentContext context)
    {
        documentContext = context;
    }

    private void ReadActionEntries(ContentNode node)
    {
        ActionRecord record = new ActionRecord();
        // Each child yields at most the record's name and value, or one key/value pair, depending
        // on its node name.
        foreach (DictionaryEntry entry in node.Children)
        {
            ContentNode child = (ContentNode)entry.Value;
            if (child.Name == "")
            {
                if (child.Properties.ContainsKey(""))
                {
                    record.Name = child.Properties[""].ToString();
                }
                if (child.Properties.ContainsKey(""))
                {
                    record.Value = child.Properties[""].ToString();
                }
            }
            if (child.Name == "" || child.Name == "")
            {
                string key = "";
                string value = "";
                if (child.Properties.ContainsKey(""))
                {
                    key = child.Properties[""].ToString();
                }
                if (child.Properties.ContainsKey(""))
                {
                    value = child.Properties[""].ToString();
                }
                if (child.Name == "")
                {
                    key = "";
                }
                // Pairs with an empty key are skipped, and for a repeated key the first value is
                // kept.
                if (!string.IsNullOrEmpty(key) && !record.Entries.ContainsKey(key))
                {
                    record.Entries.Add(key, value);
                }
            }
        }
        // A record without a name is never stored.
        if (!string.IsNullOrEmpty(record.Name))
        {
            fontTable.Add(record.Name, record);
        }
    }

    internal DocumentItem GetTransformedBounds(string data)
    {
        ElementNode element = DestinationParser.Parse(data);
        WriteActionTree(element.Root, false);
        ContentStream2 content = new ContentStream2();
        SizeF size = new SizeF(0f, 0f);
        ResolveActionEntries(element.Root, size, false);
        CollectActionText(element.Root);
        MeasureContent(element.Root, content, ref size);
        // Only the dimensions that are still zero are replaced. Right and Bottom measure from the
        // origin, so bounds starting at x 10 with width 50 give a width of 60.
        if (size.Width == 0f || size.Height == 0f)
        {
            BoundsCalculator calculator = new BoundsCalculator();
            RectangleF bounds = calculator.Calculate(content);
            if (size.Width == 0f)
            {
                size.Width = bounds.Right;
            }
            if (size.Height == 0f)
            {
                size.Height = bounds.Bottom;
            }
        }
        DocumentItem item = new DocumentItem(size.Width, size.Height);
        // A null transform is replaced with a new Matrix3 so that Multiply has a matrix to act on.
        if (Matrix3.AreEqual(content.GetTransform(), null))
        {
            content.SetTransform(new Matrix3());
        }
        // Read as a standard affine matrix, this maps y to height minus y, flipping the vertical
        // axis. With a height of 100, y 20 becomes 80.
        content.GetTransform().Multiply(new Matrix3(1f, 0f, 0f, -1f, 0f, size.Height), MatrixOrder.Prepend);
        item.Add(content);
        return item;
    }
}
