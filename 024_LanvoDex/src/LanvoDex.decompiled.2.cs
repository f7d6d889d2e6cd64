/*
 * Holds four small classes: a file specification that keeps its path either resolved to a full
 * path or as given and writes the formatted path into its dictionary on save, two color transforms
 * that each return a new color, and a stack operator that compares two popped values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;

internal class FilePathSpecification : PdfFileSpecificationBase
{
	private string resolvedPath;

	private PdfFilePathType pathType;

	public FilePathSpecification(string fileName, PdfFilePathType pathType)
		: base(fileName)
	{
		// The field is set to empty first because the FileName setter below leaves it unchanged
		// when pathType is neither Absolute nor Relative.
		resolvedPath = string.Empty;
		this.pathType = pathType;
		FileName = fileName;
	}

	public override string FileName
	{
		get
		{
			return resolvedPath;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("\u0010\u000b\u0017\u001e\u000e\u001c4:75srlrhyq", 5));
			}
			if (value.Length == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("\u0010\u000b\u0017\u001e\u000e\u001c4:75srlrhyq", 5));
			}
			// Absolute resolves against the current directory, so "a.pdf" becomes a full path,
			// while Relative stores the text exactly as given.
			if (pathType == PdfFilePathType.Absolute)
			{
				resolvedPath = Path.GetFullPath(value);
			}
			else if (pathType == PdfFilePathType.Relative)
			{
				resolvedPath = value;
			}
		}
	}

	protected override void Save()
	{
		bool isRelative = pathType == PdfFilePathType.Relative;
		string formattedName = FormatFileName(FileName, isRelative);
		Dictionary.ᜁ(PdfNamedAction.b("e\u000f}", 18), new sprᮩ(formattedName));
	}
}
internal class HueRotateTransform : sprᬳ
{
	private ahq rotation;

	public ahq Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}

	public override ArgbColor ᜀ(ArgbColor color)
	{
		sprេ hslColor = new sprេ(color);
		// The rotation is scaled by 1/360, so 90 passes 0.25.
		hslColor.ᜂ(Rotation.ᜂ() / 360.0);
		return new ArgbColor(color.ᜁ(), hslColor.ᜁ());
	}

	public override sprᮙ ᜆ()
	{
		HueRotateTransform obj = new HueRotateTransform();
		obj.Rotation = Rotation;
		return obj;
	}
}
internal class AlphaOffsetTransform : ColorTransformBase
{
	public override ArgbColor Transform(ArgbColor color)
	{
		return new ArgbColor(color.ᜁ() + ColorConverter.ᜂ(255.0 * ᜂ().ᜀ()), color);
	}

	protected override ColorTransformBase Create()
	{
		return new AlphaOffsetTransform();
	}
}
internal class LessOrEqualOperator : au, at
{
	public override void ᜀ(Stack<object> stack)
	{
		// The first pop is the right operand: pushing 2 then 3 yields 2 <= 3, which is true.
		double d = ᜀ(stack.Pop());
		double first = ᜀ(stack.Pop());
		stack.Push(first <= d);
	}
}
