/*
 * Represents one typed slot of a math object, such as a numerator, degree or subscript, as a
 * composite document object. The constructor accepts only the eight listed kinds. It is never
 * empty or a placeholder, and it keeps a level restricted to the range from -2 to 2.
 */
using System;
using WelriTec;
using WelriTec.Fields.Caculation;

internal class MathObjectPart : CompositeDocumentObject
{
    internal const int DefaultIndex = 0;

    readonly MathObjectType kind;
    int level;

    internal MathObjectPart(MathObjectType type)
    {
        switch (type)
        {
            case MathObjectType.Numerator:
            case MathObjectType.Degree:
            case MathObjectType.FunctionName:
            case MathObjectType.Argument:
            case MathObjectType.Denominator:
            case MathObjectType.Limit:
                kind = type;
                break;
            default:
                switch (type)
                {
                    case MathObjectType.SubscriptPart:
                    case MathObjectType.SuperscriptPart:
                        kind = type;
                        break;
                    default:
                        // Any other kind is rejected, so every instance holds one of the eight
                        // kinds above.
                        throw new InvalidOperationException(BookmarkStart.b("䄠嘢儤嘦䀨嘪䄬崮倰化伴䌶圸债嘼䀾䌠夢夤嘦䀨嘪䄬崮倰快伴䌶圸债嘼䀾䌠圢", 11));
                }
                break;
        }
    }

    internal override bool CanAttachTo(DocumentObject child)
    {
        return CompositeDocumentObject.ᜁ(child);
    }

    internal int Level
    {
        get { return level; }
        set
        {
            // A value outside the range is clamped, so 5 becomes 2 and -7 becomes -2. A value of 0
            // is ignored and leaves the previous level unchanged.
            int clamped = value < -2 ? -2 : (value > 2 ? 2 : value);
            if (clamped != 0)
                level = clamped;
        }
    }

    internal override bool IsEmpty
    {
        get { return false; }
    }

    internal override bool IsPlaceholder
    {
        get { return false; }
    }

    internal override MathObjectType Kind
    {
        get { return kind; }
    }
}
