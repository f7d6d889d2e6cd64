/*
 * Keyword property for table layout built on WordsParser, which yields KeywordValue<TableLayout>
 * values; this class supplies the property type, an empty instance through the private
 * constructor, and Auto as the initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TableLayoutProperty : WordsParser<TableLayout> {
    internal TableLayoutProperty(TokenReader word, IList<TokenReader> words) : base(PropertyType.TableLayout, word, words) {
    }
    internal TableLayoutProperty(TableLayout word) : base(PropertyType.TableLayout, word) {
    }
    private TableLayoutProperty() {
    }
    protected override TypedProperty<KeywordValue<TableLayout>> CreateEmpty() {

        return new TableLayoutProperty();
    }
    public static TableLayoutProperty Initial() {
        return new TableLayoutProperty(TableLayout.Auto);
    }
}
