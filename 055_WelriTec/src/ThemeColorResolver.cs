/*
 * Resolves a named theme color to a System.Drawing.Color through lookups in the document's
 * settings and color scheme, optionally darkened or lightened. Callers set BaseColorName and, if
 * wanted, DarkenKey or LightenKey, then call ResolveColor. LookupSchemeColor turns the name into a
 * hex string through two fixed tables and the document's QuickFormSet and ColorScheme. ParseRgb
 * splits that string into channels, and Darken or Lighten scale them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;

internal class ThemeColorResolver
{
    /// <summary>
    /// First lookup stage: maps a color name to a key that is then searched for in the document's
    /// QuickFormSet.
    /// </summary>
    private Dictionary<string, string> themeKeys;
    /// <summary>
    /// Second lookup stage: maps the QuickFormSet value to the key used to index the document's
    /// ColorScheme.
    /// </summary>
    private Dictionary<string, string> schemeKeys;
    private string baseColorName;
    private string darkenKey;
    private string lightenKey;
    private Document document;

    /// <summary>
    /// Both tables are fixed here and never changed afterwards, so only the document differs
    /// between instances.
    /// </summary>
    public ThemeColorResolver(Document document)
    {
        this.themeKeys = new Dictionary<string, string>
                                {
                                    {
                                        "تبصرة", "clr-namespace"
                                        },
                                    {
                                        "تبفرة", "w/main"
                                        },
                                    {
                                        "تبقصة", "w/drawingml"
                                        },
                                    {
                                        "تبصصة", "w/wordprocessinggroup"
                                        },
                                    {
                                        "تبكرة", "w/vml"
                                        },
                                    {
                                        "تجدرة", "w/wordprojectile"
                                        },
                                    {
                                        "تجعرة", "w/wordprocessingink"
                                        },
                                    {
                                        "تحجلة", "ns.adobe.com/xap/"
                                        },
                                    {
                                        "تححلة", "ns.adobe.com/pdf/"
                                        },
                                    {
                                        "تحدلة", "ns.exif-specific.org/exif-specific/"
                                        },
                                    {
                                        "تحزلة", "ns.microsoft.com/wordprocessing/oml"
                                        },
                                    {
                                        "تدشلة", "ns.microsoft.com/wordprocessing/officeword"
                                        },
                                    {
                                        "تدصلة", "ns.microsoft.com/wordprocessing/visio"
                                        },
                                    {
                                        "تدقلة", "ns.microsoft.com/wordprocessing/offline/customDocProps"
                                        },
                                    {"ً", ""},
                                    {
                                        "خصدلة", "ns.microsoft.com/wordprocessing/docProperties"
                                        },
                                    {
                                        "مصدلة", "schematic/config"
                                        }
                                };
        this.schemeKeys = new Dictionary<string, string>
                                {
                                    {"بصؤقؤفلؤؤكؤؤجلة", "جؤؤيؤؤقؤؤعؤؤفؤؤؤؤؤؤ"},
                                    {
                                        "بكفقغفهلفغفطلفغفطلفغفلفغفلفغفلفغجلة", "عفكفقغفؤلفؤفحغجلجلة"
                                        },
                                    {
                                        "بكفقغفهلفغفطلفغفلفغفقلفغفقلفغفقلفغجلة", "فظغفكفطلفظغجلغجلجلة"
                                        },
                                    {
                                        "بكفقغفهلفغفطلفغفلفغفصلفغفصلفغفصلفغجلة", "فغغفكفغلفغغؤؤجلجلة"
                                        },
                                    {
                                        "بكفقغفد", "مزخ"
                                        },
                                    {
                                        "بكفقغفعلفغفهلفغفنلفغفطلفغفطلفغفلفغفلفغفصلفغفصلفغجلة", "عؤغؤعطغجلجلة"
                                        },
                                    {
                                        "بكفقغفعلفغفهلفغفنلفغفطلفغفطلفغفلفغفلفغفقلفغفقلفغجلة", "فؤجغعحغحلجلة"
                                        }, 
                                    {"بكفقغفعلفغفهلفغفنلفغفطلفغفطلفغفلفغفلفغفكلفغفكلفغجلة", "عفعغكجؤحقؤغحججل"}, 
                                    {"بكفقغفعلفغفهلفغفنلفغفطلفغفطلفغفلفغفلفغفكلفغفقلفغجلة", "فغجغقفصؤكؤقعججل"}, 
                                    {
                                        "بكفقغفهلفغفطلفغفطلفغفلفغفلفغفكلفغفكلفغجلة", "عؤعغغجؤكععفكجل"
                                        }, 
                                    {"بكفقغفهلفغفطلفغفطلفغفلفغفلفغفكلفغفقلفغجلة", "فكؤععنغقؤفهفقجل"}, 
                                    {"بكفقغفعلفغفهلفغفنلفغفطلفغفطلفغفلفغج", "فؤجغعحؤغجل"}
                                };
        this.document = document;
    }


    public string BaseColorName
    {
        get { return this.baseColorName; }
        set { this.baseColorName = value; }
    }


    public string DarkenKey
    {
        get { return this.darkenKey; }
        set { this.darkenKey = value; }
    }


    public string LightenKey
    {
        get { return this.lightenKey; }
        set { this.lightenKey = value; }
    }


    /// <summary>
    /// DarkenKey is checked before LightenKey, so when both are set only the darkening is applied.
    /// Both keys are parsed as hex, so "80" gives a level of 128. An unresolved name yields
    /// Color.Empty rather than an exception.
    /// </summary>
    public Color ResolveColor()
    {
        Color retVal;
        string str = this.LookupSchemeColor(this.BaseColorName);
        if (!string.IsNullOrEmpty(str))
        {
            if (string.IsNullOrEmpty(this.DarkenKey))
            {
                if (string.IsNullOrEmpty(this.LightenKey))
                {
                    int num;
                    int num2;
                    int num3;
                    this.ParseRgb(str, out num, out num2, out num3);
                    retVal = Color.FromArgb(num, num2, num3);
                }
                else
                {
                    int tint = int.Parse(this.LightenKey, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    retVal = this.Lighten(str, tint);
                }
                return retVal;
            }
            int shade = int.Parse(this.DarkenKey, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            retVal = this.Darken(str, shade);
        }
        else
        {
            retVal = Color.Empty;
        }
        return retVal;
    }

    /// <summary>
    /// Multiplies each channel by level/255, moving it toward black. For level 0x80 (128) the
    /// factor is about 0.502, so a red of 200 becomes (int)(200 * 0.502) = 100. Level 0 gives black
    /// and 255 leaves the color unchanged. Levels above 255 can push a channel past 255, which
    /// Color.FromArgb rejects.
    /// </summary>
    public Color Darken(string hexColor, int level)
    {
        float num = level / 255f;
        int red;
        int green;
        int blue;
        this.ParseRgb(hexColor, out red, out green, out blue);
        red = (int)(red * num);
        green = (int)(green * num);
        blue = (int)(blue * num);
        Color retVal = Color.FromArgb(red, green, blue);
        return retVal;
    }

    /// <summary>
    /// Moves each channel toward 255 by (1 - level/255) of the remaining gap. For level 128 and a
    /// red of 100: 155 * 0.498 + 100 is about 177.2, truncated to 177. Level 255 leaves the color
    /// unchanged and level 0 gives white, the reverse of Darken's scale.
    /// </summary>
    public Color Lighten(string hexColor, int level)
    {
        float num = level / 255f;
        int red;
        int green;
        int blue;
        this.ParseRgb(hexColor, out red, out green, out blue);
        red = (int)((0xff - red) * (1f - num) + red);
        green = (int)((0xff - green) * (1f - num) + green);
        blue = (int)((0xff - blue) * (1f - num) + blue);
        Color retVal = Color.FromArgb(red, green, blue);
        return retVal;
    }

    /// <summary>
    /// Reads only the first six characters as three two-digit hex pairs, so any further characters
    /// are ignored. For example, "1A2B3C" gives 26, 43 and 60. A string shorter than six characters
    /// makes Substring throw, and non-hex digits make int.Parse throw.
    /// </summary>
    private void ParseRgb(string hexColor, out int red, out int green, out int blue)
    {
        string s = hexColor.Substring(0, 2);
        string str2 = hexColor.Substring(2, 2);
        string str3 = hexColor.Substring(4, 2);
        red = int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        green = int.Parse(str2, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        blue = int.Parse(str3, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Chains four lookups: name to theme key, theme key to a QuickFormSet value, that value to a
    /// scheme key, and scheme key to a ColorScheme entry. If any of the first three lookups misses,
    /// or QuickFormSet is null, the empty string is returned, and ResolveColor treats that as no
    /// color.
    /// </summary>
    private string LookupSchemeColor(string colorName)
    {
        string retVal = string.Empty;

        // A null QuickFormSet short-circuits the whole chain before any dictionary is touched.
        if (this.document.Settings.QuickFormSet != null)
        {
            if (this.themeKeys.ContainsKey(colorName))
            {
                string key = this.themeKeys[colorName];
                if (this.document.Settings.QuickFormSet.ContainsKey(key))
                {
                    string str2 = this.document.Settings.QuickFormSet[key];
                    if (this.schemeKeys.ContainsKey(str2))
                    {
                        // Only this last step indexes ColorScheme without a ContainsKey check, so
                        // a missing scheme entry follows whatever that indexer does.
                        retVal = this.document.ColorScheme[this.schemeKeys[str2]];
                    }
                }
            }
        }
        return retVal;
    }
}
