/// <summary>
/// Keeps a settable ready flag and count alongside a ChartWorkbook that is created on demand.
/// </summary>
internal class StateHolder {
    ChartWorkbook engine;
    bool isReady;
    int count;
    internal bool IsReady {
        get {
            return isReady;
        }
        set {
            isReady = value;
        }
    }
    internal int Count {
        get {
            return count;
        }
        set {
            count = value;
        }
    }
    internal ChartWorkbook Engine {
        get {
            // The workbook is built on the first Engine read, and every later read returns that
            // same instance.
            if (engine == null) {
                engine = new ChartWorkbook();
            }
            return engine;
        }
    }
}
