/// <summary>
/// Layout state of a table: a settable width and settable cell widths, a read-only height, the
/// header row count and default-cell flags, spacing and padding as doubles beside the float sizes,
/// settable split and header-valid flags, and its positioning.
/// </summary>
internal interface ITableLayout {
    float Width {
        get;
        set;
    }
    float Height {
        get;
    }
    float[] CellsWidth {
        get;
        set;
    }
    int HeadersRowCount {
        get;
    }
    bool[] IsDefaultCells {
        get;
    }
    double CellSpacings {
        get;
    }
    double CellPaddings {
        get;
    }
    bool IsSplitted {
        get;
        set;
    }
    bool IsSplitFirstRow {
        get;
        set;
    }
    bool UseAbsolutePosition {
        get;
    }
    bool IsHeaderValid {
        get;
        set;
    }
    bool IsFrame {
        get;
    }
    WelriTec.Formatting.RowFormat.TablePositioning TablePosition {
        get;
    }

}
