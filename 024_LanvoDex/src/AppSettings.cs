/// <summary>
/// Holds one process-wide set of numeric and on/off settings, each exposed as a getter/setter
/// method pair marked SpecialName so the pair acts as a property accessor. The only instance is
/// created when the class is first used and is reached through Instance(), so every caller reads
/// and writes the same fields, with no locking around them.
/// </summary>
internal class AppSettings
{
  /// <summary>
  /// Created eagerly by the static initializer; because the constructor is private, this is the
  /// only instance that can exist.
  /// </summary>
  private static AppSettings instance = new AppSettings();
  private double precision;
  private double limit;
  private double stepSize;
  private double threshold;
  private bool enabled;
  private bool visible;
  private bool active;
  private bool snapping;
  private bool debugMode;
  private double scale;
  private double maxScale;

  /// <summary>
  /// Returns the shared object itself, so a change made by one caller is seen by all others.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static AppSettings Instance()
  {
    return AppSettings.instance;
  }

  /// <summary>
  /// Sets the defaults: all flags on except debugMode, precision 0.01, limit 10, stepSize 2,
  /// threshold 5, scale 1 and maxScale 100.
  /// </summary>
  private AppSettings()
  {
    this.enabled = true;
    this.visible = true;
    this.precision = 0.01;
    this.limit = 10.0;
    this.stepSize = 2.0;
    this.threshold = 5.0;
    this.active = true;
    this.snapping = true;
    this.debugMode = false;
    this.scale = 1.0;
    this.maxScale = 100.0;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double Scale()
  {
    return this.scale;
  }

  /// <summary>
  /// Stores the value as given; nothing here compares it with maxScale or rejects zero or negative
  /// values, so keeping scale in range is left to callers.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public void Scale(double value)
  {
    this.scale = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double MaxScale()
  {
    return this.maxScale;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void MaxScale(double value)
  {
    this.maxScale = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double Precision()
  {
    return this.precision;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Precision(double value)
  {
    this.precision = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double Limit()
  {
    return this.limit;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Limit(double value)
  {
    this.limit = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double StepSize()
  {
    return this.stepSize;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void StepSize(double value)
  {
    this.stepSize = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double Threshold()
  {
    return this.threshold;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Threshold(double value)
  {
    this.threshold = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public bool Enabled()
  {
    return this.enabled;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Enabled(bool value)
  {
    this.enabled = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public bool Visible()
  {
    return this.visible;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Visible(bool value)
  {
    this.visible = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public bool Active()
  {
    return this.active;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Active(bool value)
  {
    this.active = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public bool Snapping()
  {
    return this.snapping;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Snapping(bool value)
  {
    this.snapping = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public bool DebugMode()
  {
    return this.debugMode;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void DebugMode(bool value)
  {
    this.debugMode = value;
  }
}
