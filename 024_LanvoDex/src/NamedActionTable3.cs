/*
 * Builds a fixed table of named entries, each pairing a display name with an evaluator that the
 * current handler resolves from a GUID string. The single-entry factory checks its arguments and
 * then asks the handler. The list method calls that factory for every row in a fixed order, so
 * replacing the handler first changes every evaluator the list gets.
 */
using System;
using System.Collections;

internal class NamedActionTable3 : NamedActionBase
{
    /// <summary>
    /// Defaults to an OperationParser; SetHandler can swap it, and a null handler makes each lookup
    /// throw when GetHandler's result is dereferenced.
    /// </summary>
    private INameResolver handler = new OperationParser();

    public INameResolver GetHandler()
    {
        return this.handler;
    }

    public void SetHandler(INameResolver value)
    {
        this.handler = value;
    }

    /// <summary>
    /// Both arguments must be non-null and are checked before the handler is consulted, so a null
    /// name never triggers a lookup; the GUID text is passed through as written, braces included.
    /// </summary>
    public NamedEntry __n5feceb66ffc86f38d952786c(string guid, string name)
    {
        if (guid == null)
        {
            throw new ArgumentNullException("guid");
        }

        if (name == null)
        {
            throw new ArgumentNullException("name");
        }

        INumericEvaluator evaluator = this.GetHandler().__n5feceb66ffc86f38d952786c(guid);
        // The name is stored as given, and whatever the handler returns becomes the entry's
        // evaluator.
        return new NamedEntry(name, evaluator);
    }

    public ArrayList __n5feceb66ffc86f38d952786c()
    {
        // The table has 35 rows; the ArrayList grows past its initial capacity of 34 on its own.
        ArrayList entries = new ArrayList(34);
        // Rows are built eagerly in this order; if the handler throws for any GUID, the exception
        // propagates and no list is returned.
        entries.Add(__n5feceb66ffc86f38d952786c("{64542080-DE77-4D21-A170-CEF8BEAB1533}", "Galaxy"));
        entries.Add(__n5feceb66ffc86f38d952786c("{1CB9D8DE-AF43-454B-936A-6ADF80DD14BE}", "Hexagon"));
        entries.Add(__n5feceb66ffc86f38d952786c("{0D183317-6538-461C-A3C4-8C5697A66493}", "Dame"));
        entries.Add(__n5feceb66ffc86f38d952786c("{CA6E83BE-992E-46E8-A13C-4995B0864BA3}", "American"));
        entries.Add(__n5feceb66ffc86f38d952786c("{730E4BBD-071D-4E9C-88FE-73CE593E0878}", "Sun"));
        entries.Add(__n5feceb66ffc86f38d952786c("{3A80261F-B5E6-4E18-BEFE-F39FA074A8F6}", "Biplane"));
        entries.Add(__n5feceb66ffc86f38d952786c("{7340E34F-7A95-4D03-B0B6-7FB644415F33}", "Flybypageright"));
        entries.Add(__n5feceb66ffc86f38d952786c("{398C0EB2-F566-43C8-8EB4-B3F7929D3068}", "Crazymaze 1"));
        entries.Add(__n5feceb66ffc86f38d952786c("{85B19CD8-DCBA-4387-81EB-504579103BFF}", "Crosshatch"));
        entries.Add(__n5feceb66ffc86f38d952786c("{65F10CCB-DB6D-4E15-B8AB-48ECD3778872}", "Pine/holly"));
        entries.Add(__n5feceb66ffc86f38d952786c("{2ECA4C95-2CA0-4094-AFE5-06DFBCE241E8}", "Cake"));
        entries.Add(__n5feceb66ffc86f38d952786c("{752FFB63-5DD9-444B-BAD3-49EE3139310C}", "Basic"));
        // Two rows share the name Basic with different GUIDs, so names do not identify rows
        // uniquely.
        entries.Add(__n5feceb66ffc86f38d952786c("{EE97E136-4BC4-450D-A08B-9E9605511C45}", "Basic"));
        entries.Add(__n5feceb66ffc86f38d952786c("{AB28AB27-F9A9-4915-ACD8-7773DAB98B1F}", "Boy"));
        entries.Add(__n5feceb66ffc86f38d952786c("{69107032-70F1-4657-A83A-5B57E67DDD16}", "Butterfly"));
        entries.Add(__n5feceb66ffc86f38d952786c("{C4F14CFD-A3C0-4D5F-BC50-9576BC8460A4}", "Abstract2"));
        entries.Add(__n5feceb66ffc86f38d952786c("{04886E24-C887-4FA7-AEA1-4BFB056EB405}", "Abstract1"));
        entries.Add(__n5feceb66ffc86f38d952786c("{84CF0852-BD69-4502-8708-F64C60D01B02}", "Bird 1"));
        entries.Add(__n5feceb66ffc86f38d952786c("{695FA253-0E2F-48FD-9227-5771A242CFCD}", "Bird 2"));
        entries.Add(__n5feceb66ffc86f38d952786c("{2656DB87-AAF8-4069-A20D-73DCAB4AB7C7}", "Birds blue"));
        entries.Add(__n5feceb66ffc86f38d952786c("{945EB019-69DC-4F32-91DB-BFD4363B5A34}", "Birds black"));
        entries.Add(__n5feceb66ffc86f38d952786c("{A15021A5-8141-437B-8F9B-E6CB760F8A2B}", "Boats black"));
        entries.Add(__n5feceb66ffc86f38d952786c("{D42E479B-DBE4-446B-8FAF-C84C4EBF5E1B}", "Boats color"));
        entries.Add(__n5feceb66ffc86f38d952786c("{EC5C6201-E840-47E2-B122-AAF43E431DA8}", "Bone black"));
        entries.Add(__n5feceb66ffc86f38d952786c("{BEFFC473-F8A2-4B4D-BB50-A423C97E4768}", "Bone color"));
        entries.Add(__n5feceb66ffc86f38d952786c("{FD76874B-083C-431B-83B7-8FDF9D5C4B51}", "Bottle black"));
        entries.Add(__n5feceb66ffc86f38d952786c("{4BC045A8-2897-4414-903B-EE28D8C20A84}", "Bottle color"));
        entries.Add(__n5feceb66ffc86f38d952786c("{26B251D9-6E30-4BB1-8816-92936AF1E2FF}", "Butterfly black"));
        entries.Add(__n5feceb66ffc86f38d952786c("{4B6F4753-3FD9-42CB-9268-53971F880FAE}", "Butterfly color"));
        entries.Add(__n5feceb66ffc86f38d952786c("{5C0C4452-4815-4225-B3A6-A6F5C9A95734}", "Candy corn black"));
        entries.Add(__n5feceb66ffc86f38d952786c("{9862FDD2-8475-487A-8AC0-CDDF53216423}", "Candy corn color"));
        entries.Add(__n5feceb66ffc86f38d952786c("{A3AF572F-A53A-4879-B7E2-2D76A13FBC50}", "Circles&lines black"));
        entries.Add(__n5feceb66ffc86f38d952786c("{5C4C25DA-8906-4742-9BE1-C9AD6612C2A5}", "Circles&lines color"));
        // The Custom 1 and Custom 2 rows close the list and are resolved through the handler like
        // the rest.
        entries.Add(__n5feceb66ffc86f38d952786c("{44DB3FE5-18E4-4461-A3CE-B73DA8687CE8}", "Custom 1"));
        entries.Add(__n5feceb66ffc86f38d952786c("{25006209-F368-42C6-8018-939F13681D4B}", "Custom 2"));
        return entries;
    }
}
