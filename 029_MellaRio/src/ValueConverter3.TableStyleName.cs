// Written from its callers: NamedItemCollection3.Content turns the default table style between its built-in
// kind and its name. The names are the kinds' own names, as the table part reader and writer use them
// (TableReader/TableXmlReader Enum.Parse, TableXmlWriter ToString); a name that is no built-in style gives Custom, which
// the setter keeps as text (its twin ObjectNameCollection.SetText does the same with FunctionCodeConverter.Parse's Unknown).
using System;

internal partial class ValueConverter3
{
    internal static string zup(MellaRio.TableBuiltInStyles kind)
    {
        return kind.ToString();
    }

    internal static MellaRio.TableBuiltInStyles zup(string name)
    {
        if (name != null && Enum.IsDefined(typeof(MellaRio.TableBuiltInStyles), name))
        {
            return (MellaRio.TableBuiltInStyles)Enum.Parse(typeof(MellaRio.TableBuiltInStyles), name, false);
        }
        return MellaRio.TableBuiltInStyles.Custom;
    }
}
