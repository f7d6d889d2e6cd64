/*
 * Builds formula objects (OfficeMath wrappers, MathObject subtypes, text runs, breaks, bookmarks
 * and revision marks) from nested elements that arrive as an element type plus a data length.
 * ApplyMathElement is both the entry point and the recursion point: each composite element becomes
 * a specific MathObject wrapped in an OfficeMath given to method_1().method_32, and its children
 * are read through method_3() with a per-kind handler. Argument slots become MathContainer objects
 * that are fed back into ApplyMathElement, while leaf readers take one value from method_1() and
 * set it on the object being built. Revision fields, the control format and the matrix column
 * fields are state shared across handlers, and SetBookmarkState and SetCharacterReader must be
 * called before elements that use them. Most handlers return ResultCodes.int_2 once an element is
 * handled and ResultCodes.int_3 for an element type they do not recognize.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.OMath;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 读取数学公式(OMath)的内容并生成对应的对象
/// </summary>
internal class OfficeMathImporter : ContentParserBase
{
    #region 字段
    /// <summary>
    /// Collaborator that the bookmark start and end cases of ApplyMathElement drive. It is only
    /// assigned through SetBookmarkState, so it must be supplied before any formula containing
    /// bookmark elements is read; otherwise GetBookmarkState returns null and the first call made
    /// on it throws NullReferenceException.
    /// </summary>
    private BookmarkState bookmarkState;
    /// <summary>
    /// 文字的格式
    /// </summary>
    private CharacterFormat controlFormat;
    /// <summary>
    /// 矩阵列的对齐方式
    /// </summary>
    private HorizontalPosition columnJustification;

    /// <summary>
    /// Chooses between a Deletion and an Insertion mark whenever the collected revision fields are
    /// turned into an EditRevision. The field is shared by every revision path, so each entry point
    /// sets it before reading attributes: ApplyMathElement const_62 and const_63,
    /// ApplyMathRunElement const_63, and ApplyControlProperties const_16 and const_15. Without
    /// that, a flag left over from the previous revision would decide the type of the next one.
    /// </summary>
    private bool isDeletion;
    /// <summary>
    /// Author text collected by the revision readers and copied into each EditRevision built
    /// afterwards. It keeps its value until a reset path clears it; ApplyMathElement clears it
    /// before reading a revision and ApplyRevisionProperties clears it after building one.
    /// </summary>
    private string revisionAuthor;

    /// <summary>
    /// Kept as the raw string read from the element and only converted through
    /// DateFormatter.smethod_4 at the moment an EditRevision is constructed, so the conversion runs
    /// once per revision mark rather than once per attribute read.
    /// </summary>
    private string revisionDate;

    /// <summary>
    /// Nullable so that "no id read" stays distinct from an id of zero; the readers fill it from
    /// method_99 and the reset paths set it back to null.
    /// </summary>
    private long? revisionId;
    /// <summary>
    /// Initials read through method_109 with the element length; cleared together with the other
    /// revision fields.
    /// </summary>
    private string revisionInitials;
    /// <summary>
    /// Held for callers through SetContentState and GetContentState at the end of the class.
    /// </summary>
    private ContentState contentState;
    /// <summary>
    /// Reader that takes over whole character-format elements (ApplyMathRunElement const_45,
    /// ApplyControlProperties const_1) and the revision property element in
    /// ApplyRevisionProperties. It must be supplied through SetCharacterReader before such elements
    /// are met, because GetCharacterReader hands back whatever was stored, including null.
    /// </summary>
    private CharacterPropertyReader characterReader;
    /// <summary>
    /// Scratch state for one matrix column, filled by ApplyColumnCount and consumed by
    /// ApplyMatrixColumnProperties. It starts at 1 and is put back to 1 after each column is
    /// stored, so a column element without a count attribute is added with count 1 instead of
    /// inheriting the previous column's count. columnJustification is reset to
    /// HorizontalPosition.None at the same point for the same reason.
    /// </summary>
    private int columnCount = 1;
    #endregion

    #region 属性
    /// <summary>
    /// Supplies the bookmark collaborator used by the const_66 and const_67 cases of
    /// ApplyMathElement; call it before reading any formula that can contain bookmarks.
    /// </summary>
    internal void SetBookmarkState(BookmarkState state)
    {
        this.bookmarkState = state;
    }

    /// <summary>
    /// Returns the stored collaborator unchanged; null until SetBookmarkState has been called.
    /// </summary>
    internal BookmarkState GetBookmarkState()
    {
        return this.bookmarkState;
    }

    /// <summary>
    /// Only the start branch of ApplyMathElement calls this, so the control format always belongs
    /// to the OfficeMath opened most recently. A nested start replaces it and nothing restores the
    /// outer value on end, so control properties read after a nested element closes go into the
    /// nested element's format.
    /// </summary>
    private void SetControlFormat(CharacterFormat characterFormat)
    {
        this.controlFormat = characterFormat;
    }

    /// <summary>
    /// Read by the const_58 case of ApplyMathElement to choose where control properties of the
    /// current formula are written.
    /// </summary>
    private CharacterFormat GetControlFormat()
    {
        return this.controlFormat;
    }

    #endregion

    #region 方法
    /// <summary>
    /// 处理数学公式的元素
    /// </summary>
    /// <param name="elementType">元素的类型</param>
    /// <param name="length">元素数据的长度</param>
    /// <returns>处理结果代码</returns>
    internal int ApplyMathElement(byte elementType, long length, MathObject parent, bool addMath, OfficeMath officeMath, bool isStart, bool isEnd)
    {
        // Start of an element: the CharacterFormat that its control properties will use is settled
        // here. With no existing OfficeMath a fresh format is made and, only when addMath is true,
        // a new OfficeMath wrapping parent is handed to method_32. With an existing OfficeMath its
        // own CharacterFormat is reused, and that OfficeMath is handed to method_30 after
        // method_28 is called.
        if (isStart)
        {
            CharacterFormat characterFormat = null;
            if (officeMath == null)
            {
                // The format is created even when addMath is false. In the const_37 path, which
                // passes addMath false, no wrapper is created but SetControlFormat still receives
                // this fresh format, so control properties of that nested formula have a target.
                characterFormat = new CharacterFormat(this.method_5());
                if (addMath)
                    this.method_1().method_32(new OfficeMath(this.method_5(), parent, characterFormat));
            }
            else
            {
                characterFormat = officeMath.CharacterFormat;
                this.method_1().method_28();
                this.method_1().method_30(officeMath);
            }

            // From here on, whichever call reaches the const_58 case writes control properties
            // into this format, until another start replaces it.
            this.SetControlFormat(characterFormat);
        }
        // End of an element closes what the start opened: the wrapper created for a new OfficeMath
        // with addMath true is closed through method_34(DocumentObjectType.OfficeMath), and every
        // other combination passes method_28's result to method_31. Because this branch returns,
        // an end call never reaches the switch, and a call with both flags set runs the start
        // branch, then this one, then returns.
        if (isEnd)
        {
            if (officeMath == null && addMath)
            {
                this.method_1().method_34(DocumentObjectType.OfficeMath);
            }
            else
            {
                this.method_1().method_31(this.method_1().method_28());
            }
            return ResultCodes.int_2;
        }

        // Neither start nor end: the element type names one child of the current formula. result
        // begins as int_2 and is replaced only by the nested reader's result or by int_3 for an
        // unknown kind.
        int result = ResultCodes.int_2;
        // A new format per call. Each composite case gives it both to the new OfficeMath and to
        // method_10, which passes it on to the handler, so a control-properties element inside,
        // for example, a fraction is written to that fraction's wrapper and not to the outer
        // formula.
        CharacterFormat characterFormat2 = new CharacterFormat();
        switch ((MathElementKind)elementType)
        {
            // Every composite case follows the same four steps: build the MathObject, hand an
            // OfficeMath wrapping it to method_32, read the element's children through method_10
            // with the matching handler, then call method_34(DocumentObjectType.OfficeMath). The
            // read has to stay between the two calls; moving method_34 earlier would run it before
            // any child of this element has been read.
            case MathElementKind.const_0:
                {
                    MathObject mathObject = new MathRun2();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyFunctionElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // Argument properties are applied to parent itself, not to a new object.
            // ApplyArgumentSize only changes parent when it is a MathContainer, which is what the
            // slot readers pass in.
            case MathElementKind.const_2:
                {
                    result = this.method_3().method_9(length, new ElementCallback<MathObject>(this.ApplyArgumentProperties), parent);
                    break;
                }
            // The handler chosen in each case casts to the type created in that case;
            // ApplyBarPosition casts to MathFractionObject. Changing the object type here without
            // changing the handler's cast makes that cast throw InvalidCastException when the
            // property is read.
            case MathElementKind.const_3:
                {
                    MathObject mathObject = new MathFractionObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyBarElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // The hide and strike flags read by ApplyBorderBoxProperties all cast to
            // MathBorderObject, so this case and that handler must stay paired.
            case MathElementKind.const_5:
                {
                    MathObject mathObject = new MathBorderObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyBorderBoxElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplyBoxElement's flag readers (ApplyBoxAlignment, ApplyBoxBreak,
            // ApplyBoxDifferential, ApplyBoxNoBreak, ApplyBoxOperatorEmulator) cast to
            // MathDelimiterObject, the type created here.
            case MathElementKind.const_7:
                {
                    MathObject mathObject = new MathDelimiterObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyBoxElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplyNaryProperties casts the object to MathNaryObject as soon as it is entered,
            // before looking at the element type.
            case MathElementKind.const_11:
                {
                    MathObject mathObject = new MathNaryObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyNaryElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplyEquationArrayElement's property readers cast to MathAccentObject, so that
            // pairing must hold for base justification, distances and row spacing to be applied.
            case MathElementKind.const_14:
                {
                    MathObject mathObject = new MathAccentObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyEquationArrayElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplyFractionType casts to MathGroupObject, the type created here, when it stores
            // the fraction type.
            case MathElementKind.const_17:
                {
                    MathObject mathObject = new MathGroupObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyFractionElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplyLimitLowerElement forwards its properties only to ApplyControlProperties and
            // reads slots as new containers, so no handler in this class casts to ke.
            case MathElementKind.const_19:
                {
                    MathObject mathObject = new ke();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyLimitLowerElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplyGroupCharacterElement's readers for character, position and vertical
            // justification cast to MathBoxObject.
            case MathElementKind.const_21:
                {
                    MathObject mathObject = new MathBoxObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyGroupCharacterElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // const_24 and the next case share ApplyEquationElement, which never casts the object,
            // so it accepts both MathEquationObject and MathFunctionObject and reads only their
            // argument slots and control properties.
            case MathElementKind.const_24:
                {
                    MathObject mathObject = new MathEquationObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyEquationElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            case MathElementKind.const_26:
                {
                    MathObject mathObject = new MathFunctionObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyEquationElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // The matrix handlers cast to MathMatrixObject for spacing, gaps and the column list,
            // so this object type is required by ApplyMatrixElement and everything below it.
            case MathElementKind.const_28:
                {
                    MathObject mathObject = new MathMatrixObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyMatrixElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplyAccentElement's flag and character readers cast to MathSpacerObject, the type
            // created here.
            case MathElementKind.const_34:
                {
                    MathObject mathObject = new MathSpacerObject();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyAccentElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // A nested formula read back into this method with the same parent, addMath false and
            // no existing OfficeMath. The start branch therefore creates no wrapper, and the end
            // branch goes to method_31 rather than method_34.
            case MathElementKind.const_37:
                {
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), parent, false, null);
                    break;
                }
            // Paragraph-level math: children are dispatched by ApplyMathParagraphElement against
            // the same parent. Its justification reader casts that parent to MathContainer2, so a
            // parent of any other type fails there with InvalidCastException.
            case MathElementKind.const_38:
                {
                    result = this.method_3().method_9(length, new ElementCallback<MathObject>(this.ApplyMathParagraphElement), parent);
                    break;
                }
            // The phantom flag readers cast to km, the type created here.
            case MathElementKind.const_40:
                {
                    MathObject mathObject = new km();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyPhantomElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // A math text run. The TextRange is owned by parent and added through
            // method_28().method_25 before any character is read, and its format is replaced by
            // one built with method_5(), so ApplyMathRunElement can fill text and format in place.
            // The case returns straight away with the nested reader's result.
            case MathElementKind.const_42:
                {
                    TextRange textRange = new TextRange(this.method_5());
                    textRange.SetOwner(parent);
                    this.method_1().method_28().method_25(textRange);
                    textRange.CharacterFormat = new CharacterFormat(this.method_5());
                    return this.method_3().method_9(length, new ElementCallback<TextRange>(this.ApplyMathRunElement), textRange);
                }
            // ApplyDegreeHide casts to ko, so it only works when reached through this case.
            case MathElementKind.const_43:
                {
                    MathObject mathObject = new ko();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyRadicalElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplySubSuperscriptElement reads three slots and control properties and performs no
            // cast to kn.
            case MathElementKind.const_47:
                {
                    MathObject mathObject = new kn();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplySubSuperscriptElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // ApplySubscriptElement reads two slots and control properties and performs no cast to
            // kr.
            case MathElementKind.const_49:
                {
                    MathObject mathObject = new kr();
                    this.method_1().method_32(new OfficeMath(this.method_5(), mathObject, characterFormat2));
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplySubscriptElement), mathObject, characterFormat2);
                    this.method_1().method_34(DocumentObjectType.OfficeMath);
                    break;
                }
            // Control properties of the current formula go into the format recorded by
            // SetControlFormat at the latest start, not into characterFormat2.
            case MathElementKind.const_58:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), parent, this.GetControlFormat());
                    break;
                }
            // All revision fields are cleared before reading so that author, date, id or initials
            // from an earlier revision cannot carry into this one. isDeletion false makes
            // ApplyRevisionElement build an Insertion mark for the content it reads.
            case MathElementKind.const_62:
                {
                    this.revisionAuthor = null;
                    this.revisionDate = null;
                    this.revisionId = null;
                    this.revisionInitials = null;
                    this.isDeletion = false;
                    result = this.method_3().method_9(length, new ElementCallback<MathObject>(this.ApplyRevisionElement), parent);

                    break;
                }
            // Same reset as the case above; the only difference is isDeletion true, which makes
            // the resulting mark a Deletion.
            case MathElementKind.const_63:
                {
                    this.revisionAuthor = null;
                    this.revisionDate = null;
                    this.revisionId = null;
                    this.revisionInitials = null;
                    this.isDeletion = true;

                    result = this.method_3().method_9(length, new ElementCallback<MathObject>(this.ApplyRevisionElement), parent);
                    break;
                }
            // Bookmark start. The state is cleared through method_8(null), a new BookmarkStart is
            // given to method_6, and method_11 reads the attributes before method_7's result goes
            // to method_1().method_16. When method_9 yields a key not yet in dictionary_0 it is
            // stored there; a repeated key keeps the first entry, because ContainsKey is tested
            // before Dictionary.Add, which would otherwise throw ArgumentException.
            case MathElementKind.const_66:
                {
                    this.GetBookmarkState().method_8(null);
                    this.GetBookmarkState().method_6(new BookmarkStart(this.method_5()));
                    result = this.method_3().method_6(length, new BodyReadCallback(this.GetBookmarkState().method_11));
                    this.method_1().method_16(this.GetBookmarkState().method_7());
                    if (this.GetBookmarkState().method_9().HasValue && !this.method_1().dictionary_0.ContainsKey(this.GetBookmarkState().method_9().Value))
                    {
                        this.method_1().dictionary_0.Add(this.GetBookmarkState().method_9().Value, this.GetBookmarkState().method_7());
                    }
                    break;
                }
            // Bookmark end. The key from method_9 looks up a name in the Hashtable returned by
            // method_15; a missing key yields null, so that case and an empty name add nothing and
            // leave the table unchanged. With a name, a BookmarkEnd goes into the paragraph
            // method_19 finds for the key, or to method_16 when there is none, and the key is then
            // removed, so a second end element with the same key finds no name.
            case MathElementKind.const_67:
                {
                    this.GetBookmarkState().method_8(null);
                    result = this.method_3().method_6(length, new BodyReadCallback(this.GetBookmarkState().method_10));
                    if (this.GetBookmarkState().method_9().HasValue)
                    {
                        Hashtable bookmarkNames = this.method_1().method_15();
                        string name = (string)bookmarkNames[this.GetBookmarkState().method_9().Value];
                        if (!string.IsNullOrEmpty(name))
                        {
                            BookmarkEnd bookmarkEnd = new BookmarkEnd(this.method_5(), name);
                            var paragraph = this.method_1().method_19(this.GetBookmarkState().method_9().Value);
                            if (paragraph != null)
                                paragraph.ChildObjects.Add(bookmarkEnd);
                            else
                                this.method_1().method_16(bookmarkEnd);
                            this.method_1().method_15().Remove(this.GetBookmarkState().method_9().Value);
                        }
                    }
                    break;
                }
            // Range-start elements: SkipRangeStartAttribute reads their attributes and keeps none
            // of them, so nothing from these elements enters the model.
            case MathElementKind.const_68:
            case MathElementKind.const_70:
                {
                    result = this.method_3().method_6(length, new BodyReadCallback(this.SkipRangeStartAttribute));
                    break;
                }
            // Range-end elements are handled the same way by SkipRangeEndAttribute.
            case MathElementKind.const_69:
            case MathElementKind.const_71:
                {
                    result = this.method_3().method_6(length, new BodyReadCallback(this.SkipRangeEndAttribute));
                    break;
                }
            // Unknown element kinds are reported with int_3; nothing is read for them in this
            // method.
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }


    /// <summary>
    /// Each recognized attribute is read with the reader that matches its kind and then dropped:
    /// method_109 with the element length for const_0, const_3, const_6 and const_7, method_99 for
    /// const_1, const_2 and const_5, and method_93 for const_4. Other kinds return int_3 without
    /// reading.
    /// </summary>
    internal int SkipRangeStartAttribute(byte elementType, long length)
    {
        int result = ResultCodes.int_2;
        switch ((MathRunKind)elementType)
        {
            case MathRunKind.const_0:
                {
                    this.method_1().method_109((int)length);
                    break;
                }
            case MathRunKind.const_1:
                {
                    this.method_1().method_99();
                    break;
                }
            case MathRunKind.const_2:
                {
                    this.method_1().method_99();
                    break;
                }
            case MathRunKind.const_3:
                {
                    this.method_1().method_109((int)length);
                    break;
                }
            case MathRunKind.const_4:
                {
                    this.method_1().method_93();
                    break;
                }
            case MathRunKind.const_5:
                {
                    this.method_1().method_99();
                    break;
                }
            case MathRunKind.const_6:
            case MathRunKind.const_7:
                {
                    this.method_1().method_109((int)length);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Only const_4 (read with method_93) and const_5 (read with method_99) are recognized at the
    /// end of a range; every other kind returns int_3.
    /// </summary>
    internal int SkipRangeEndAttribute(byte elementType, long length)
    {
        int result = ResultCodes.int_2;
        switch ((MathRunKind)elementType)
        {
            case MathRunKind.const_4:
                {
                    this.method_1().method_93();
                    break;
                }
            case MathRunKind.const_5:
                {
                    this.method_1().method_99();
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Reads the two argument slots and the properties of the object built by ApplyMathElement
    /// const_49; the object itself is only passed down to control properties.
    /// </summary>
    internal int ApplySubscriptElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_55:
                {
                    // Each slot gets its own MathContainer tagged with a MathObjectKind and is
                    // read by calling back into ApplyMathElement with addMath true and no
                    // OfficeMath. At its start call this wraps the container in a new OfficeMath
                    // handed to method_32, so the slot's content is collected under that wrapper.
                    // The same pattern is used by every slot reader below.
                    MathObject element = new MathContainer(MathObjectKind.const_25);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_50:
                {
                    // Properties are read with the same mathObject and characterFormat, so control
                    // properties found inside end up in the format of this object's wrapper.
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplySubscriptProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Only element type 11 is accepted and forwarded to ApplyControlProperties; any other type
    /// returns int_3 without reading.
    /// </summary>
    internal int ApplySubscriptProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementType == 11)
        {
            result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Three argument slots, each a MathContainer of a distinct MathObjectKind, plus one properties
    /// element.
    /// </summary>
    internal int ApplySubSuperscriptElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_48:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplySubSuperscriptProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_56:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_24);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_55:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_25);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Same rule as ApplySubscriptProperties: element type 11 goes to ApplyControlProperties,
    /// everything else gets int_3.
    /// </summary>
    internal int ApplySubSuperscriptProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementType == 11)
        {
            result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// A radical has two slots, tagged MathObjectKind.const_8 and const_7, and a properties
    /// element.
    /// </summary>
    internal int ApplyRadicalElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_44:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyRadicalProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_9:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_7);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// const_12 goes to ApplyDegreeHide through method_14 and const_11 to the control properties;
    /// every other kind returns int_3.
    /// </summary>
    internal int ApplyRadicalProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_12:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyDegreeHide), mathObject);
                    break;
                }
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Only the value element (SmallIndexes.Zero) is accepted; the value from method_95 is passed
    /// to the object's method_57. The cast to ko throws InvalidCastException unless the object came
    /// from ApplyMathElement const_43.
    /// </summary>
    internal int ApplyDegreeHide(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;

        if (SmallIndexes.Zero == elementType)
        {
            var boolVal = this.method_1().method_95();
            ((ko)mathObject).method_57(boolVal);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// A phantom has one slot (MathObjectKind.const_8) and a properties element.
    /// </summary>
    internal int ApplyPhantomElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_41:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyPhantomProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Five flag kinds are routed through method_14 to one-value readers; each of those readers
    /// casts to km and stores the flag through its own setter: const_36 to method_57, const_45 to
    /// method_59, const_48 to method_61, const_49 to method_63 and const_50 to method_65.
    /// </summary>
    internal int ApplyPhantomProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_45:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyPhantomTransparent), mathObject);
                    break;
                }
            case MathSubElementKind.const_36:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyPhantomShow), mathObject);
                    break;
                }
            case MathSubElementKind.const_48:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyPhantomZeroAscent), mathObject);
                    break;
                }
            case MathSubElementKind.const_49:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyPhantomZeroDescent), mathObject);
                    break;
                }
            case MathSubElementKind.const_50:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyPhantomZeroWidth), mathObject);
                    break;
                }
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Same shape as the other flag readers: value element only, value from method_95 stored on the
    /// km object.
    /// </summary>
    internal int ApplyPhantomShow(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            ((km)mathObject).method_57(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyPhantomTransparent(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            ((km)mathObject).method_59(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyPhantomZeroAscent(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            ((km)mathObject).method_61(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyPhantomZeroDescent(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            ((km)mathObject).method_63(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyPhantomZeroWidth(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            ((km)mathObject).method_65(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Builds one text run. Characters, breaks, revision marks and formatting arrive as separate
    /// child elements and are applied to the TextRange prepared by ApplyMathElement const_42 or by
    /// ApplyRevisionRun.
    /// </summary>
    internal int ApplyMathRunElement(byte elementType, long length, TextRange textRange)//数学对象是文本
    {
        int result = ResultCodes.int_2;

        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            // Each character element appends a single character through ApplyTextCharacter, so a
            // run's text grows one element at a time.
            case MathElementKind.const_57:
                {
                    result = this.method_3().method_14(length, new ElementCallback<TextRange>(this.ApplyTextCharacter), textRange);
                    break;
                }
            // A page break is added to the run's owning paragraph through method_25 and takes over
            // the run's current character format; unlike the line and column breaks, IsCrBreak is
            // not set.
            case MathElementKind.const_59://PageBreak
                {
                    var brk = new Break(this.method_5(), BreakType.PageBreak);
                    brk.ClearType = sprヿ.const_0;
                    brk.TextRange.ApplyCharacterFormat(textRange.CharacterFormat);
                    textRange.OwnerParagraph.method_25(brk);
                    break;
                }
            case MathElementKind.const_60://LineBreak
                {
                    var brk = new Break(this.method_5(), BreakType.LineBreak);
                    brk.TextRange.Text = "\u000B";
                    brk.ClearType = sprヿ.const_0;
                    brk.IsCrBreak = true;
                    brk.TextRange.ApplyCharacterFormat(textRange.CharacterFormat);
                    textRange.OwnerParagraph.method_25(brk);
                    break;
                }
            case MathElementKind.const_62:
                {
                    this.isDeletion = false;
                    break;
                }
            // Deletion revision for this run: the flag is set before ApplyRevisionRun reads the
            // attributes, so that the mark built at const_14 is a Deletion.
            case MathElementKind.const_63:
                {
                    this.isDeletion = true;
                    result = this.method_3().method_9(length, new ElementCallback<TextRange>(this.ApplyRevisionRun), textRange);
                    break;
                }
            // Column break: IsCrBreak is set like the line break, but no text is assigned.
            case MathElementKind.const_64://ColumnBreak
                {
                    var brk = new Break(this.method_5(), BreakType.ColumnBreak);
                    brk.ClearType = sprヿ.const_0;
                    brk.IsCrBreak = true;
                    brk.TextRange.ApplyCharacterFormat(textRange.CharacterFormat);
                    textRange.OwnerParagraph.method_25(brk);
                    break;
                }
            case MathElementKind.const_65:
                {
                    this.method_1().method_92(1L);
                    var runProperties = new RunProperties("a:rpr");
                    runProperties.ReadBinary(this.method_1());
                    this.method_0(this.method_1());
                    break;
                }
            case MathElementKind.const_46:
                {
                    // Math-specific run properties are written into textRange.CharacterFormat,
                    // which is read once at the top of ApplyMathRunProperties.
                    result = this.method_3().method_9(length, new ElementCallback<TextRange>(this.ApplyMathRunProperties), textRange);
                    break;
                }
            case MathElementKind.const_45:
                {
                    // A run without a format gets an empty one first, so the character reader
                    // always receives a non-null target for its ApplyFormat call.
                    if (textRange.CharacterFormat == null)
                        textRange.CharacterFormat = new CharacterFormat();
                    result = this.GetCharacterReader().ApplyFormat(length, textRange.CharacterFormat, textRange);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Collects revision attributes for a run; the attribute elements must come before const_14,
    /// because the mark is built from whatever the fields hold when const_14 arrives.
    /// </summary>
    internal int ApplyRevisionRun(byte elementType, long length, TextRange textRange)
    {
        switch ((MiscElementType)elementType)
        {
            // The revision mark is put on the run read so far, then a new TextRange with the same
            // owner is added through method_28().method_25, and the remaining content is read into
            // it by ApplyMathRunElement. The case returns the nested result directly.
            case MiscElementType.const_14:
                {
                    CharacterFormat cf = textRange.CharacterFormat;
                    if (this.isDeletion)
                        cf.DeleteRevision = new EditRevision(EditRevisionType.Deletion, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
                    else
                        cf.InsertRevision = new EditRevision(EditRevisionType.Insertion, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
                    TextRange run = new TextRange(this.method_5());
                    run.SetOwner(textRange.Owner);
                    this.method_1().method_28().method_25(run);
                    run.CharacterFormat = new CharacterFormat(this.method_5());
                    return this.method_3().method_9(length, new ElementCallback<TextRange>(this.ApplyMathRunElement), run);
                }
            // Author, date, id and initials are only stored; nothing is built until const_14
            // arrives.
            case MiscElementType.const_0:
                {
                    this.revisionAuthor = this.method_1().method_109((int)length);
                    break;
                }
            case MiscElementType.const_1:
                {
                    this.revisionDate = this.method_1().method_109((int)length);
                    break;
                }
            case MiscElementType.const_2:
                {
                    this.revisionId = new long?((long)this.method_1().method_99());
                    break;
                }
            case MiscElementType.const_3:
                {
                    this.revisionInitials = this.method_1().method_109((int)length);
                    break;
                }
            default:
                return ResultCodes.int_3;
        }
        return ResultCodes.int_2;
    }

    /// <summary>
    /// Dispatches the six math run flags (literal, break, alignment point, script, style, normal
    /// text) to one-value readers through method_14. The format is taken once at the top, so it
    /// must already exist on the run, as it does for runs created in ApplyMathElement const_42 and
    /// ApplyRevisionRun.
    /// </summary>
    internal int ApplyMathRunProperties(byte elementType, long length, TextRange textRange)
    {
        int result = ResultCodes.int_2;
        CharacterFormat characterFormat = textRange.CharacterFormat;
        MathSubElementKind b = (MathSubElementKind)elementType;
        switch (b)
        {
            case MathSubElementKind.const_22://Literal
                {
                    result = this.method_3().method_14(length, new ElementCallback<CharacterFormat>(this.ApplyLiteral), characterFormat);
                    break;
                }
            case MathSubElementKind.const_5://BreakBin
                {
                    result = this.method_3().method_14(length, new ElementCallback<CharacterFormat>(this.ApplyLineBreak), characterFormat);
                    break;
                }
            case MathSubElementKind.const_0://Align
                {
                    result = this.method_3().method_14(length, new ElementCallback<CharacterFormat>(this.ApplyAlignmentPoint), characterFormat);
                    break;
                }
            case MathSubElementKind.const_34:
                {
                    result = this.method_3().method_14(length, new ElementCallback<CharacterFormat>(this.ApplyScript), characterFormat);
                    break;
                }
            case MathSubElementKind.const_42:
                {
                    result = this.method_3().method_14(length, new ElementCallback<CharacterFormat>(this.ApplyStyle), characterFormat);
                    break;
                }
            case MathSubElementKind.const_27://NormalText
                {
                    result = this.method_3().method_14(length, new ElementCallback<CharacterFormat>(this.ApplyNormalText), characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 becomes MathIsAlignmentPoint on the run's format; element types
    /// other than SmallIndexes.Zero return int_3.
    /// </summary>
    internal int ApplyAlignmentPoint(byte elementType, long length, CharacterFormat characterFormat)//Align
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            characterFormat.MathIsAlignmentPoint = value;
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Under SmallIndexes.One the integer from method_99 is given to a new jl through method_2, and
    /// that jl replaces MathLineBreak on the format.
    /// </summary>
    internal int ApplyLineBreak(byte elementType, long length, CharacterFormat characterFormat)//BreakBin
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.One == elementType)
        {
            jl lineBreakPrecedence = new jl();
            lineBreakPrecedence.method_2(this.method_1().method_99());
            characterFormat.MathLineBreak = lineBreakPrecedence;
        }
        else if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// MathIsLiteral is overwritten by the value from method_95 for the value element; other
    /// element types return int_3.
    /// </summary>
    internal int ApplyLiteral(byte elementType, long length, CharacterFormat characterFormat)//Literal
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            characterFormat.MathIsLiteral = this.method_1().method_95();
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// MathIsNormalText receives the value from method_95 for the value element; other element
    /// types return int_3.
    /// </summary>
    internal int ApplyNormalText(byte elementType, long length, CharacterFormat characterFormat)//NormalText
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            characterFormat.MathIsNormalText = this.method_1().method_95();
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93 onto js constants: 0 to const_3, 1 to const_2, 2 to const_5, 3
    /// to const_0, 4 to const_4, 5 to const_1. Any other code, for example 9, falls back to
    /// js.const_0, the same result as 3.
    /// </summary>
    internal int ApplyScript(byte elementType, long length, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 0:
                    {
                        characterFormat.MathScript = js.const_3;
                        break;
                    }
                case 1:
                    {
                        characterFormat.MathScript = js.const_2;
                        break;
                    }
                case 2:
                    {
                        characterFormat.MathScript = js.const_5;
                        break;
                    }
                case 3:
                    {
                        characterFormat.MathScript = js.const_0;
                        break;
                    }
                case 4:
                    {
                        characterFormat.MathScript = js.const_4;
                        break;
                    }
                case 5:
                    {
                        characterFormat.MathScript = js.const_1;
                        break;
                    }
                default:
                    {
                        characterFormat.MathScript = js.const_0;
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93 onto ju constants: 0 to const_1, 1 to const_3, 2 to const_2, 3
    /// to const_0. Out-of-range codes such as 7 give ju.const_2, the same result as 2.
    /// </summary>
    internal int ApplyStyle(byte elementType, long length, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 0:
                    {
                        characterFormat.MathStyle = ju.const_1;
                        break;
                    }
                case 1:
                    {
                        characterFormat.MathStyle = ju.const_3;
                        break;
                    }
                case 2:
                    {
                        characterFormat.MathStyle = ju.const_2;
                        break;
                    }
                case 3:
                    {
                        characterFormat.MathStyle = ju.const_0;
                        break;
                    }
                default:
                    {
                        characterFormat.MathStyle = ju.const_2;
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Appends one character per element. ReadFirstCharacter keeps only the first character read,
    /// so when method_109 returns "ab" only 'a' is appended, and an empty read appends '\0'. A null
    /// Text is replaced by an empty string before the append.
    /// </summary>
    internal int ApplyTextCharacter(byte elementType, long length, TextRange textRange)//character
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            char ch = this.ReadFirstCharacter((int)length);
            if (string.IsNullOrEmpty(textRange.Text))
                textRange.Text = "";
            textRange.Text += ch;
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Children of a paragraph-level math element: text runs, the paragraph's properties and nested
    /// formulas.
    /// </summary>
    internal int ApplyMathParagraphElement(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            // A text run directly in a math paragraph. It is owned by mathObject and added through
            // method_28().method_25 before reading, and its formatting is delegated to a
            // BodyTableReader taken from a new DocReader built over method_1() and method_5(). The
            // case returns the nested result directly.
            case MathElementKind.const_61:
                {
                    TextRange textRange = new TextRange(this.method_5());
                    textRange.SetOwner(mathObject);
                    this.method_1().method_28().method_25(textRange);
                    textRange.CharacterFormat = new CharacterFormat(this.method_5());
                    DocReader docReader = new DocReader(this.method_1(), this.method_5(), false);
                    BodyTableReader bodyReader = docReader.method_15();
                    return this.method_3().method_9(length, new ElementCallback<TextRange>(bodyReader.ApplyTextRangeFormat), textRange);
                }
            case MathElementKind.const_39:
                {
                    result = this.method_3().method_9(length, new ElementCallback<MathObject>(this.ApplyMathParagraphProperties), mathObject);
                    break;
                }
            case MathElementKind.const_37:
                {
                    // Nested formulas are read with addMath false, so the formula gets no separate
                    // wrapper, and control properties of the formula are kept in the fresh format
                    // the start branch creates.
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), mathObject, false, null);//OfficeMath
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Only element type 20 is accepted; it is read through method_14 as the justification of the
    /// math paragraph.
    /// </summary>
    internal int ApplyMathParagraphProperties(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (elementType == 20)
        {
            result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyMathParagraphJustification), mathObject);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93 onto AlignmentMode2: 0 to const_1, 1 to const_0, 2 to const_2,
    /// 3 to const_3, and any other code to const_0, the same as 1. The cast to MathContainer2 comes
    /// before the type check, so a wrong object type throws even when the element would have been
    /// rejected.
    /// </summary>
    internal int ApplyMathParagraphJustification(byte elementType, long length, MathObject mathObject)
    {
        MathContainer2 mathPara = (MathContainer2)mathObject;
        int result = ResultCodes.int_2;
        if (elementType == SmallIndexes.Zero)
        {
            switch (this.method_1().method_93())
            {
                case 0:
                    {
                        mathPara.method_57(AlignmentMode2.const_1);
                        break;
                    }
                case 1:
                    {
                        mathPara.method_57(AlignmentMode2.const_0);

                        break;
                    }
                case 2:
                    {
                        mathPara.method_57(AlignmentMode2.const_2);
                        break;
                    }
                case 3:
                    {
                        mathPara.method_57(AlignmentMode2.const_3);
                        break;
                    }
                default:
                    {
                        mathPara.method_57(AlignmentMode2.const_0);
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The object built by ApplyMathElement const_34 has one base slot (const_13), two further
    /// slots (const_56 and const_55) and a properties element.
    /// </summary>
    internal int ApplyAccentElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_35:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyAccentProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_56:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_25);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_55:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_24);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Routes the accent-related flags and the accent character to one-value readers through
    /// method_14; const_11 carries the control properties into characterFormat.
    /// </summary>
    internal int ApplyAccentProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_15:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyAccentGrow), mathObject);
                    break;
                }
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            case MathSubElementKind.const_8:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyAccentCharacter), mathObject);
                    break;
                }
            case MathSubElementKind.const_44:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyAccentCompact), mathObject);
                    break;
                }
            case MathSubElementKind.const_43:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyAccentStretch), mathObject);
                    break;
                }
            case MathSubElementKind.const_21:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyAccentJustification), mathObject);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 is passed to method_65 of the MathSpacerObject. The cast happens
    /// before the element type is checked, so a wrong object type fails even for a rejected
    /// element.
    /// </summary>
    internal int ApplyAccentCompact(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathSpacerObject mathAcc = (MathSpacerObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            mathAcc.method_65(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Same shape as ApplyAccentCompact, but the flag goes to method_63.
    /// </summary>
    internal int ApplyAccentStretch(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathSpacerObject mathAcc = (MathSpacerObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            mathAcc.method_63(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93: 1 gives SpacingUnit.const_2, while 0 and every other code give
    /// SpacingUnit.const_1.
    /// </summary>
    internal int ApplyAccentJustification(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathSpacerObject mathAcc = (MathSpacerObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 1:
                    {
                        mathAcc.method_61(SpacingUnit.const_2);
                        break;
                    }
                case 0:
                    {
                        mathAcc.method_61(SpacingUnit.const_1);
                        break;
                    }
                default:
                    {
                        mathAcc.method_61(SpacingUnit.const_1);
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Same shape as the other accent flags, storing through method_59.
    /// </summary>
    internal int ApplyAccentGrow(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathSpacerObject mathAcc = (MathSpacerObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            var value = this.method_1().method_95();
            mathAcc.method_59(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Only the first character read is kept and passed to method_57; an empty read stores '\0'.
    /// </summary>
    internal int ApplyAccentCharacter(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            MathSpacerObject mathAcc = (MathSpacerObject)mathObject;
            mathAcc.method_57(this.ReadFirstCharacter((int)length));
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// A matrix consists of row elements (const_33) read through ApplyMatrixRow, and one properties
    /// element (const_32).
    /// </summary>
    internal int ApplyMatrixElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_33:
                {
                    result = this.method_3().method_9(length, new ElementCallback<MathObject>(this.ApplyMatrixRow), mathObject);
                    break;
                }
            case MathElementKind.const_32:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyMatrixProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Matrix properties: the column list, base justification, gaps, spacing and placeholder hiding
    /// are routed to their readers; const_11 carries the control properties into characterFormat.
    /// </summary>
    internal int ApplyMatrixProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_25:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyMatrixColumns), mathObject, characterFormat);
                    break;
                }
            case MathSubElementKind.const_3:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyMatrixBaseJustification), mathObject);
                    break;
                }
            case MathSubElementKind.const_6:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyColumnGap), mathObject);
                    break;
                }
            case MathSubElementKind.const_7:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyColumnGapRule), mathObject);
                    break;
                }
            case MathSubElementKind.const_10:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyColumnSpacing), mathObject);
                    break;
                }
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            case MathSubElementKind.const_30:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyPlaceholderHide), mathObject);
                    break;
                }
            case MathSubElementKind.const_32:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyRowSpacing), mathObject);
                    break;
                }
            case MathSubElementKind.const_33:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyRowSpacingRule), mathObject);
                    break;
                }
            case MathSubElementKind.const_51:
            case MathSubElementKind.const_52:
                {
                    // These two kinds carry an integer that SkipIntegerValue reads without storing
                    // anything on the matrix.
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.SkipIntegerValue), mathObject);
                    break;
                }

            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 is passed to the matrix's method_65; other element types return
    /// int_3.
    /// </summary>
    internal int ApplyPlaceholderHide(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            ((MathMatrixObject)mathObject).method_65(this.method_1().method_95());
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// ReadOptionalInteger leaves the value null for anything but the value element, so the
    /// matrix's method_69 is only called when an integer was actually read, and the reader's result
    /// code is passed through unchanged.
    /// </summary>
    internal int ApplyRowSpacing(byte elementType, long length, MathObject mathObject)
    {
        System.Nullable<int> nullable;
        int result = this.ReadOptionalInteger(out nullable, elementType);
        if (nullable != null)
        {
            ((MathMatrixObject)mathObject).method_69(nullable.Value);
        }
        return result;
    }

    /// <summary>
    /// ReadSpacingRule clamps the raw integer into 0..4 before converting it to OperatorSymbol; the
    /// matrix's method_67 is only called when a value was read.
    /// </summary>
    internal int ApplyRowSpacingRule(byte elementType, long length, MathObject mathObject)
    {
        MathMatrixObject matrix = (MathMatrixObject)mathObject;
        System.Nullable<OperatorSymbol> nullable;
        int result = this.ReadSpacingRule(out nullable, elementType);
        if (nullable != null)
        {
            matrix.method_67(nullable.Value);
        }
        return result;
    }

    /// <summary>
    /// Only element type 30, the column list, is accepted; each entry inside it goes to
    /// ApplyMatrixColumn.
    /// </summary>
    internal int ApplyMatrixColumns(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementType == 30)
        {
            result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyMatrixColumn), mathObject, characterFormat);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Element type 31 is passed on with the same element type, so the type check at the top of
    /// ApplyMatrixColumnProperties succeeds.
    /// </summary>
    internal int ApplyMatrixColumn(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementType == 31)
        {
            result = this.ApplyMatrixColumnProperties(elementType, length, mathObject, characterFormat);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyMatrixColumnProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementType == 31)
        {
            // The column list is fetched through method_70 before the attributes are read. The new
            // MathFrameObject is only completed after method_9 has run ApplyColumnAttributes,
            // because justification and count arrive as attributes into the shared fields.
            MathMatrixRowCollection columns = ((MathMatrixObject)mathObject).method_70();
            MathFrameObject column = new MathFrameObject();
            result = this.method_3().method_9(length, new ElementCallback<MathObject>(this.ApplyColumnAttributes), mathObject);
            // The collected justification and count are applied in this order, then both fields
            // are reset. Without the reset, a later column without attributes would take the
            // previous column's values: count 3 followed by a bare column would give that column
            // count 3 instead of 1.
            column.method_2(this.columnJustification);
            columns.method_2(column, this.columnCount);
            this.columnCount = 1;
            this.columnJustification = HorizontalPosition.None;
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Column attributes are not applied directly; const_24 and const_9 each fill a shared field
    /// (columnJustification, columnCount) through method_11, and ApplyMatrixColumnProperties uses
    /// them afterwards.
    /// </summary>
    internal int ApplyColumnAttributes(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_24:
                {
                    result = this.method_3().method_11(length, new BodyReadCallback(this.ApplyColumnJustification));
                    break;
                }
            case MathSubElementKind.const_9:
                {
                    result = this.method_3().method_11(length, new BodyReadCallback(this.ApplyColumnCount));
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93: 0 to Center, 1 to Inside, 2 to Left, 3 to Outside, 4 to Right;
    /// any other code gives Center, the same as 0.
    /// </summary>
    internal int ApplyColumnJustification(byte elementType, long length)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 0:
                    {
                        this.columnJustification = HorizontalPosition.Center;
                        break;
                    }
                case 1:
                    {
                        this.columnJustification = HorizontalPosition.Inside;
                        break;
                    }
                case 2:
                    {
                        this.columnJustification = HorizontalPosition.Left;
                        break;
                    }
                case 3:
                    {
                        this.columnJustification = HorizontalPosition.Outside;
                        break;
                    }
                case 4:
                    {
                        this.columnJustification = HorizontalPosition.Right;
                        break;
                    }
                default:
                    {
                        this.columnJustification = HorizontalPosition.Center;
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }

        return result;
    }

    internal int ApplyColumnCount(byte elementType, long length)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_99();
            // Clamps the count into 1..255: 0 or -4 become 1, 300 becomes 255, and 4 stays 4.
            columnCount = value < 1 ? 1 : (value > 255 ? 255 : value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The integer from method_99 is passed unchanged to the matrix's method_63.
    /// </summary>
    internal int ApplyColumnSpacing(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            ((MathMatrixObject)mathObject).method_63(method_1().method_99());
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Clamps the raw integer into 0..4 before the cast to OperatorSymbol: -2 becomes 0, 7 becomes
    /// 4, and 3 stays 3.
    /// </summary>
    internal int ApplyColumnGapRule(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_99();
            ((MathMatrixObject)mathObject).method_61((OperatorSymbol)((value < 0) ? 0 : ((value > 4) ? 4 : value)));
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The integer from method_99 is passed unchanged to the matrix's method_59.
    /// </summary>
    internal int ApplyColumnGap(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            ((MathMatrixObject)mathObject).method_59(method_1().method_99());
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Unlike the other readers, this one does not check the element type: whatever element arrives
    /// is read with method_93 through ReadVerticalJustification, and the result is always int_2.
    /// </summary>
    internal int ApplyMatrixBaseJustification(byte elementType, long length, MathObject mathObject)
    {
        ((MathMatrixObject)mathObject).method_57(ReadVerticalJustification());
        return ResultCodes.int_2;
    }

    /// <summary>
    /// Each row is a single slot container read recursively; element types other than 13 return
    /// int_3.
    /// </summary>
    internal int ApplyMatrixRow(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (elementType == 13)
        {
            MathObject element = new MathContainer(MathObjectKind.const_8);
            result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// const_23 and const_13 both produce a slot of MathObjectKind.const_8, and const_25 and
    /// const_27 both lead to the properties reader, so either element type is accepted for the same
    /// role.
    /// </summary>
    internal int ApplyEquationElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_23:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_25:
            case MathElementKind.const_27:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyEquationProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Accepts only element type 11 and forwards it to ApplyControlProperties; everything else
    /// returns int_3.
    /// </summary>
    internal int ApplyEquationProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementType == 11)
        {
            result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// One slot (const_13) and a properties element (const_22) for the object built by
    /// ApplyMathElement const_21.
    /// </summary>
    internal int ApplyGroupCharacterElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_22:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyGroupCharacterProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Besides control properties, the group character, its vertical justification and its position
    /// are each read through method_14 by a one-value reader that casts to MathBoxObject.
    /// </summary>
    internal int ApplyGroupCharacterProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathSubElementKind kind = (MathSubElementKind)elementType;
        switch (kind)
        {
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            case MathSubElementKind.const_8:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyGroupCharacter), mathObject);
                    break;
                }
            case MathSubElementKind.const_47:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyGroupCharacterVerticalJustification), mathObject);
                    break;
                }
            case MathSubElementKind.const_31:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyGroupCharacterPosition), mathObject);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Stores only the first character read, through method_57; an empty read stores '\0'.
    /// </summary>
    internal int ApplyGroupCharacter(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            ((MathBoxObject)mathObject).method_57(this.ReadFirstCharacter((int)length));
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93: 1 gives ShapeKind3.const_0, while 0 and any other code give
    /// ShapeKind3.const_1.
    /// </summary>
    internal int ApplyGroupCharacterPosition(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 1:
                    {
                        ((MathBoxObject)mathObject).method_59(ShapeKind3.const_0);
                        break;
                    }
                case 0:
                    {
                        ((MathBoxObject)mathObject).method_59(ShapeKind3.const_1);
                        break;
                    }
                default:
                    {
                        ((MathBoxObject)mathObject).method_59(ShapeKind3.const_1);
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93: 1 gives MathVerticalKind.const_0, while 0 and any other code
    /// give MathVerticalKind.const_1.
    /// </summary>
    internal int ApplyGroupCharacterVerticalJustification(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 1:
                    {
                        ((MathBoxObject)mathObject).method_61(MathVerticalKind.const_0);
                        break;
                    }
                case 0:
                    {
                        ((MathBoxObject)mathObject).method_61(MathVerticalKind.const_1);
                        break;
                    }
                default:
                    {
                        ((MathBoxObject)mathObject).method_61(MathVerticalKind.const_1);
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Besides the usual slot (const_13) and properties (const_20), const_16 opens a second slot
    /// tagged MathObjectKind.const_14.
    /// </summary>
    internal int ApplyLimitLowerElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_20:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyLimitLowerProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_16:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_14);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Only element type 11 is accepted, as control properties; everything else returns int_3.
    /// </summary>
    internal int ApplyLimitLowerProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        if (elementType == 11)
        {
            result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The two slots use different MathObjectKind tags: const_10 becomes const_11 and const_36
    /// becomes const_12, so the two parts remain distinguishable after reading.
    /// </summary>
    internal int ApplyFractionElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_10:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_11);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_18:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyFractionProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_36:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_12);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// const_46 sets the fraction type through ApplyFractionType; const_11 carries the control
    /// properties.
    /// </summary>
    internal int ApplyFractionProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathSubElementKind kind = (MathSubElementKind)elementType;
        switch (kind)
        {
            case MathSubElementKind.const_46:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyFractionType), mathObject);
                    break;
                }
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93 onto AlignmentKind: 0 to const_0, 1 to const_1, 2 to const_2, 3
    /// to const_3; any other code gives const_0, the same as 0.
    /// </summary>
    internal int ApplyFractionType(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathGroupObject fraction = (MathGroupObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 0:
                    {
                        fraction.method_57(AlignmentKind.const_0);
                        break;
                    }
                case 1:
                    {
                        fraction.method_57(AlignmentKind.const_1);
                        break;
                    }
                case 2:
                    {
                        fraction.method_57(AlignmentKind.const_2);
                        break;
                    }
                case 3:
                    {
                        fraction.method_57(AlignmentKind.const_3);
                        break;
                    }
                default:
                    {
                        fraction.method_57(AlignmentKind.const_0);
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// One slot kind (const_13) may occur for each row, and one properties element (const_15).
    /// </summary>
    internal int ApplyEquationArrayElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((MathElementKind)elementType)
        {
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_15:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyEquationArrayProperties), mathObject, characterFormat);
                    break;
                }
            default:
                result = ResultCodes.int_3;
                break;
        }
        return result;
    }

    /// <summary>
    /// Routes distances, base justification and row spacing to readers that cast to
    /// MathAccentObject; const_52 is read and dropped through SkipIntegerValue.
    /// </summary>
    internal int ApplyEquationArrayProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_23:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyMaxDistance), mathObject);
                    break;
                }
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            case MathSubElementKind.const_3:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyEquationArrayBaseJustification), mathObject);
                    break;
                }
            case MathSubElementKind.const_33:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyEquationRowSpacingRule), mathObject);
                    break;
                }
            case MathSubElementKind.const_28:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyObjectDistance), mathObject);
                    break;
                }
            case MathSubElementKind.const_32:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyEquationRowSpacing), mathObject);
                    break;
                }
            case MathSubElementKind.const_52:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.SkipIntegerValue), mathObject);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Like ApplyMatrixBaseJustification, this does not check the element type and always returns
    /// int_2 after reading through ReadVerticalJustification.
    /// </summary>
    internal int ApplyEquationArrayBaseJustification(byte elementType, long length, MathObject mathObject)
    {
        ((MathAccentObject)mathObject).method_57(ReadVerticalJustification());
        return ResultCodes.int_2;
    }

    /// <summary>
    /// The value from method_95 is passed to method_59 of the MathAccentObject.
    /// </summary>
    internal int ApplyMaxDistance(byte elementType, long length, MathObject mathObject)
    {
        MathAccentObject equationArray = (MathAccentObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            equationArray.method_59(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 is passed to method_61 of the MathAccentObject.
    /// </summary>
    internal int ApplyObjectDistance(byte elementType, long length, MathObject mathObject)
    {
        MathAccentObject equationArray = (MathAccentObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            equationArray.method_61(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The row spacing is applied only when ReadOptionalInteger read a value; otherwise its int_3
    /// result is returned and the object is left unchanged.
    /// </summary>
    internal int ApplyEquationRowSpacing(byte elementType, long length, MathObject mathObject)
    {
        System.Nullable<int> nullable;
        int result = this.ReadOptionalInteger(out nullable, elementType);
        if (nullable != null)
        {
            ((MathAccentObject)mathObject).method_65(nullable.Value);
        }
        return result;
    }

    /// <summary>
    /// The spacing rule is clamped into 0..4 by ReadSpacingRule, and method_63 is only called when
    /// a rule was read.
    /// </summary>
    internal int ApplyEquationRowSpacingRule(byte elementType, long length, MathObject mathObject)
    {
        MathAccentObject equationArray = (MathAccentObject)mathObject;
        System.Nullable<OperatorSymbol> nullable;
        int result = this.ReadSpacingRule(out nullable, elementType);
        if (nullable != null)
        {
            equationArray.method_63(nullable.Value);
        }
        return result;
    }

    /// <summary>
    /// Collects revision attributes for a whole block of content; the isDeletion flag and the
    /// cleared fields are prepared by ApplyMathElement const_62 or const_63 before this runs.
    /// </summary>
    internal int ApplyRevisionElement(byte elementType, long length, MathObject mathObject)
    {
        switch ((MiscElementType)elementType)
        {
            case MiscElementType.const_0://author
                {
                    this.revisionAuthor = this.method_1().method_109((int)length);
                    break;
                }
            case MiscElementType.const_1://date
                {
                    this.revisionDate = this.method_1().method_109((int)length);
                    break;
                }
            case MiscElementType.const_2://id
                {
                    this.revisionId = new long?((long)this.method_1().method_99());
                    break;
                }
            case MiscElementType.const_3://initials
                {
                    this.revisionInitials = this.method_1().method_109((int)length);
                    break;
                }
            // Content under the revision is read as ordinary runs. A new Paragraph is added
            // through method_28().method_25, and BodyTableReader.ApplyRunElement reads into it
            // with a format that already carries the Insertion or Deletion mark, built from the
            // fields as they stand now, so attribute elements must precede this one.
            case MiscElementType.const_4:
                {
                    CharacterFormat characterFormat = new CharacterFormat();
                    if (this.isDeletion)
                        characterFormat.DeleteRevision = new EditRevision(EditRevisionType.Deletion, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
                    else
                        characterFormat.InsertRevision = new EditRevision(EditRevisionType.Insertion, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
                    DocReader docReader = new DocReader(this.method_1(), this.method_5(), false);
                    BodyTableReader bodyReader = docReader.method_15();
                    Paragraph paragraph = new Paragraph(this.method_5());
                    this.method_1().method_28().method_25(paragraph);
                    return this.method_3().method_10<Paragraph>(length, new ParagraphElementHandler<Paragraph>(bodyReader.ApplyRunElement), paragraph, characterFormat);
                }
            default:
                return ResultCodes.int_3;
        }
        return ResultCodes.int_2;
    }

    /// <summary>
    /// One slot (const_13) and a properties element (const_12).
    /// </summary>
    internal int ApplyNaryElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((MathElementKind)elementType)
        {
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_12:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyNaryProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// The cast to MathNaryObject happens on entry, before the element type is checked, so every
    /// property path requires the object built by ApplyMathElement const_11.
    /// </summary>
    internal int ApplyNaryProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathNaryObject mathNarity = (MathNaryObject)mathObject;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10<MathNaryObject>(length, new ParagraphElementHandler<MathNaryObject>(this.ApplyControlProperties), mathNarity, characterFormat);
                    break;
                }
            case MathSubElementKind.const_14:
                {
                    result = this.method_3().method_14<MathNaryObject>(length, new ElementCallback<MathNaryObject>(this.ApplyNaryLimitLocation), mathNarity);
                    break;
                }
            case MathSubElementKind.const_15:
                {
                    result = this.method_3().method_14<MathNaryObject>(length, new ElementCallback<MathNaryObject>(this.ApplyNaryGrow), mathNarity);
                    break;
                }
            case MathSubElementKind.const_4:
                {
                    result = this.method_3().method_14<MathNaryObject>(length, new ElementCallback<MathNaryObject>(this.ApplyNaryCharacter), mathNarity);
                    break;
                }
            case MathSubElementKind.const_37:
                {
                    result = this.method_3().method_14<MathNaryObject>(length, new ElementCallback<MathNaryObject>(this.ApplyNarySuperscriptHide), mathNarity);
                    break;
                }
            case MathSubElementKind.const_35:
                {
                    result = this.method_3().method_14<MathNaryObject>(length, new ElementCallback<MathNaryObject>(this.ApplyNarySubscriptHide), mathNarity);
                    break;
                }

            case MathSubElementKind.const_51:
                {
                    result = this.method_3().method_14<MathNaryObject>(length, new ElementCallback<MathNaryObject>(this.SkipIntegerValue), mathNarity);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Reads an integer through method_99 for the value element and discards it, so that the
    /// matrix, equation-array and n-ary properties that route here change nothing on their objects.
    /// </summary>
    internal int SkipIntegerValue(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_99();
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Stores only the first character read, through method_57; an empty read stores '\0'.
    /// </summary>
    internal int ApplyNaryCharacter(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathNaryObject mathNarity = (MathNaryObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            mathNarity.method_57(ReadFirstCharacter((int)length));
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Also reads a character: the first character read is passed to method_59, and an empty read
    /// passes '\0'.
    /// </summary>
    internal int ApplyNaryLimitLocation(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathNaryObject mathNarity = (MathNaryObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            mathNarity.method_59(ReadFirstCharacter((int)length));
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 is passed to method_63 of the MathNaryObject.
    /// </summary>
    internal int ApplyNaryGrow(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathNaryObject mathNarity = (MathNaryObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            mathNarity.method_63(method_1().method_95());
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Passes the first character read to method_61, following the same rule as the other character
    /// readers.
    /// </summary>
    internal int ApplyNarySubscriptHide(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathNaryObject mathNarity = (MathNaryObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            mathNarity.method_61(ReadFirstCharacter((int)length));
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93: 1 gives jg.const_1, while 0 and any other code give
    /// jg.const_0.
    /// </summary>
    internal int ApplyNarySuperscriptHide(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        MathNaryObject largeOperators = (MathNaryObject)mathObject;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 1:
                    {
                        largeOperators.method_65(jg.const_1);
                        break;
                    }
                case 0:
                    {
                        largeOperators.method_65(jg.const_0);
                        break;
                    }
                default:
                    {
                        largeOperators.method_65(jg.const_0);
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// One slot (const_13) and a properties element (const_8) for the object built by
    /// ApplyMathElement const_7.
    /// </summary>
    internal int ApplyBoxElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_8:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyBoxProperties), mathObject, characterFormat);
                    break;
                }
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Routes five flags to readers that each cast to MathDelimiterObject; const_11 carries the
    /// control properties into characterFormat.
    /// </summary>
    internal int ApplyBoxProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathSubElementKind kind = (MathSubElementKind)elementType;
        switch (kind)
        {
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            case MathSubElementKind.const_5:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyBoxBreak), mathObject);
                    break;
                }
            case MathSubElementKind.const_0:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyBoxAlignment), mathObject);
                    break;
                }
            case MathSubElementKind.const_26:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyBoxNoBreak), mathObject);
                    break;
                }
            case MathSubElementKind.const_29:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyBoxOperatorEmulator), mathObject);
                    break;
                }
            case MathSubElementKind.const_13:
                {
                    result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyBoxDifferential), mathObject);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 is passed to method_57 of the MathDelimiterObject.
    /// </summary>
    internal int ApplyBoxAlignment(byte elementType, long length, MathObject mathObject)
    {
        MathDelimiterObject mathChar = (MathDelimiterObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var val = method_1().method_95();
            mathChar.method_57(val);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Under SmallIndexes.One the integer from method_99 is given to a new jl through method_2, and
    /// that jl is passed to method_59 of the object.
    /// </summary>
    internal int ApplyBoxBreak(byte elementType, long length, MathObject mathObject)
    {
        MathDelimiterObject mathChar = (MathDelimiterObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.One == elementType)
        {
            jl jc = new jl();
            jc.method_2(this.method_1().method_99());
            mathChar.method_59(jc);
        }
        else if (SmallIndexes.Zero == elementType)
        {
            var val = this.method_1().method_95();
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 is passed to method_61 of the MathDelimiterObject.
    /// </summary>
    internal int ApplyBoxDifferential(byte elementType, long length, MathObject mathObject)
    {
        MathDelimiterObject mathChar = (MathDelimiterObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var val = method_1().method_95();
            mathChar.method_61(val);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 is passed to method_63 of the MathDelimiterObject.
    /// </summary>
    internal int ApplyBoxNoBreak(byte elementType, long length, MathObject mathObject)
    {
        MathDelimiterObject mathChar = (MathDelimiterObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var val = method_1().method_95();
            mathChar.method_63(val);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// The value from method_95 is passed to method_65 of the MathDelimiterObject.
    /// </summary>
    internal int ApplyBoxOperatorEmulator(byte elementType, long length, MathObject mathObject)
    {
        MathDelimiterObject mathChar = (MathDelimiterObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var val = method_1().method_95();
            mathChar.method_65(val);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }


    /// <summary>
    /// One slot (const_13) and a properties element (const_6) for the object built by
    /// ApplyMathElement const_5.
    /// </summary>
    internal int ApplyBorderBoxElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_6:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyBorderBoxProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Each hide or strike flag reaches a reader that stores it through its own setter: top to
    /// method_65, bottom to method_67, left to method_71, right to method_69, horizontal strike to
    /// method_57, vertical to method_61, bottom-left-to-top-right to method_63, and
    /// top-left-to-bottom-right to method_59.
    /// </summary>
    internal int ApplyBorderBoxProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathBorderObject box = (MathBorderObject)mathObject;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_38:
                {
                    result = this.method_3().method_14<MathBorderObject>(length, new ElementCallback<MathBorderObject>(this.ApplyHideTop), box);
                    break;
                }
            case MathSubElementKind.const_39:
                {
                    result = this.method_3().method_14<MathBorderObject>(length, new ElementCallback<MathBorderObject>(this.ApplyHideBottom), box);
                    break;
                }
            case MathSubElementKind.const_40:
                {
                    result = this.method_3().method_14<MathBorderObject>(length, new ElementCallback<MathBorderObject>(this.ApplyHideLeft), box);
                    break;
                }
            case MathSubElementKind.const_41:
                {
                    result = this.method_3().method_14<MathBorderObject>(length, new ElementCallback<MathBorderObject>(this.ApplyHideRight), box);
                    break;
                }
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10<MathBorderObject>(length, new ParagraphElementHandler<MathBorderObject>(this.ApplyControlProperties), box, characterFormat);
                    break;
                }
            case MathSubElementKind.const_16:
                {
                    result = this.method_3().method_14<MathBorderObject>(length, new ElementCallback<MathBorderObject>(this.ApplyStrikeHorizontal), box);
                    break;
                }
            case MathSubElementKind.const_17:
                {
                    result = this.method_3().method_14<MathBorderObject>(length, new ElementCallback<MathBorderObject>(this.ApplyStrikeVertical), box);
                    break;
                }
            case MathSubElementKind.const_18:
                {
                    result = this.method_3().method_14<MathBorderObject>(length, new ElementCallback<MathBorderObject>(this.ApplyStrikeBottomLeftToTopRight), box);
                    break;
                }
            case MathSubElementKind.const_19:
                {
                    result = this.method_3().method_14<MathBorderObject>(length, new ElementCallback<MathBorderObject>(this.ApplyStrikeTopLeftToBottomRight), box);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Like the other border flags, only the value element is accepted; its value from method_95
    /// goes to method_69.
    /// </summary>
    internal int ApplyHideRight(byte elementType, long length, MathObject mathObject)
    {
        MathBorderObject boxPr = (MathBorderObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            boxPr.method_69(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyHideLeft(byte elementType, long length, MathObject mathObject)
    {
        MathBorderObject boxPr = (MathBorderObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            boxPr.method_71(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyHideBottom(byte elementType, long length, MathObject mathObject)
    {
        MathBorderObject boxPr = (MathBorderObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            boxPr.method_67(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyHideTop(byte elementType, long length, MathObject mathObject)
    {
        MathBorderObject boxPr = (MathBorderObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            boxPr.method_65(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyStrikeTopLeftToBottomRight(byte elementType, long length, MathObject mathObject)
    {
        MathBorderObject boxPr = (MathBorderObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            boxPr.method_59(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyStrikeBottomLeftToTopRight(byte elementType, long length, MathObject mathObject)
    {
        MathBorderObject boxPr = (MathBorderObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            boxPr.method_63(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyStrikeVertical(byte elementType, long length, MathObject mathObject)
    {
        MathBorderObject boxPr = (MathBorderObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            boxPr.method_61(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyStrikeHorizontal(byte elementType, long length, MathObject mathObject)
    {
        MathBorderObject boxPr = (MathBorderObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_95();
            boxPr.method_57(value);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// One slot (const_13) and a properties element (const_4) for the object built by
    /// ApplyMathElement const_3.
    /// </summary>
    internal int ApplyBarElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)//bar
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_4:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyBarProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// const_31 sets the bar position; const_11 carries the control properties; other kinds return
    /// int_3.
    /// </summary>
    internal int ApplyBarProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)//BarPr
    {
        int result = ResultCodes.int_2;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_31:
                {
                    result = this.method_3().method_14<MathObject>(length, new ElementCallback<MathObject>(this.ApplyBarPosition), mathObject);
                    break;
                }
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10<MathObject>(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Maps the code from method_93: 1 gives ShapeKind3.const_0, while 0 and any other code give
    /// ShapeKind3.const_1, the same mapping as ApplyGroupCharacterPosition.
    /// </summary>
    internal int ApplyBarPosition(byte elementType, long length, MathObject mathObject)
    {
        MathFractionObject bar = (MathFractionObject)mathObject;
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            switch (this.method_1().method_93())
            {
                case 1:
                    {
                        bar.method_57(ShapeKind3.const_0);
                        break;
                    }
                case 0:
                    {
                        bar.method_57(ShapeKind3.const_1);
                        break;
                    }
                default:
                    {
                        bar.method_57(ShapeKind3.const_1);
                        break;
                    }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// One slot (const_13) and a properties element (const_1) for the MathRun2 built by
    /// ApplyMathElement const_0.
    /// </summary>
    internal int ApplyFunctionElement(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)//函数
    {
        int result = ResultCodes.int_2;
        MathElementKind kind = (MathElementKind)elementType;
        switch (kind)
        {
            case MathElementKind.const_13:
                {
                    MathObject element = new MathContainer(MathObjectKind.const_8);
                    result = this.method_3().method_7(length, new CommentElementHandler(this.ApplyMathElement), element, true, null);
                    break;
                }
            case MathElementKind.const_1:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyFunctionProperties), mathObject, characterFormat);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// const_8 reads a character into the MathRun2 through ApplyFunctionName; const_11 carries the
    /// control properties.
    /// </summary>
    internal int ApplyFunctionProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        switch ((MathSubElementKind)elementType)
        {
            case MathSubElementKind.const_11:
                {
                    result = this.method_3().method_10(length, new ParagraphElementHandler<MathObject>(this.ApplyControlProperties), mathObject, characterFormat);
                    break;
                }
            case MathSubElementKind.const_8:
                {
                    result = this.method_3().method_14<MathObject>(length, new ElementCallback<MathObject>(this.ApplyFunctionName), mathObject);
                    break;
                }
            default:
                {
                    result = ResultCodes.int_3;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Only the first character read is stored through method_57 of the MathRun2; an empty read
    /// stores '\0'.
    /// </summary>
    internal int ApplyFunctionName(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            ((MathRun2)mathObject).method_57(ReadFirstCharacter((int)length));
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Only element type 2 is accepted; it leads to ApplyArgumentSize on the same object.
    /// </summary>
    internal int ApplyArgumentProperties(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (elementType == 2)
        {
            result = this.method_3().method_14(length, new ElementCallback<MathObject>(this.ApplyArgumentSize), mathObject);
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    internal int ApplyArgumentSize(byte elementType, long length, MathObject mathObject)
    {
        int result = ResultCodes.int_2;
        if (SmallIndexes.Zero == elementType)
        {
            int value = method_1().method_99();
            // A zero value is skipped, so method_57 is only called for non-zero sizes; 0 leaves
            // the container unchanged, while -1 or 2 are passed on. The as cast makes a
            // non-container object a silent no-op instead of an exception.
            if (value != default(int))
            {
                var container = mathObject as MathContainer;
                if (container != null)
                {
                    container.method_57(value);
                }
            }
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Fills characterFormat from a control-properties element: const_16 and const_15 read revision
    /// attributes with isDeletion set to false or true, and const_1 hands the whole format element
    /// to the character reader, with no run as target.
    /// </summary>
    internal int ApplyControlProperties(byte elementType, long length, MathObject mathObject, CharacterFormat characterFormat)
    {
        int result = ResultCodes.int_2;
        MathFormatKind kind = (MathFormatKind)elementType;
        switch (kind)
        {
            case MathFormatKind.const_16:
                {
                    this.isDeletion = false;
                    result = this.method_3().method_9(length, new ElementCallback<CharacterFormat>(this.ApplyRevisionProperties), characterFormat);
                    break;
                }
            case MathFormatKind.const_15:
                {
                    this.isDeletion = true;
                    result = this.method_3().method_9(length, new ElementCallback<CharacterFormat>(this.ApplyRevisionProperties), characterFormat);
                    break;
                }
            case MathFormatKind.const_1:
                {
                    result = this.GetCharacterReader().ApplyFormat(length, characterFormat, null);
                    break;
                }
            // Unrecognized kinds keep result at int_2 and read nothing, unlike most handlers,
            // which report int_3.
            default:
                {
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Collects revision attributes for a control format; the mark is built when const_8 arrives,
    /// so attribute elements must come first.
    /// </summary>
    internal int ApplyRevisionProperties(byte elementType, long length, CharacterFormat characterFormat)
    {
        switch ((MiscElementType)elementType)
        {
            case MiscElementType.const_0:
                {
                    this.revisionAuthor = this.method_1().method_109((int)length);
                    break;
                }
            case MiscElementType.const_1:
                {
                    this.revisionDate = this.method_1().method_109((int)length);
                    break;
                }
            case MiscElementType.const_2:
                {
                    this.revisionId = new long?((long)this.method_1().method_99());
                    break;
                }
            case MiscElementType.const_3:
                {
                    this.revisionInitials = this.method_1().method_109((int)length);
                    break;
                }
            default:
                return ResultCodes.int_3;
            // The mark is built from the fields as they stand, and the format is handed to the
            // character reader before the fields are cleared, so the next revision starts empty.
            // ApplyRevisionProperty then receives the same element type and length to continue
            // reading into that format.
            case MiscElementType.const_8:
                {
                    if (this.isDeletion)
                        characterFormat.DeleteRevision = new EditRevision(EditRevisionType.Deletion, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
                    else
                        characterFormat.InsertRevision = new EditRevision(EditRevisionType.Insertion, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
                    GetCharacterReader().CharacterFormat = characterFormat;
                    this.revisionAuthor = null;
                    this.revisionDate = null;
                    this.revisionId = null;
                    this.revisionInitials = null;
                    return this.GetCharacterReader().ApplyRevisionProperty(elementType, length);
                }
        }
        return ResultCodes.int_2;
    }
    #endregion

    /// <summary>
    /// Reads a string through method_109 and keeps its first character; an empty string gives '\0'.
    /// If method_109 returns "xy", only 'x' is returned and 'y' is dropped.
    /// </summary>
    private char ReadFirstCharacter(int length)
    {
        string str = method_1().method_109(length);
        if (str.Length <= 0)
        {
            return '\0';
        }
        return str[0];
    }

    /// <summary>
    /// Maps the code from method_93: 0 gives FractionKind.const_1, 5 gives FractionKind.const_0,
    /// and every other code, including 1 through 4, gives FractionKind.const_2.
    /// </summary>
    private FractionKind ReadVerticalJustification()
    {
        switch (method_1().method_93())
        {
            case 0:
                return FractionKind.const_1;
            case 5:
                return FractionKind.const_0;
            default:
                return FractionKind.const_2;
        }
    }

    /// <summary>
    /// rule is null unless the value element was read; the raw integer is then clamped into 0..4,
    /// so -1 becomes 0 and 9 becomes 4 before the cast to OperatorSymbol.
    /// </summary>
    private int ReadSpacingRule(out System.Nullable<OperatorSymbol> rule, byte elementType)
    {
        int result = ResultCodes.int_2;
        rule = null;
        if (SmallIndexes.Zero == elementType)
        {
            var value = method_1().method_99();
            rule = new System.Nullable<OperatorSymbol>((OperatorSymbol)((value < 0) ? 0 : ((value > 4) ? 4 : value)));
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// value stays null for any element type other than SmallIndexes.Zero, which lets callers skip
    /// their setter and pass on the int_3 result.
    /// </summary>
    private int ReadOptionalInteger(out System.Nullable<int> value, byte elementType)
    {
        int result = ResultCodes.int_2;
        value = default;
        if (SmallIndexes.Zero == elementType)
        {
            value = new System.Nullable<int>(method_1().method_99());
        }
        else
        {
            result = ResultCodes.int_3;
        }
        return result;
    }

    /// <summary>
    /// Stores the state for later retrieval through GetContentState; the readers above do not call
    /// either method.
    /// </summary>
    internal void SetContentState(ContentState state)
    {
        this.contentState = state;
    }

    internal ContentState GetContentState()
    {
        return this.contentState;
    }

    /// <summary>
    /// Must be called before any element that reaches GetCharacterReader (run format, control
    /// format or revision properties); the reader is stored as given and is also the object whose
    /// CharacterFormat ApplyRevisionProperties replaces.
    /// </summary>
    internal void SetCharacterReader(CharacterPropertyReader reader)
    {
        this.characterReader = reader;
    }

    internal CharacterPropertyReader GetCharacterReader()
    {
        return this.characterReader;
    }
}
