/*
 * Turns a header or footer format string into an ordered list of spans, each either a run of
 * literal text or a field placeholder, tagged with the formatting in effect at that point. Create
 * trims the input, rejects blank input, and passes the rest to Builder.Build, then attaches the
 * image to the result. Builder.Parse walks the string once, where each ampersand code either
 * changes the shared formatting state or inserts a field span. Before every change, pending text
 * is flushed into a span so that it keeps the formatting it was typed under. Field spans take
 * their values from an optional caller-supplied dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

        /// <summary>
        /// Holds one parsed header or footer: its ordered span list and an optional image. The
        /// constructor is private, so instances come only from Builder.Build, reached through
        /// Create.
        /// </summary>
        internal class HeaderFooterSection : sprᷫ
        {
            /// <summary>
            /// Spans appear in the same order as their text and codes in the source string.
            /// </summary>
            private List<sprḧ> shapes;
            private Image image;

            internal List<sprḧ> Shapes 
            { 
                get{ return shapes; }
                private set{ shapes = value; }
            }

            /// <summary>
            /// Set by Create after parsing, and null when the caller passes no image.
            /// </summary>
            internal Image Image 
            { 
                get{ return image; }
                private set{ image = value; }
            }

            private HeaderFooterSection()
            {
            }

            /// <summary>
            /// Builds header and footer.
            /// </summary>
            /// <param name="headerItem">The header text.</param>
            /// <param name="image">The image to be inserted.</param>
            /// <param name="fieldTypes">mapping to HeaderFooter field.</param>
            internal static HeaderFooterSection Create(string headerItem, Image image, Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fieldTypes)
            {
                HeaderFooterSection header;

                // The condition both rejects whitespace-only input and reassigns the trimmed
                // string, so "  &P  " is parsed as "&P". Null, empty or blank input returns null,
                // and the image is then not attached to anything.
                if(!string.IsNullOrEmpty(headerItem) && (headerItem = headerItem.Trim()).Length > 0)
                {    
                    header = Builder.Build(headerItem, fieldTypes);
                    
                    header.Image = image;
                    
                    return header;
                }
                
                return null;
            }

        /// <summary>
        /// Single-use parser whose instance fields hold the state of one pass, reset at the start
        /// of each Parse call.
        /// </summary>
        private class Builder
        {
 	  /// <summary>
 	  /// Shared by all instances and filled once by the static constructor; the shown code only
 	  /// reads it afterwards.
 	  /// </summary>
 	  private static Dictionary<FontStyle, string> styleSuffixes;
          private string source;
          /// <summary>
          /// May be null; AddField checks for that before any lookup.
          /// </summary>
          private Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fields;
          /// <summary>
          /// Literal characters collected since the last flush that are not yet part of a span.
          /// </summary>
          private StringBuilder text;
          /// <summary>
          /// Current formatting state: ampersand codes change it, and every span built is given
          /// formatting from it.
          /// </summary>
          private sprᾄ font;
          private List<sprḧ> shapes;

            private Builder(string source, Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fields)
            {
                this.source = source;
                this.fields = fields;
            }

            private List<sprḧ> Parse()
            {
                shapes = new List<sprḧ>();
                
                font = new sprᾄ();
                text = new StringBuilder();
                
                int i = 0;
                // The loop reads source[i] right after i++, so i must stay below the last index
                // for next to stay in range.
                int l = source.Length - 1;
                char c, next;
                int quote;

                while(i < l)
                {
                    c = source[i++]; 
                        
                    next = source[i];

                    // An ampersand consumes the following character as its code letter, so i moves
                    // past both.
                    if(c == '&')
                    {
                        i++;
                    
                        switch(next) 
                        {
                            case '"':
                                // Every formatting case flushes first, so the text typed before
                                // the code keeps the earlier formatting.
                                FlushText(true);
                                // The search starts right after the opening quote, and the name is
                                // everything up to the next quote.
                                quote = source.IndexOf('"', i);

                                if(quote == -1)
                                {
                                    // With no closing quote, i jumps to the last index, which ends
                                    // the loop and ignores the rest of the string.
                                    i = l;
                                }
                                else
                                {
                                    string name = source.Substring(i, quote - i);
                                
                                    font.ᜁ(name);
                                    
                                    // Only names containing a comma are checked for a style
                                    // suffix. The first table entry the name ends with wins:
                                    // "Arial,Bold" passes FontStyle.Bold to ᜀ and "Arial" to ᜁ.
                                    int s = name.LastIndexOf(',');
                                    
                                    if(s != -1)
                                    {
                                        foreach(var style in styleSuffixes)
                                        {
                                            if(name.EndsWith(style.Value))
                                            {
                                                font.ᜀ(style.Key);
                                                font.ᜁ(name.Substring(0, name.Length - style.Value.Length));

                                                break;
                                            }
                                        }
                                    }

                                    // Resumes parsing just past the closing quote.
                                    i = quote + 1;
                                }
                                break;
                            case 'E':
                                FlushText(true);
                                // E and U each toggle one underline kind: if that kind is current
                                // the value becomes None, otherwise it becomes that kind.
                                font.ᜀ(font.ᜅ() == MellaRio.FontUnderlineType.Double ? MellaRio.FontUnderlineType.None : MellaRio.FontUnderlineType.Double);
                                break;
                            case 'U':
                                FlushText(true);
                                font.ᜀ(font.ᜅ() == MellaRio.FontUnderlineType.Single ? MellaRio.FontUnderlineType.None : MellaRio.FontUnderlineType.Single);
                                break;
                            case 'X':
                                FlushText(true);
                                font.ᜂ(false);
                                font.ᜀ(!font.ᜃ());
                                break;
                            case 'Y':
                                FlushText(true); 
                                font.ᜀ(false);
                                font.ᜂ(!font.ᜇ());
                                break;
                            case 'B':
                                FlushText(true);
                                // XOR flips only the named style bit, so a current Bold | Italic
                                // followed by &B leaves Italic.
                                font.ᜀ(font.ᜂ() ^ FontStyle.Bold);
                                break;
                            case 'I':
                                FlushText(true);
                                font.ᜀ(font.ᜂ() ^ FontStyle.Italic);
                                break;
                            case 'S':
                                FlushText(true);
                                font.ᜀ(font.ᜂ() ^ FontStyle.Strikeout);
                                break;
                            
                            // Each field code ends the current text run and adds a separate field
                            // span.
                            case 'D':
                                FlushText(true);
                                AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Date);
                                
                                break;
                            case 'T':
                                FlushText(true);
                                AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Time);
                                
                                break;
                            case 'F':
                                FlushText(true);
                                AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FileName);
                                
                                break;
                            case 'A':
                                FlushText(true);
                                AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.SheetName);
                                
                                break;
                            case 'Z':
                                FlushText(true);
                                AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FilePath);
                                
                                break;
                            case 'P':
                                FlushText(true);
                                AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.PageNumber);
                                
                                break;
                            case 'N':
                                FlushText(true);
                                AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.NumberOfPages);
                                
                                break;
                            // G is given the same field type as N.
                            case 'G':
                                FlushText(true);
                                AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.NumberOfPages);
                                
                                break;
                            case 'K':
                                FlushText(true);
                                
                                // Takes the six characters after the code as one string, so
                                // "&K123456" passes "123456" and parsing resumes after it.
                                if(i + 6 <= source.Length) 
                                {
                                    font.ᜀ(source.Substring(i, 6));
                                    
                                    i += 6;
                                }
                                else
                                {
                                    // With fewer than six characters left, i jumps to the end,
                                    // which stops the loop and drops the tail.
                                    i = source.Length;
                                }
                                break;
                            default:
                                // Reads a one- or two-digit number: "&12" gives 12, while "&9x"
                                // gives 9 and leaves x as text. The second digit is only looked at
                                // while i is below the last index.
                                if(next >= '0' && next <= '9')
                                {
                                    int size = next - '0';

                                    if(i < l)
                                    {
                                        var chr = source[i];

                                        if(chr >= '0' && chr <= '9')
                                        {
                                            size = size * 10 + chr - '0';
                                            i++;
                                        }
                                    }

                                    // The flush comes after reading the digits but before the size
                                    // changes, so earlier text keeps its old size.
                                    FlushText(true); 
                                    font.ᜀ((float) size);
                                }
                                else
                                {
                                    // Any other code character is added as plain text without its
                                    // ampersand, so "&&" yields a single '&'.
                                    AppendChar(next);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Outside a code, two characters are taken per pass. If next is '&', it is
                        // left in place so the next pass starts a code with it.
                        AppendChar(c);

                        if(next != '&')
                        {
                            AppendChar(next);
                            i++;
                        }
                    }
                }

                // The final flush passes the font object itself, since no later code changes it
                // after this point.
                FlushText(false);

                return shapes;
            }

            /// <summary>
            /// Turns the pending text into a Text span. It adds nothing when the buffer is empty
            /// and always clears the buffer afterwards.
            /// </summary>
            private void FlushText(bool createSpan)
            {
                if(text.Length > 0)
                {
                    List<sprḧ> target = shapes;

                    sprᴙ span = new sprᴙ();
                    
                    // createSpan chooses between the result of font.ᜀ() and the live font object.
                    span.ᜀ(createSpan ? font.ᜀ() : font);
                    
                    span.ᜀ(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Text);
                    span.ᜀ(text.ToString());

                    target.Add(span);
                }

                text.Length = 0;
            }

            private void AppendChar(char c)
            {
                text.Append(c);
            }

            /// <summary>
            /// Adds a field span using the current formatting. Its value is set only when the
            /// dictionary is non-null and has an entry for that field type.
            /// </summary>
            private void AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType placeholder)
            {
                sprᴙ span;
                
                span = new sprᴙ();
                span.ᜀ(font.ᜀ());
                
                span.ᜀ(placeholder);

                if(fields != null && fields.ContainsKey(placeholder))
                {
                    span.ᜀ(fields[placeholder]);
                }

                shapes.Add(span);
            }

            internal static HeaderFooterSection Build(string item, Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fields)
            {
                // Each call to Parse rebuilds shapes, font and text from scratch, so the list
                // stored below comes from a complete fresh pass over the source.
                Builder buildItem = new Builder(item, fields);
                buildItem.Parse();

                HeaderFooterSection headerFooter = new HeaderFooterSection();
                headerFooter.Shapes = buildItem.Parse();

                return headerFooter;
            }

            /// <summary>
            /// Fills the style table with four entries: Regular, Italic, Bold, and Bold combined
            /// with Italic.
            /// </summary>
            static Builder()
            {
                styleSuffixes = new Dictionary<FontStyle, string>(){ {FontStyle.Regular, ",Regular"}, {FontStyle.Italic, ",Italic"}, {FontStyle.Bold, ",Bold"}, {FontStyle.Bold | FontStyle.Italic, ",Bold Italic"} };
            }
        }
    }
