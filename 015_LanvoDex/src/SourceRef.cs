/*
 * Records where a CSS item came from, as a source plus row, column and page, and orders such
 * records. Within one source they are ordered by row; across sources each side is traced up
 * through import parents to its indexed source and the indexes are compared, with ties settled by
 * import kind and then by the row from each import's Media. ToString formats row, column and page,
 * adding the source when its Location is not empty.
 */
using System;

internal partial class SourceRef : IComparable<SourceRef> {
    private CssSource source;
    private int page;
    private int row;
    private int column;
    public SourceRef(CssSource source, int row, int column, int page) {
        this.row = row;
        this.column = column;
        this.page = page;
        this.source = source;
    }

    public CssSource Source2() {
        return this.source;
    }

    public int Page2() {
        return this.page;
    }

    public int Row2() {
        return this.row;
    }

    public int Column2() {
        return this.column;
    }

    public static SourceRef Empty() {
        return new SourceRef(CssSource.CreateEmpty(), 0, 0, 0);
    }

    public int CompareTo(SourceRef other) {
        int num;
        // Page and column play no part, so two refs on the same row of one source compare equal.
        if (this.source.Equals(other.source)) {
            num = this.Row2();
            return num.CompareTo(other.Row2());
        }
        IndexedStyleSource indexed = SourceRef.FindIndexed(this.source);
        IndexedStyleSource otherIndexed = SourceRef.FindIndexed(other.source);
        int num2 = indexed.Index();
        int num3 = num2.CompareTo(otherIndexed.Index());
        if (num3 != 0) {
            return num3;
        }
        // On equal indexes a non-import left side always sorts after the right one, and an import
        // sorts before a non-import.
        if (this.source.Kind() != CssSource.SourceType.Import) {
            return 1;
        }
        if (other.source.Kind() != CssSource.SourceType.Import) {
            return -1;
        }
        num = (this.source as ImportSource).Media().Row2();
        return num.CompareTo((other.source as ImportSource).Media().Row2());
    }

    private static IndexedStyleSource FindIndexed(CssSource source) {
        if (source.Kind() == CssSource.SourceType.Indexed) {
            return source as IndexedStyleSource;
        }
        if (source.Kind() != CssSource.SourceType.Import) {
            return null;
        }
        ImportSource derived = source as ImportSource;
        // Climbs import parents until the next parent is indexed, treating each intermediate
        // parent as an ImportSource.
        while (derived.Parent().Kind() != CssSource.SourceType.Indexed) {
            derived = derived.Parent() as ImportSource;
        }
        return derived.Parent() as IndexedStyleSource;
    }

    public override string ToString() {
        int math = 877;
        if (string.IsNullOrEmpty(this.source.Location())) {
            return string.Format(spr3068.xzu("佰侮儲偫凮劲on1偵皮Recult匮催偯丱黮黱dk锯释锯躱钻餟蝡额蜣障甶溦碪釢覙祈礛钁笊崝惣㇫熏䔯ﰿ桅魊", math), this.row, this.column, this.page);
        }
        return string.Format(spr3068.xzu("佰侮儲偫凮劲on1偵皮Recult匮催偯丱黮黱dk锯释锯躱钻餟蝡额蜣障甶溦碪釢覙祈礛钁笊崝惣㇫熏ー橲魦不椯鉯茄圵両砮駑魲縲蟶纛", math), new object[] {
            this.row,
            this.column,
            this.page,
            this.source
        });
    }
}
