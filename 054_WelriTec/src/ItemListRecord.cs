/*
 * Wraps an item collection as a binary record. The item count is kept in fpw().tie() and the items
 * follow it. ToString lists each item's id, category and state.
 */
using System.IO;
using System.Text;

#pragma warning disable CS0109
internal partial class ItemListRecord : BinaryRecord4
{
    internal ItemListRecord() : this(false)
    {
    }
    internal ItemCollection Items
    {
        get
        {
            return rdh;
        }
    }
    /// <summary>
    /// Reads the items using the value from fpw().tie(), which Serialize sets to the item count, so
    /// that value must be in place before this runs.
    /// </summary>
    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        rdh.qbg();
        rdh.qbk(reader, fpw().tie());
    }
    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        // Stores the count first so Deserialize knows how many items to read.
        fpw().tie(rdh.qbc());
        rdh.qbk(writer);
    }
    public override string ToString()
    {
        int num = 16;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(base.ToString());
        stringBuilder.Append(WelriTec.BookmarkStart.b("", num));
        for (int index = 0; index < rdh.qbc(); index++)
        {
            // Each item is reached through qbg(index) and must be a RangeBase, or the cast throws.
            RangeBase val = (RangeBase)rdh.qbd(rdh.qbg(index));
            string state = val.IsActive()
                ? WelriTec.BookmarkStart.b("", num)
                : WelriTec.BookmarkStart.b("", num);
            stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("BookmarkProperty({0}) :", num), val.Id(), val.Category(), state);
            int id = val.Id();
            // Ids 511, 831 and 959 also print the category as a Rights, Features or RenderFlags
            // value, with 959 passing through uint first; other ids get only the generic line.
            if (id == 511)
            {
                stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", num), (Rights)val.Category());
            }
            else if (id == 831)
            {
                stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", num), (Features)val.Category());
            }
            else if (id == 959)
            {
                stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", num), (RenderFlags)(uint)val.Category());
            }
            stringBuilder.Append(WelriTec.BookmarkStart.b("", num));
        }
        return stringBuilder.ToString();
    }
}
#pragma warning restore CS0109
