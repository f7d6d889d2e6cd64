/*
 * Writes the extended-properties part of an OPC package from a document's built-in properties.
 * WriteExtendedProperties obtains the writer for "/docProps/app.xml", registered with the
 * extended-properties content type and relationship type, and passes it with the package's
 * document to WriteAppProperties. That method opens a Properties root with the vt namespace and
 * emits one entry per property. Numeric properties set to Int32.MinValue and an editing time of
 * TimeSpan.MinValue are treated as unset and skipped, while string properties are always passed
 * on. AppVersion is built by GetAppVersion.
 */
using System;
using System.Globalization;

namespace WelriTec
{
    internal class AppPropertiesWriter
    {
        private AppPropertiesWriter()
        {
        }

        internal static void WriteExtendedProperties(OpcPackage package)
        {
            ContentWriter writer = package.method_9("/docProps/app.xml", "application/vnd.openxmlformats-officedocument.extended-properties+xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties");
            Document document = package.method_11();
            AppPropertiesWriter.WriteAppProperties(writer, document);
        }

        internal static void WriteAppProperties(ExtendedPropertiesPart part, Document document)
        {
            BuiltinDocumentProperties properties;
            part.method_0().method_2(document.DocxNameSpace.method_0()["appProperties"]);
            part.method_0().method_13("Properties", part.method_0().method_1()["xmlns"]);
            part.method_25("xmlns:vt", part.method_0().method_1()["vt"]);
            properties = document.BuiltinDocumentProperties;
            // With no built-in properties, only the root setup and the closing call at the end
            // run, so an empty Properties element results.
            if (properties != null)
            {
                part.method_19("Template", properties.Template);
                if (properties.TotalEditingTime != TimeSpan.MinValue)
                {
                    // The time is written in minutes with the invariant culture, so 90 seconds
                    // gives "1.5" whatever the current locale.
                    double totalMinutes = properties.TotalEditingTime.TotalMinutes;
                    part.method_18("TotalTime", totalMinutes.ToString(CultureInfo.InvariantCulture));
                }
                if (properties.PageCount != Int32.MinValue)
                {
                    part.method_21("Pages", properties.PageCount);
                }
                if (properties.WordCount != Int32.MinValue)
                {
                    part.method_21("Words", properties.WordCount);
                }
                if (properties.CharCount != Int32.MinValue)
                {
                    part.method_21("Characters", properties.CharCount);
                }
                part.method_19("Application", properties.ApplicationName);
                if (properties.DocSecurity != Int32.MinValue)
                {
                    part.method_21("DocSecurity", properties.DocSecurity);
                }
                if (properties.LinesCount != Int32.MinValue)
                {
                    part.method_21("Lines", properties.LinesCount);
                }
                if (properties.ParagraphCount != Int32.MinValue)
                {
                    part.method_21("Paragraphs", properties.ParagraphCount);
                }
                part.method_19("Manager", properties.Manager);
                part.method_19("Company", properties.Company);
                if (properties.CharCountWithSpace != Int32.MinValue)
                {
                    part.method_21("CharactersWithSpaces", properties.CharCountWithSpace);
                }
                part.method_19("HyperlinkBase", properties.HyperLinkBase);
                // A version of 15 becomes "15.0000".
                part.method_18("AppVersion", AppPropertiesWriter.GetAppVersion(document) + ".0000");
            }
            part.method_7();
        }

        private static string GetAppVersion(Document document)
        {
            int settingsVersion, documentVersion;
            // A null document falls back to "14".
            if (document == null)
            {
                return "14";
            }
            settingsVersion = document.Settings.method_8();
            documentVersion = document.method_222();
            // The larger of the settings and document versions wins, so settings 15 and document
            // 14 give "15". Equal values return the document version, which is the same number.
            if (documentVersion < settingsVersion)
            {
                return settingsVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return documentVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
