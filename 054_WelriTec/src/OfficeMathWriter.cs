/*
 * Turns an OfficeMath object into nested records on the Writer inherited from WriterBase, opening
 * one numbered WriteScope per element. WriteMathObject switches on the object's kind and hands it
 * to a per-kind writer. That writer usually puts a properties block in one scope through a *Parts
 * method, then a children block in another scope through WriteMathChildren. Most *Parts methods
 * end in WriteRunProperties, which writes any revision and passes character formatting to the
 * shared DocumentFormatWriter. Scopes nest in the order they are opened, so the order of calls
 * sets the layout of the output.
 */
using System;
using WelriTec;
using WelriTec.Fields.OMath;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// Every value writer sends its value to index SmallIndexes.Zero unless it says otherwise. Byte
/// codes go through method_80, bools through method_81, ints through method_83 and strings through
/// method_88. The scope that encloses a value is what tells one value from another.
/// </summary>
internal class OfficeMathWriter : WriterBase
{
	#region 变量
	/// <summary>
	/// This is the same DocumentFormatWriter that the constructor passes to the base class. It is
	/// kept so that WriteRunProperties can call WriteCharacterFormat on it.
	/// </summary>
	private DocumentFormatWriter documentWriter;
	#endregion

	#region 构造函数
    /// <summary>
    /// The document and writer are passed by ref straight to the base constructor. recordType
    /// defaults to 9 and is only forwarded there.
    /// </summary>
    public OfficeMathWriter(DocumentFormatWriter documentFormatWriter, ref Document document, byte recordType = 9)
        : base(ref documentFormatWriter, ref document, recordType)
    {
        this.documentWriter = documentFormatWriter;
    }
	#endregion

