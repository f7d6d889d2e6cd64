/*
 * Holds the settings of a picture shape: size percentages, crop edges, spacing, scale, color mode,
 * name and outline color, on top of the alignment inherited from ShapeAlignmentBase. Accessors
 * store and return values without checking, except the two explicit-size getters, which hide the
 * default.
 */
using System;
using Color = System.Drawing.Color;

[CLSCompliant(false)]
internal class PictureFormat : ShapeAlignmentBase
{
	/// <summary>
	/// Both size percentages start at 50, the value the explicit getters treat as unset.
	/// </summary>
	private float widthPercent = 50f;

	private float heightPercent = 50f;

	private WelriTec.Documents.PictureColor pictureColor;

	private string pictureName;

	private float cropLeft;

	private float cropTop;

	private float cropRight;

	private float cropBottom;

	private Color outlineColor;

	/// <summary>
	/// Spacing on both axes starts at 9; crops and scales start at 0.
	/// </summary>
	private float horizontalSpacing = 9f;

	private float verticalSpacing = 9f;

	private float scaleX;

	private float scaleY;

	internal PictureFormat()
	{
	}

	internal float GetWidthPercent()
	{
		return widthPercent;
	}

	internal void SetWidthPercent(float value)
	{
		widthPercent = value;
	}

	/// <summary>
	/// Gives 0 when the width is exactly the default 50, otherwise the stored value: 50 returns 0,
	/// 75 returns 75. The comparison is exact, so 50.0001 counts as set.
	/// </summary>
	internal float GetExplicitWidth()
	{
		if (widthPercent == 50f)
		{
			return 0f;
		}
		return widthPercent;
	}

	internal float GetHeightPercent()
	{
		return heightPercent;
	}

	internal void SetHeightPercent(float value)
	{
		heightPercent = value;
	}

	/// <summary>
	/// Same rule as the width: exactly 50 becomes 0.
	/// </summary>
	internal float GetExplicitHeight()
	{
		if (heightPercent == 50f)
		{
			return 0f;
		}
		return heightPercent;
	}

	internal WelriTec.Documents.PictureColor GetPictureColor()
	{
		return pictureColor;
	}

	internal void SetPictureColor(WelriTec.Documents.PictureColor value)
	{
		pictureColor = value;
	}

	internal string GetPictureName()
	{
		return pictureName;
	}

	internal void SetPictureName(string value)
	{
		pictureName = value;
	}

	internal float GetCropLeft()
	{
		return cropLeft;
	}

	internal void SetCropLeft(float value)
	{
		cropLeft = value;
	}

	internal float GetCropTop()
	{
		return cropTop;
	}

	internal void SetCropTop(float value)
	{
		cropTop = value;
	}

	internal float GetCropRight()
	{
		return cropRight;
	}

	internal void SetCropRight(float value)
	{
		cropRight = value;
	}

	internal float GetCropBottom()
	{
		return cropBottom;
	}

	internal void SetCropBottom(float value)
	{
		cropBottom = value;
	}

	public float GetHorizontalSpacing()
	{
		return horizontalSpacing;
	}

	public void SetHorizontalSpacing(float value)
	{
		horizontalSpacing = value;
	}

	public float GetScaleX()
	{
		return scaleX;
	}

	public void SetScaleX(float value)
	{
		scaleX = value;
	}

	public float GetVerticalSpacing()
	{
		return verticalSpacing;
	}

	public void SetVerticalSpacing(float value)
	{
		verticalSpacing = value;
	}

	public float GetScaleY()
	{
		return scaleY;
	}

	public void SetScaleY(float value)
	{
		scaleY = value;
	}

	internal Color GetOutlineColor()
	{
		return outlineColor;
	}

	internal void SetOutlineColor(Color value)
	{
		outlineColor = value;
	}
}
