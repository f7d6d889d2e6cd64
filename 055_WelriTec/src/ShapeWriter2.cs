/*
 * Collects shape text-path settings through repeated SetProperty calls and writes them as one
 * element through a FormattedWriter when Commit runs. SetProperty maps numeric attribute ids
 * (192–197 and 240–255) onto fields and converts each value to a string as it arrives; boolean ids
 * set their field only when true. Commit writes, in order, the start element, two compared
 * attributes, a style string built with ShapeAttributes from the style fields, four typed values
 * and the end element. Nothing resets the fields or the call count, so a second Commit writes the
 * same values again.
 */
using System.Drawing.Drawing2D;

internal class ShapeWriter2
{
    FormattedWriter _vectorEngine;
    /// <summary>
    /// Counts every SetProperty call, including ids that store nothing. Commit writes only when it
    /// is above zero.
    /// </summary>
    int _count;

    /// <summary>
    /// Declared as object, but SetProperty only ever assigns it a converted string. Commit passes
    /// it to WriteIfDifferent.
    /// </summary>
    object _onValue;
    string _attributeA;
    string _attributeB;
    string _attributeC;
    string _attributeD;
    string _text;
    string _fontFamily;

    // style entries
    string _sizeStyle;
    string _styleB;
    string _styleC;
    string _styleD;
    string _alignment;
    string _spacingStyle;
    string _styleG;
    string _styleH;
    string _styleI;
    string _styleJ;
    string _styleK;
    string _styleL;
    string _styleM;

    internal ShapeWriter2(FormattedWriter vectorEngine)
    {
        _vectorEngine = vectorEngine;
    }

    internal void SetProperty(int attribute, object val)
    {
        // Key passed to BookmarkStart.b for each string this method builds.
        int key = 2;
        // Incremented before the switch, so an unknown id or id 193 still makes Commit write an
        // element.
        _count++;
        // Each case casts val directly, so a value of the wrong type throws InvalidCastException,
        // and a null for an int or bool id throws when unboxed.
        switch (attribute)
        {
            case 192:
                _text = (string)val;
                return;
            case 193:
                return;
            case 194:
                // Expects a TextPathAlignment value, which EnumConverter turns into the stored
                // string.
                _alignment = EnumConverter.ToValue((WelriTec.Fields.Shape.TextPathAlignment)val);
                return;
            case 195:
                // The formatted integer gets a fixed suffix from BookmarkStart.b.
                _sizeStyle = ObjectConverter.FormatInt((int)val) + WelriTec.BookmarkStart.b("", key);
                return;
            case 196:
                _spacingStyle = ObjectConverter.FormatInt((int)val);
                return;
            case 197:
                _fontFamily = (string)val;
                return;
            case 240:
                _styleG = ObjectConverter.ConvertToString(val);
                return;
            case 241:
                _onValue = ObjectConverter.ConvertToString(val);
                return;
            case 242:
                _styleH = ObjectConverter.ConvertToString(val);
                return;
            case 243:
                _styleI = ObjectConverter.ConvertToString(val);
                return;
            case 244:
                // A false value leaves _styleJ as it was, so once a flag is set to true, this
                // method cannot clear it.
                if ((bool)val)
                {
                    _styleJ = WelriTec.BookmarkStart.b("", key);
                }
                return;
            case 245:
                _attributeA = ObjectConverter.ConvertToString(val);
                return;
            case 246:
                _attributeB = ObjectConverter.ConvertToString(val);
                return;
            case 247:
                _attributeC = ObjectConverter.ConvertToString(val);
                return;
            case 248:
                _styleK = ObjectConverter.ConvertToString(val);
                return;
            case 249:
                _attributeD = ObjectConverter.ConvertToString(val);
                return;
            case 250:
                // Same true-only pattern as id 244; it applies to each remaining flag id down to
                // 255.
                if ((bool)val)
                {
                    _styleB = WelriTec.BookmarkStart.b("", key);
                }
                return;
            case 251:
                if ((bool)val)
                {
                    _styleC = WelriTec.BookmarkStart.b("", key);
                }
                return;
            case 252:
                if ((bool)val)
                {
                    _styleM = WelriTec.BookmarkStart.b("", key);
                }
                return;
            case 253:
                if ((bool)val)
                {
                    _styleL = WelriTec.BookmarkStart.b("", key);
                }
                return;
            case 254:
                if ((bool)val)
                {
                    _styleD = WelriTec.BookmarkStart.b("", key);
                }
                return;
            case 255:
                if ((bool)val)
                {
                    _styleM = WelriTec.BookmarkStart.b("", key);
                }
                return;
        }
    }

    internal void Commit()
    {
        int key = 3;
        // If SetProperty was never called, nothing is written, not even an empty element.
        if (_count <= 0)
        {
            return;
        }

        // The start element must come before every attribute write below. WriteEndElement at the
        // end closes it.
        _vectorEngine.WriteStartElement(WelriTec.BookmarkStart.b("", key));
        _vectorEngine.WriteIfDifferent(WelriTec.BookmarkStart.b("", key), _onValue, WelriTec.BookmarkStart.b("", key));

        ShapeAttributes style = new ShapeAttributes();
        // The font family is inserted into a format string only when HasValue accepts it. The
        // other style entries are added unconditionally, whatever their value.
        if (ArgumentChecker.HasValue(_fontFamily))
        {
            style.Add(WelriTec.BookmarkStart.b("", key), string.Format(WelriTec.BookmarkStart.b("", key), _fontFamily));
        }
        style.Add(WelriTec.BookmarkStart.b("", key), _sizeStyle);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleB);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleC);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleD);
        style.Add(WelriTec.BookmarkStart.b("", key), _alignment);
        style.Add(WelriTec.BookmarkStart.b("", key), _spacingStyle);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleG);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleH);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleI);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleJ);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleK);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleL);
        style.Add(WelriTec.BookmarkStart.b("", key), _styleM);

        // The collected style is converted to a single string before it goes to
        // WriteStringIfNotEmpty.
        _vectorEngine.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", key), ObjectConverter.ConvertToString(style));
        _vectorEngine.WriteIfDifferent(WelriTec.BookmarkStart.b("", key), _attributeA, WelriTec.BookmarkStart.b("", key));
        // _attributeB, _attributeC, _attributeD and _text go through WriteTypedValue without a
        // comparison value, unlike _onValue and _attributeA.
        _vectorEngine.WriteTypedValue(WelriTec.BookmarkStart.b("", key), _attributeB);
        _vectorEngine.WriteTypedValue(WelriTec.BookmarkStart.b("", key), _attributeC);
        _vectorEngine.WriteTypedValue(WelriTec.BookmarkStart.b("", key), _attributeD);
        _vectorEngine.WriteTypedValue(WelriTec.BookmarkStart.b("", key), _text);
        // Closes the element opened by WriteStartElement. Fields and _count keep their values
        // afterwards.
        _vectorEngine.WriteEndElement();
    }
}