	#region 公开方法
	internal void WriteMathObject(OfficeMath officeMath)
	{
		// Each case wraps its writer in a using block, so the scope is disposed when the block
		// exits, even if an exception is thrown. A kind that has no case here opens no scope and
		// writes nothing.
		switch (officeMath.MathObject.MathObjectType)
		{
            case MathObjectKind.const_0:
                {
                    using (new WriteScope(ref Writer, 37))
                    {
                        WriteMathChildren(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_1:
                {
                    using (new WriteScope(ref Writer, 38))
                    {
                    }
                    break;
                }
            case MathObjectKind.const_2:
                {
                    // A run goes in scope 0, and WriteRunObject adds scopes 1 and 13 inside it.
                    using (new WriteScope(ref Writer, 0))
                    {
                        WriteRunObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_3:
                {
                    using (new WriteScope(ref Writer, 3))
                    {
                        WriteFractionObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_4:
                {
                    using (new WriteScope(ref Writer, 5))
                    {
                        WriteRadicalObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_5:
                {
                    using (new WriteScope(ref Writer, 7))
                    {
                        WriteDelimiterObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_6:
                {
                    using (new WriteScope(ref Writer, 11))
                    {
                        WriteNaryObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_9:
                {
                    using (new WriteScope(ref Writer, 14))
                    {
                        WriteAccentObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_10:
                {
                    using (new WriteScope(ref Writer, 17))
                    {
                        WriteBorderBoxObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_13:
                {
                    using (new WriteScope(ref Writer, 19))
                    {
                        WriteGroupCharObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_15:
                {
                    using (new WriteScope(ref Writer, 21))
                    {
                        WriteBoxObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_17:
                {
                    using (new WriteScope(ref Writer, 24))
                    {
                        WriteEquationObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_18:
                {
                    using (new WriteScope(ref Writer, 26))
                    {
                        WriteFunctionObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_19:
                {
                    using (new WriteScope(ref Writer, 28))
                    {
                        WriteMatrixObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_21:
                {
                    using (new WriteScope(ref Writer, 34))
                    {
                        WriteSpacerObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_22:
                {
                    using (new WriteScope(ref Writer, 40))
                    {
                        ClearSubSupParts(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_23:
                {
                    using (new WriteScope(ref Writer, 43))
                    {
                        ClearGlyphState(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_26:
                {
                    using (new WriteScope(ref Writer, 47))
                    {
                        ClearStyleObject(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_27:
                {
                    using (new WriteScope(ref Writer, 49))
                    {
                        ClearFormatState(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_28:
                {
                    using (new WriteScope(ref Writer, 51))
                    {
                        ClearGlyphState(officeMath);
                    }
                    break;
                }
            case MathObjectKind.const_29:
                {
                    using (new WriteScope(ref Writer, 53))
                    {
                        ClearLimitState(officeMath);
                    }
                    break;
                }
		}
	}
	internal void WriteMathChildren(OfficeMath officeMath)
	{
		// The explicit cast throws InvalidCastException if MathObject is not a MathContainer.
		int count = ((MathContainer)officeMath.MathObject).method_56();
		// A count of zero or less writes no count at all. A positive count ends up two scope-2
		// levels deep, because WriteCountWithScope opens its own scope 2. For example, a count of
		// 3 gives scope 2, then scope 2, then the int 3.
		if (count > 0)
		{
			using (new WriteScope(ref Writer, 2))
			{
				this.WriteCountWithScope(count);
			}
		}
		// After the count, the same officeMath goes back to WriteMathObject and is dispatched
		// again by its kind.
		this.WriteMathObject(officeMath);
	}
	internal void FlushPending()
	{
	}
	internal void ResetPending()
	{
	}
	internal void EndPending()
	{
	}
	internal void WriteText(string text)
	{
		// An empty string writes nothing. Any other string is written at index Zero.
		if ("" != text)
		{
			Writer.method_88((byte)SmallIndexes.Zero, text);
		}
	}
	internal void WriteRunObject(OfficeMath officeMath)
	{
		// The cast throws if the object is not a MathRun2. The run's content goes in scope 1 and
		// its children in scope 13, in that order.
		MathRun2 run = (MathRun2)officeMath.MathObject;
		using (new WriteScope(ref Writer, 1))
		{
			this.WriteRunContent(run, officeMath.CharacterFormat);
		}
		using (new WriteScope(ref Writer, 13))
		{
			this.WriteMathChildren(officeMath);
		}
	}
	internal void WriteRunContent(MathRun2 run, CharacterFormat characterFormat)
	{
		// Scope 8 holds the run's single character, written through WriteCharValue. Scope 11 holds
		// the revision and the character format.
		using (new WriteScope(ref Writer, 8))
		{
			this.WriteCharValue(run.method_56());
		}
		using (new WriteScope(ref Writer, 11))
		{
			this.WriteRunProperties(run, characterFormat);
		}
	}
    internal void WriteBreakFlag(bool value)
    {
        Writer.method_81((byte)SmallIndexes.Zero, value);
    }
	internal void WriteAlignFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	/// <summary>
	/// The outer scope 2 comes from WriteMathChildren, so the value ends up two scope-2 levels
	/// deep.
	/// </summary>
	internal void WriteCountWithScope(int value)
	{
		using (new WriteScope(ref Writer, 2))
		{
			this.WriteCountValue(value);
		}
	}
	internal void WriteCountValue(int value)
	{
		Writer.method_83((byte)SmallIndexes.Zero, value);
	}
	/// <summary>
	/// Scope 4 holds the fraction's type code and scope 13 holds its children.
	/// </summary>
	internal void WriteFractionObject(OfficeMath officeMath)
	{
		using (new WriteScope(ref Writer, 4))
		{
			this.WriteFractionType(officeMath);
		}
		using (new WriteScope(ref Writer, 13))
		{
			this.WriteMathChildren(officeMath);
		}
	}
	internal void WriteFractionType(OfficeMath officeMath)
	{
        MathFractionObject fraction = (MathFractionObject)officeMath.MathObject;
		byte code = 0;
        // ShapeKind3.const_1 maps to 0 and const_0 maps to 1. Any other value keeps the starting
        // 0, so it writes the same code as const_1.
        switch (fraction.method_56())
		{
            case ShapeKind3.const_1:
				code = 0;
				break;
            case ShapeKind3.const_0:
				code = 1;
				break;
		}
		Writer.method_80((byte)SmallIndexes.Zero, code);
	}
	internal void WriteFractionKind(FractionKind kind)
	{
		byte code = 0;
		// const_0 writes 5, and const_1 and const_2 both write 0. A value outside these also
		// writes 0. The accent and matrix property blocks call this method from inside scope 3.
		switch (kind)
		{
			case FractionKind.const_0:
				code = 5;
				break;
			case FractionKind.const_1:
				code = 0;
				break;
			case FractionKind.const_2:
				code = 0;
				break;
		}
		Writer.method_80((byte)SmallIndexes.Zero, code);
	}
	/// <summary>
	/// Scope 5 holds the properties from WriteRadicalParts and scope 13 holds the children.
	/// </summary>
	internal void WriteRadicalObject(OfficeMath officeMath)
	{
		using (new WriteScope(ref Writer, 5))
		{
			this.WriteRadicalParts(officeMath);
		}
		using (new WriteScope(ref Writer, 13))
		{
			this.WriteMathChildren(officeMath);
		}
	}
	/// <summary>
	/// Each flag sits in its own numbered scope.
	/// </summary>
	internal void WriteRadicalParts(OfficeMath officeMath)
	{
        MathBorderObject borderBox = (MathBorderObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 16))
		{
            this.WriteOutlineFlag(borderBox.method_56());
		}
		using (new WriteScope(ref Writer, 17))
		{
            this.WriteLockFlag(borderBox.method_60());
		}
		using (new WriteScope(ref Writer, 18))
		{
            this.WriteStrikeFlag(borderBox.method_62());
		}
		using (new WriteScope(ref Writer, 19))
		{
            this.WriteDiagonalFlag(borderBox.method_58());
		}
		// Scopes 38 to 41 use writers that write only when the flag is true. A false flag leaves
		// its scope open and closed with nothing inside.
		using (new WriteScope(ref Writer, 38))
		{
            this.WriteCoverFlag(borderBox.method_64());
		}
		using (new WriteScope(ref Writer, 39))
		{
            this.WriteExcludeFlag(borderBox.method_66());
		}
		using (new WriteScope(ref Writer, 40))
		{
            this.WriteFooterFlag(borderBox.method_70());
		}
		using (new WriteScope(ref Writer, 41))
		{
            this.WriteHeaderFlag(borderBox.method_68());
		}
		using (new WriteScope(ref Writer, 11))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteDelimiterObject(OfficeMath officeMath)
	{
		// Scope 8 holds the delimiter's properties and scope 13 its children.
		using (new WriteScope(ref Writer, 8))
		{
			this.WriteDelimiterParts(officeMath);
		}
		using (new WriteScope(ref Writer, 13))
		{
			this.WriteMathChildren(officeMath);
		}
	}
	internal void WriteDelimiterParts(OfficeMath officeMath)
	{
        MathDelimiterObject delimiter = (MathDelimiterObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 0))
		{
			this.WriteBreakFlag(delimiter.method_56());
		}
        // When method_58 returns null, scope 5 is left out completely instead of being written
        // empty.
        if (delimiter.method_58() != null)
		{
			using (new WriteScope(ref Writer, 5))
			{
                this.WriteDelimiterCount(delimiter.method_58().method_1());
			}
		}
		using (new WriteScope(ref Writer, 13))
		{
            this.WriteSuppressFlag(delimiter.method_60());
		}
		using (new WriteScope(ref Writer, 26))
		{
            this.WriteTopFlag(delimiter.method_62());
		}
		using (new WriteScope(ref Writer, 29))
		{
            this.WriteLeftFlag(delimiter.method_64());
		}
		using (new WriteScope(ref Writer, 11))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteDelimiterCount(int value)
	{
		// A nonzero count is written as an int at index One. Zero is written as the bool false at
		// index Zero. For example, 4 gives method_83(One, 4) and 0 gives method_81(Zero, false).
		if (value != 0)
		{
			Writer.method_83((byte)SmallIndexes.One, value);
		}
		else
		{
			Writer.method_81((byte)SmallIndexes.Zero, false);
		}
	}
	internal void WriteIndexValue(int value)
	{
		Writer.method_83((byte)SmallIndexes.Zero, value);
	}
	internal void WriteOperatorKind(OperatorSymbol symbol)
	{
		Writer.method_80((byte)SmallIndexes.Zero, (byte)symbol);
	}
	internal void WriteCharValue(char value)
	{
		// The NUL character is written as an empty string instead of a one-character string
		// holding '\0'. Any other character becomes a one-character string; for example, 'x' gives
		// "x".
		if (value == '\0')
		{
			Writer.method_88((byte)SmallIndexes.Zero, "");
		}
		else
		{
			Writer.method_88((byte)SmallIndexes.Zero, value.ToString());
		}
	}
	internal void WriteSpacing(int value)
	{
		Writer.method_83((byte)SmallIndexes.Zero, value);
	}
	internal void WriteOffset(int value)
	{
		Writer.method_83((byte)SmallIndexes.Zero, value);
	}
	/// <summary>
	/// characterFormat is dereferenced at once, so it must not be null.
	/// </summary>
	internal void WriteRunProperties(MathRun2 run, CharacterFormat characterFormat)
	{
		// A delete revision takes precedence. When both revisions are set, only the delete
		// revision is written, in scope 16. An insert revision goes in scope 17 only when there is
		// no delete revision. Scope 1 with the character format is written in every case.
		if (characterFormat.DeleteRevision != null)
		{
			using (new WriteScope(ref Writer, 16))
			{
				this.WriteRevision(characterFormat.DeleteRevision);
			}
		}
		else if (characterFormat.InsertRevision != null)
		{
			using (new WriteScope(ref Writer, 17))
			{
				this.WriteRevision(characterFormat.InsertRevision);
			}
		}
		using (new WriteScope(ref Writer, 1))
		{
            this.documentWriter.WriteCharacterFormat(characterFormat);
        }
	}
	/// <summary>
	/// The field indexes here are the literals 0 and 1, not SmallIndexes values.
	/// </summary>
	internal void WriteRevision(EditRevision revision)
	{
		// A null author is left out. The date is always written at field 1, as the string that
		// DateFormatter.smethod_2 builds from revision.DateTime.
		if (revision.Author != null)
		{
			Writer.method_88(0, revision.Author);
		}
		Writer.method_88(1, DateFormatter.smethod_2(revision.DateTime));
	}
	internal void WriteLinebreakFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteSuppressFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteNaryObject(OfficeMath officeMath)
	{
		// Scope 12 holds the n-ary properties and scope 13 its children.
		using (new WriteScope(ref Writer, 12))
		{
			this.WriteNaryParts(officeMath);
		}
        using (new WriteScope(ref Writer, 13))
		{
			this.WriteMathChildren(officeMath);
		}
	}
	internal void WriteNaryParts(OfficeMath officeMath)
	{
		// Three characters are written, in scopes 4, 14 and 35, each through WriteCharValue, so
		// '\0' becomes an empty string. Scope 15 holds a bool. Scope 37 holds method_64 cast to
		// int, which WriteNotValue then maps.
		MathNaryObject nary = (MathNaryObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 4))
		{
			this.WriteCharValue(nary.method_56());
		}
		using (new WriteScope(ref Writer, 14))
		{
			this.WriteCharValue(nary.method_58());
		}
		using (new WriteScope(ref Writer, 15))
		{
			this.WriteHiddenFlag(nary.method_62());
		}
		using (new WriteScope(ref Writer, 35))
		{
			this.WriteCharValue(nary.method_60());
		}
		using (new WriteScope(ref Writer, 37))
		{
			// When the int is 1, WriteNotValue writes nothing and scope 37 stays empty.
			this.WriteNotValue((int)nary.method_64());
		}
		using (new WriteScope(ref Writer, 11))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteAccentObject(OfficeMath officeMath)
	{
		// Scope 15 holds the accent's properties and scope 13 its children.
		using (new WriteScope(ref Writer, 15))
		{
			this.WriteAccentParts(officeMath);
		}
        using (new WriteScope(ref Writer, 13))
		{
			this.WriteMathChildren(officeMath);
		}
	}
	internal void WriteAccentParts(OfficeMath officeMath)
	{
		// The fields come out in this order: the kind code in scope 3, the bold flag in 23, the
		// bottom flag in 28, the size in 32, the symbol in 33, and run properties in 11. Size and
		// symbol are read in the opposite order from the getters they come from (method_64 before
		// method_62).
		MathAccentObject accent = (MathAccentObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 3))
		{
			this.WriteFractionKind(accent.method_56());
		}
		using (new WriteScope(ref Writer, 23))
		{
			this.WriteBoldFlag(accent.method_58());
		}
		using (new WriteScope(ref Writer, 28))
		{
			this.WriteBottomFlag(accent.method_60());
		}
		using (new WriteScope(ref Writer, 32))
		{
			this.WriteSizeValue(accent.method_64());
		}
		using (new WriteScope(ref Writer, 33))
		{
			this.WriteSymbolValue(accent.method_62());
		}
		using (new WriteScope(ref Writer, 11))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteBorderBoxObject(OfficeMath officeMath)
	{
		// Properties always go in scope 18. The children's scope depends on the object's kind:
		// const_11 uses scope 10 and const_12 uses scope 36. Any other kind writes no children
		// block.
		using (new WriteScope(ref Writer, 18))
		{
			this.WriteBorderBoxParts(officeMath);
		}
		switch (officeMath.MathObject.MathObjectType)
		{
            case MathObjectKind.const_11:
				using (new WriteScope(ref Writer, 10))
				{
					this.WriteMathChildren(officeMath);
				}
				break;
            case MathObjectKind.const_12:
				using (new WriteScope(ref Writer, 36))
				{
					this.WriteMathChildren(officeMath);
				}
				break;
		}
	}
	internal void WriteBorderBoxParts(OfficeMath officeMath)
	{
        // Scope 46 holds the alignment code, mapped through WriteAlignmentKind. Scope 11 follows
        // with the run properties.
        MathGroupObject group = (MathGroupObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 46))
		{
            this.WriteAlignmentKind(group.method_56());
		}
		using (new WriteScope(ref Writer, 11))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteGroupCharObject(OfficeMath officeMath)
	{
		// Properties always go in scope 20. Children go in scope 13 for kind const_8 and in scope
		// 16 for const_14. Any other kind writes no children.
		using (new WriteScope(ref Writer, 20))
		{
			this.WriteGroupCharParts(officeMath);
		}
		switch (officeMath.MathObject.MathObjectType)
		{
            case MathObjectKind.const_8:
				using (new WriteScope(ref Writer, 13))
				{
					this.WriteMathChildren(officeMath);
				}
				break;
            case MathObjectKind.const_14:
				using (new WriteScope(ref Writer, 16))
				{
					this.WriteMathChildren(officeMath);
				}
				break;
		}
	}
	internal void WriteGroupCharParts(OfficeMath officeMath)
	{
		using (new WriteScope(ref Writer, 11))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteBoxObject(OfficeMath officeMath)
	{
		// Scope 22 holds the box's properties and scope 13 its children.
		using (new WriteScope(ref Writer, 22))
		{
			this.WriteBoxParts(officeMath);
		}
		using (new WriteScope(ref Writer, 13))
		{
			this.WriteMathChildren(officeMath);
		}
	}
	internal void WriteBoxParts(OfficeMath officeMath)
	{
        // The box writes its character in scope 8, its position code in scope 31 and its vertical
        // alignment in scope 47. Unlike most property blocks, it puts its run properties in scope
        // 58 rather than 11.
        MathBoxObject box = (MathBoxObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 8))
		{
			this.WriteCharValue(box.method_56());
		}
		using (new WriteScope(ref Writer, 31))
		{
			this.WriteBoxPosition(box.method_58());
		}
		using (new WriteScope(ref Writer, 47))
		{
            this.WriteVerticalAlignment(box.method_60());
		}
		using (new WriteScope(ref Writer, 58))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteBoxPosition(ShapeKind3 kind)
	{
		// const_0 writes 1 and const_1 writes 0. Any other value keeps the starting 1. This
		// mapping differs from WriteFractionType, where an unknown value writes 0.
		byte code = 1;
		if (kind != ShapeKind3.const_0)
		{
            if (kind == ShapeKind3.const_1)
			{
				code = 0;
			}
		}
		else
		{
			code = 1;
		}
		Writer.method_80((byte)SmallIndexes.Zero, code);
	}
	internal void WriteHiddenFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteOutlineFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteLockFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteStrikeFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteDiagonalFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void ClearPendingBox()
	{
	}
	internal void WriteEquationObject(OfficeMath officeMath)
	{
        MathEquationObject equation = (MathEquationObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 25))
		{
			this.WriteEquationBody(officeMath);
		}
		using (new WriteScope(ref Writer, 13))
		{
		}
		using (new WriteScope(ref Writer, 23))
		{
		}
	}
	internal void WriteEquationBody(OfficeMath officeMath)
	{
		// Like the box, the equation puts its run properties in scope 58.
		using (new WriteScope(ref Writer, 58))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteFunctionObject(OfficeMath officeMath)
	{
        MathFunctionObject mathFunction = (MathFunctionObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 27))
		{
			this.WriteFunctionBody(officeMath);
		}
		using (new WriteScope(ref Writer, 13))
		{
		}
		using (new WriteScope(ref Writer, 23))
		{
		}
	}
	internal void WriteFunctionBody(OfficeMath officeMath)
	{
		// The function's run properties also go in scope 58.
		using (new WriteScope(ref Writer, 58))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
	internal void WriteItalicFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteBoldFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteMatrixObject(OfficeMath officeMath)
	{
        MathMatrixObject matrix = (MathMatrixObject)officeMath.MathObject;
		// A matrix writes only its properties block, in scope 32, and opens no children scope.
		using (new WriteScope(ref Writer, 32))
		{
			this.WriteMatrixParts(officeMath);
		}
	}
	internal void WriteMatrixParts(OfficeMath officeMath)
	{
        MathMatrixObject matrix = (MathMatrixObject)officeMath.MathObject;
		using (new WriteScope(ref Writer, 3))
		{
            this.WriteFractionKind(matrix.method_56());
		}
        // A null row collection leaves scope 25 out completely. An empty collection writes scope
        // 25 with nothing inside.
        if (matrix.method_70() != null)
		{
			using (new WriteScope(ref Writer, 25))
			{
                this.WriteMatrixRows(matrix.method_70());
			}
		}
		// Scope 6 holds the int from method_58. The operator symbol is written as a byte through
		// WriteOperatorKind. The int from method_62 is written through WriteOffset.
		using (new WriteScope(ref Writer, 6))
		{
            this.WriteIndexValue(matrix.method_58());
		}
		using (new WriteScope(ref Writer, 7))
		{
            this.WriteOperatorKind(matrix.method_60());
		}
		using (new WriteScope(ref Writer, 7))
		{
            this.WriteOffset(matrix.method_62());
		}
		using (new WriteScope(ref Writer, 30))
		{
            this.WriteFillFlag(matrix.method_64());
		}
		using (new WriteScope(ref Writer, 32))
		{
            this.WriteSizeValue(matrix.method_68());
		}
		using (new WriteScope(ref Writer, 33))
		{
            this.WriteSymbolValue(matrix.method_66());
		}
		using (new WriteScope(ref Writer, 11))
		{
			this.WriteRunProperties((MathRun2)officeMath.MathObject, officeMath.CharacterFormat);
		}
	}
    /// <summary>
    /// value is the row's zero-based index, passed in by WriteMatrixRows.
    /// </summary>
    internal void WriteMatrixRow(MathFrameObject frame, int value)
	{
		using (new WriteScope(ref Writer, 31))
		{
			this.WriteFrameParts(frame, value);
		}
	}
	internal void WriteJustification(int value)
	{
		byte code = 2;
		// The mapping is 0 to 3, 1 to 2, 2 to 0 and 3 to 1. Any other value falls back to 2, the
		// same code as 1. WriteSubSupParts calls this method inside scope 20.
		switch (value)
		{
            case 0:
				code = 3;
				break;
			case 1:
				code = 2;
				break;
			case 2:
				code = 0;
				break;
			case 3:
				code = 1;
				break;
		}
		Writer.method_80((byte)SmallIndexes.Zero, code);
	}
    internal void WriteFrameParts(MathFrameObject frame, int value)
	{
		byte code = 0;
        // The horizontal position is first mapped to an intermediate code here, which
        // WritePositionValue then maps again. For example, Left becomes 2 and then 4; Right
        // becomes 4 and then 3; Center stays 0 both times. A position not listed keeps 0.
        HorizontalPosition horzPosition = frame.method_1();
		switch (horzPosition)
		{
            case WelriTec.HorizontalPosition.Left:
				code = 2;
				break;
            case WelriTec.HorizontalPosition.Center:
				code = 0;
				break;
            case WelriTec.HorizontalPosition.Right:
				code = 4;
				break;
            case WelriTec.HorizontalPosition.Inside:
                code = 1;
                break;
            case WelriTec.HorizontalPosition.Outside:
				code = 3;
				break;
		}
		using (new WriteScope(ref Writer, 24))
		{
			this.WritePositionValue(code);
		}
		// Scope 9 holds the row index, written as an int through WriteSpacing.
		using (new WriteScope(ref Writer, 9))
		{
			this.WriteSpacing(value);
		}
	}
	internal void WritePositionValue(int value)
	{
		byte code = 0;
		// The mapping is 0 to 0, 1 to 2, 2 to 4, 3 to 1 and 4 to 3. Any other value writes 0.
		switch (value)
		{
            case 0:
				code = 0;
				break;
			case 1:
				code = 2;
				break;
			case 2:
				code = 4;
				break;
			case 3:
				code = 1;
				break;
			case 4:
				code = 3;
				break;
		}
		Writer.method_80((byte)SmallIndexes.Zero, code);
	}
    internal void WriteMatrixRows(MathMatrixRowCollection rows)
	{
        // Rows are visited in index order from 0 up to method_7() minus 1. Each row produces scope
        // 30, which contains scope 31, which contains scope 24 with the position code and scope 9
        // with the row index.
        for (int i = 0; i < rows.method_7(); i++)
		{
            MathFrameObject frame = rows.method_6(i);
			using (new WriteScope(ref Writer, 30))
			{
				this.WriteMatrixRow(frame, i);
			}
		}
	}
	internal void ClearMatrix()
	{
	}
	internal void WriteSpacerObject(OfficeMath officeMath)
	{
        MathSpacerObject spacer = (MathSpacerObject)officeMath.MathObject;
	}
	internal void ClearSpacer()
	{
	}
	internal void WriteTopFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteRightFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteBottomFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteSubSupObject(OfficeMath officeMath)
	{
		// Scope 38 holds the properties and scope 37 the children. The order of these two scopes
		// is the reverse of their numbers.
		using (new WriteScope(ref Writer, 38))
		{
			this.WriteSubSupParts(officeMath);
		}
		using (new WriteScope(ref Writer, 37))
		{
			this.WriteMathChildren(officeMath);
		}
	}
	internal void WriteSubSupParts(OfficeMath officeMath)
	{
		using (new WriteScope(ref Writer, 20))
		{
			// The cast throws if the object is not a MathContainer2. Its method_56 value is cast
			// to int and mapped by WriteJustification.
			MathContainer2 container = (MathContainer2)officeMath.MathObject;
            this.WriteJustification((int)container.method_56());
		}
	}
	internal void WriteLeftFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void ClearSubSupParts(OfficeMath officeMath)
	{
	}
	internal void ClearSubSupState()
	{
	}
	internal void WriteFillFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteToggleValue(int value)
	{
		// 0 writes 1, 1 writes 0, and any other value writes 0. The byte code is written through
		// the int writer method_83.
		byte code = 0;
		if (value != 0)
		{
			if (value == 1)
			{
				code = 0;
			}
		}
		else
		{
			code = 1;
		}
		Writer.method_83((byte)SmallIndexes.Zero, code);
	}
	internal void ClearToggle()
	{
	}
	internal void ClearGlyphState(OfficeMath officeMath)
	{
	}
	internal void ClearGlyphs()
	{
	}
	internal void WriteSizeValue(int value)
	{
		Writer.method_83((byte)SmallIndexes.Zero, value);
	}
	/// <summary>
	/// The symbol is written as an int through method_83. WriteOperatorKind writes the same enum
	/// type as a byte through method_80.
	/// </summary>
	internal void WriteSymbolValue(OperatorSymbol symbol)
	{
		Writer.method_83((byte)SmallIndexes.Zero, (int)symbol);
	}
	internal void WriteStyleValue(int value)
	{
		// The mapping is 0 to 3, 1 to 5, 2 to 1, 3 to 0, 4 to 4 and 5 to 2. Any other value falls
		// back to 3, the same code as 0.
		byte code = 3;
		switch (value)
		{
			case 0:
				code = 3;
				break;
			case 1:
				code = 5;
				break;
			case 2:
				code = 1;
				break;
			case 3:
				code = 0;
				break;
			case 4:
				code = 4;
				break;
			case 5:
				code = 2;
				break;
		}
		Writer.method_80((byte)SmallIndexes.Zero, code);
	}
	internal void WriteDoubleStrikeFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteNotValue(int value)
	{
        // An input of 1 writes nothing at all. An input of 0 writes the byte 1. Any other input
        // writes the byte 0; for example, 2 gives 0.
        if (value != 1)
        {
            byte code = 0;
            if (value != 0)
            {
                if (value == 1)
                {
                    code = 0;
                }
            }
            else
            {
                code = 1;
            }
            Writer.method_80((byte)SmallIndexes.Zero, code);
        }
	}
	internal void ClearStyleObject(OfficeMath officeMath)
	{
	}
	internal void ClearStyleState()
	{
	}
	internal void ClearFormatState(OfficeMath officeMath)
	{
	}
	internal void ClearInlineState()
	{
	}
	internal void ClearLimitState(OfficeMath officeMath)
	{
	}
	internal void ClearLimitValues()
	{
	}
	internal void WriteCoverFlag(bool value)
	{
		// Only true is written. A false value writes nothing, so the enclosing scope stays empty.
		if (value)
		{
			Writer.method_81((byte)SmallIndexes.Zero, value);
		}
	}
	internal void WriteExcludeFlag(bool value)
	{
		if (value)
		{
			Writer.method_81((byte)SmallIndexes.Zero, value);
		}
	}
	internal void WriteFooterFlag(bool value)
	{
		if (value)
		{
			Writer.method_81((byte)SmallIndexes.Zero, value);
		}
	}
	internal void WriteHeaderFlag(bool value)
	{
		if (value)
		{
			Writer.method_81((byte)SmallIndexes.Zero, value);
		}
	}
	internal void WriteMathStyle(int pos)
	{
		byte b = 1;
		// The values 0 to 3 pass through unchanged. Any other value writes 1.
		switch (pos)
		{
			case 0:
				b = 0;
				break;
			case 1:
				b = 1;
				break;
			case 2:
				b = 2;
				break;
			case 3:
				b = 3;
				break;
		}
		Writer.method_80((byte)SmallIndexes.Zero, b);
	}
	internal void WriteSkipFlag(bool value)
	{
		// As with WriteCoverFlag, a false value writes nothing here.
		if (value)
		{
			Writer.method_81((byte)SmallIndexes.Zero, value);
		}
	}
	internal void WriteDocumentFlag(bool value)
	{
		if (value)
		{
			Writer.method_81((byte)SmallIndexes.Zero, value);
		}
	}
	internal void WriteUnitFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteAlignmentKind(AlignmentKind val)
	{
		byte code = 0;
		// const_0 to const_3 map to 0 to 3 in order. Any other value writes 0.
		switch (val)
		{
			case AlignmentKind.const_0:
				code = 0;
				break;
			case AlignmentKind.const_1:
				code = 1;
				break;
			case AlignmentKind.const_2:
				code = 2;
				break;
            case AlignmentKind.const_3:
                code = 3;
                break;
		}
		Writer.method_80((byte)SmallIndexes.Zero, code);
	}
	internal void WriteVerticalAlignment(MathVerticalKind kind)
	{
		byte code = 0;
		// const_0 writes 1, and const_1 and any other value write 0. This is unlike
		// WriteBoxPosition, where an unknown value writes 1.
		if (kind != MathVerticalKind.const_0)
		{
			if (kind == MathVerticalKind.const_1)
			{
				code = 0;
			}
		}
		else
		{
			code = 1;
		}
		Writer.method_80((byte)SmallIndexes.Zero, code);
	}
    internal void WriteVisibleFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteWrapFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	internal void WriteAutoFlag(bool value)
	{
		Writer.method_81((byte)SmallIndexes.Zero, value);
	}
	#endregion
}
