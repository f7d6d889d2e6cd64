// CSS keyword set Display, with the members its callers name (order as in DisplayConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Display
    {
        Inline,
        Block,
        ListItem,
        InlineBlock,
        RunIn,
        Compact,
        Table,
        InlineTable,
        TableRowGroup,
        TableHeaderGroup,
        TableFooterGroup,
        TableRow,
        TableColumnGroup,
        TableColumn,
        TableCell,
        TableCaption,
        Ruby,
        RubyBase,
        RubyText,
        RubyBaseGroup,
        RubyTextGroup,
        None,
        Grid,
        InlineGrid
    }
}
