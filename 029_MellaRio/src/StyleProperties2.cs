/// <summary>
/// Reads and writes settings of a drawing object, held in the property set that
/// owner.Context.aubf() returns; each call fetches that set again and keeps no copy. The two flags
/// are read with GetBool on id 191 at index 1 or 3 and default to false. Only setting the first
/// flag calls owner.Bind(CellFlags.TextMargins) before the write. Four lengths are stored as
/// integer properties 129 to 132 in EMUs and exposed in points: getters divide by
/// ExcelConstants.EmusPerPoint, and setters multiply, add 0.5 and truncate, which rounds
/// non-negative values to the nearest unit. Unset values default to 7.2 points for 129 and 131, and
/// 3.6 points for 130 and 132.
/// </summary>
internal class StyleProperties2
{
	private DrawingObject owner;

	internal StyleProperties2(DrawingObject drawingObject)
	{
		owner = drawingObject;
	}

	internal PropertySet2 GetFormat()
	{
		return owner.Context.aubf();
	}

	public bool FlagOne()
	{
			return GetFormat().GetBool(191, 1, false);
		}

	public void FlagOne(bool value)
	{
			owner.Bind(CellFlags.TextMargins);
			GetFormat().SetBool(191, 1, value);
		}

	public bool FlagThree()
	{
			return GetFormat().GetBool(191, 3, false);
		}

	public void FlagThree(bool value)
	{
			GetFormat().SetBool(191, 3, value);
		}

	internal int WidthRaw()
	{
			return GetFormat().GetInt(129, (int)(7.2 * ExcelConstants.EmusPerPoint + 0.5));
		}

	internal void WidthRaw(int value)
	{
			GetFormat().Set(129, PropertyKind.Integer, value);
		}

	public double Width()
	{
			return WidthRaw() / ExcelConstants.EmusPerPoint;
		}

	public void Width(double value)
	{
			WidthRaw((int)(value * ExcelConstants.EmusPerPoint + 0.5));
		}

	internal int HeightRaw()
	{
			return GetFormat().GetInt(131, (int)(7.2 * ExcelConstants.EmusPerPoint + 0.5));
		}

	internal void HeightRaw(int value)
	{
			GetFormat().Set(131, PropertyKind.Integer, value);
		}

	public double Height()
	{
			return HeightRaw() / ExcelConstants.EmusPerPoint;
		}

	public void Height(double value)
	{
			HeightRaw((int)(value * ExcelConstants.EmusPerPoint + 0.5));
		}

	internal int SpacingRaw()
	{
			return GetFormat().GetInt(130, (int)(3.6 * ExcelConstants.EmusPerPoint + 0.5));
		}

	internal void SpacingRaw(int value)
	{
			GetFormat().Set(130, PropertyKind.Integer, value);
		}

	public double Spacing()
	{
			return SpacingRaw() / ExcelConstants.EmusPerPoint;
		}

	public void Spacing(double value)
	{
			SpacingRaw((int)(value * ExcelConstants.EmusPerPoint + 0.5));
		}

	internal int PaddingRaw()
	{
			return GetFormat().GetInt(132, (int)(3.6 * ExcelConstants.EmusPerPoint + 0.5));
		}

	internal void PaddingRaw(int value)
	{
			GetFormat().Set(132, PropertyKind.Integer, value);
		}

	public double Padding()
	{
			return PaddingRaw() / ExcelConstants.EmusPerPoint;
		}

	public void Padding(double value)
	{
			PaddingRaw((int)(value * ExcelConstants.EmusPerPoint + 0.5));
		}
}
