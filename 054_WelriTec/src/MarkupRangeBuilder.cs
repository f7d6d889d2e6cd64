/// <summary>
/// Builds a MarkupRange from the converter's change list. The range first takes the current dva and
/// dvg values. Then, for each step of dvk, it passes dvc to wkm when both values equal a fixed
/// marker string, and otherwise adds a RangeEntry holding all three values. String == compares by
/// value.
/// </summary>
internal class MarkupRangeBuilder {
    private MarkupRangeBuilder() {
    }

    internal static MarkupRange BuildMarkupRange(ConverterBase converter,
        WelriTec.Documents.Markup.MarkupLevel level) {
        CellRange changes = converter.__ne7f6c011776e8db7cd330b54();
        MarkupRange range = new MarkupRange(converter.__n5feceb66ffc86f38d952786c(), level);
        range.__n6b86b273ff34fce19d6b804e(changes.dva());
        range.__nd4735e3a265e16eee03f5971(changes.dvg());
        while (changes.dvk()) {
            if (changes.dva() == WelriTec.Collections.ColumnCollection.b("ÏɑϞϚФɕKSFϝ", 14)
                && changes.dvg() == WelriTec.Collections.ColumnCollection.b("ÏɑϞϚФɕKSFϝ", 14)) {
                range.wkm(changes.dvc());
            } else {
                range.wko().gni(new RangeEntry(changes.dva(), changes.dvg(), changes.dvc()));
            }
        }

        return range;
    }
}
