/*
 * Builds the settings.xml part of a word-processing package. The constructor opens a part writer
 * for that file. WriteDocumentSettings declares four namespace prefixes on the root, writes a
 * w:settings element, fills it through the general and compatibility helpers, and then closes the
 * writer. The helpers read the document's settings, view setup and compatibility flags from the
 * shared context, and most values go out through WriteSetting.
 */
#region Usings

using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;

#endregion

class SettingsWriter
{
    #region Fields

    readonly DocumentWriter writer;
    readonly DocumentContext2 context;

    #endregion

    #region Constructor

    internal SettingsWriter(DocumentContext2 model)
    {
        context = model;
        // Each instance owns the one part writer created here for settings.xml.
        writer = model.CreatePartWriter("settings.xml");
    }

    #endregion

    #region Methods

    internal void WriteDocumentSettings()
    {
        // The prefixes are registered as root attributes before the first element is started.
        writer.GetRootAttributes().Add("xmlns:wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
        writer.GetRootAttributes().Add("xmlns:r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        writer.GetRootAttributes().Add("xmlns:m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
        writer.GetRootAttributes().Add("xmlns:w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        writer.WriteFooterBlock();
        writer.WriteStartElement("w:settings");

        // General settings come before the compatibility block, and both sit inside w:settings.
        WriteGeneralSettings();
        WriteCompatibility();

        writer.WriteEndElement("w:settings");
        // Closing ends the part writer that was created in the constructor.
        writer.Close();
    }

    private void WriteGeneralSettings()
    {
        Document document = context.GetDocument();
        writer.WriteStartElement("w:proofState");
        writer.WriteAttribute("w:spelling", "clean");

        // This extra setting is written only when the document reports a proofing state.
        if (document.Settings.HasProofingState())
        {
            WriteSetting("", "", "");
        }

        writer.WriteStartElement("w:proofState");
        writer.WriteAttribute("w:spelling", "clean");
        writer.WriteStartElement("w:proofState");

        WriteSetting("w:defaultTabStop", "w:val", "");
        WriteSetting("w:drawingGridVerticalSpacing", "w:val", "0");
        WriteSetting("w:displayHorizontalDrawingGridEvery", "w:val", "0");
        WriteSetting("w:displayVerticalDrawingGridEvery", "w:val", "0");
        // The zoom type enum is cast to its underlying integer before ValueConverter formats it.
        WriteSetting("w:characterSpacingControl", "w:val", ValueConverter.FormatInt((int)document.ViewSetup.ZoomType));
        WriteSetting("w:zoom", "w:percent", document.ViewSetup.ZoomPercent.ToString());

        // These three closings pair with the three w:proofState starts above. Adding or removing a
        // start needs a matching change here.
        writer.WriteEndElement("w:proofState");
        writer.WriteEndElement("w:proofState");
        writer.WriteEndElement("w:proofState");
    }

    private void WriteCompatibility()
    {
        CompatibilityFlags compatibility = context.GetDocument().Settings.GetCompatibilityFlags();
        writer.WriteStartElement("w:compat");
        writer.WriteAttribute("w:spaceForUL", "");
        WriteSetting("w:noTabHangInd", "", "");
        WriteSetting("w:noSpaceRaiseLower", "", "");
        WriteSetting("w:balanceSingleByteDoubleByteWidth", "", "");
        WriteSetting("w:doNotLeaveBackslashAlone", "", "");
        WriteSetting("w:ulTrailSpace", "", "");
        // The flag is inverted before formatting: adjusted line height in tables gives false, and
        // otherwise true is formatted.
        WriteSetting("w:adjustLineHeightInTable", "", ValueConverter.FormatBool(!compatibility.AdjustsLineHeightInTable()));
        WriteSetting("w:doNotWrapTextWithPunct", "", "");
        WriteSetting("w:doNotUseEastAsianBreakRules", "", "");

        // This setting is written only when the context asks for extended compatibility output.
        if (context.WritesExtendedCompatibility())
        {
            WriteSetting("w:splitPgBreakAndParaMark", "", "");
        }

        // The value is "0" only when UsesParagraphAutoSpacing returns false.
        string autoSpacingValue = !compatibility.UsesParagraphAutoSpacing() ? "0" : "";
        WriteSetting("w:doNotUseHTMLParagraphAutoSpacing", "w:val", autoSpacingValue);

        // Emitted only when the flags report that the normal style is not used for lists.
        if (!compatibility.UsesNormalStyleForList())
        {
            WriteSetting("w:useNormalStyleForList", "", "");
        }

        writer.WriteEndElement("w:compat");
    }

    /// <summary>
    /// Writes one element whose w:val attribute takes the first argument, whose w:dataBinder
    /// attribute takes the second, and whose text is the third.
    /// </summary>
    private void WriteSetting(string var, string val, string dataBinder)
    {
        writer.WriteStartElement("");
        writer.WriteAttribute("w:val", var);
        writer.WriteAttribute("w:dataBinder", val);
        writer.WriteText(dataBinder);
        writer.WriteEndElement("");
    }
    #endregion
}
