/// <summary>
/// Plain data holder with one float Scale and sixteen short fields, Metric01 through Metric16. All
/// are public fields with no methods, so they stay zero until callers set them.
/// </summary>
internal class TextMetricsBlock
  {
    public float Scale;
    public short Metric01;
    public short Metric02;
    public short Metric03;
    public short Metric04;
    public short Metric05;
    public short Metric06;
    public short Metric07;
    public short Metric08;
    public short Metric09;
    public short Metric10;
    public short Metric11;
    public short Metric12;
    public short Metric13;
    public short Metric14;
    public short Metric15;
    public short Metric16;
  }
