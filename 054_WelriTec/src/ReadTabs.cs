/*
 * Reads a paragraph's tab stops from XML into A_1.Tabs and maps tab keywords to enums. ReadTabs
 * walks the children of a container element; for each tab child it reads a position with
 * ReadTwipsAttribute, reuses the tab already at that exact position or appends one, then applies
 * justification and leader through ParseTabJustification and ParseTabLeader. One justification
 * keyword marks a cleared stop, stored as a Left tab with a DeletePosition. Each parse helper
 * falls back to a default on null or unknown input.
 */
using System;
using System.Xml;

internal partial class sprἱ : IDisposable {
    private void ReadTabs(System.Xml.XmlReader A_0, WelriTec.Formatting.ParagraphFormat A_1) {
        // The reader must be on the container element; any other local name raises XmlException
        // before anything is read.
        if (A_0.LocalName != WelriTec.BookmarkStart.b("", 16)) {
            throw new XmlException(WelriTec.BookmarkStart.b("", 16));
        }
        // A self-closing container has no tab children, so A_1.Tabs is left as is.
        if (A_0.IsEmptyElement) {
            return;
        }
        // The container's name is saved so the loop stops on its end tag, or at end of input.
        string elementName = A_0.LocalName;
        A_0.Read();
        SkipToElement(A_0);
        while (A_0.LocalName != elementName && !A_0.EOF) {
            if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == WelriTec.BookmarkStart.b("", 16)) {
                WelriTec.Tab tab = null;
                float num = ReadTwipsAttribute(A_0, WelriTec.BookmarkStart.b("", 16), namespaceUris[WelriTec.BookmarkStart.b("", 16)]);
                string attribute_raw = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 16), namespaceUris[WelriTec.BookmarkStart.b("", 16)]);
                // When num is float.MaxValue, no tab is looked up or created.
                if (num != float.MaxValue) {
                    foreach (WelriTec.Tab tab2 in A_1.Tabs) {
                        // Matching on exact position makes a repeated stop update the existing tab
                        // rather than add a duplicate.
                        if (tab2.Position == num) {
                            tab = tab2;
                            break;
                        }
                    }
                    if (tab == null) {
                        tab = A_1.Tabs.AddTab();
                    }
                    if (attribute_raw == WelriTec.BookmarkStart.b("", 16)) {
                        tab.Justification = WelriTec.Documents.TabJustification.Left;
                        // A cleared stop keeps its location only in DeletePosition, scaled by 20,
                        // with Position reset to 0; for example, num 36 gives DeletePosition 720.
                        tab.DeletePosition = num * 20f;
                        tab.Position = 0f;
                    } else {
                        tab.Position = num;
                    }
                }
                // The clear keyword already set Left above, so only other non-null values reach
                // ParseTabJustification.
                if (attribute_raw != null && attribute_raw != WelriTec.BookmarkStart.b("", 16)) {
                    tab.Justification = ParseTabJustification(attribute_raw);
                }
                string attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 16), namespaceUris[WelriTec.BookmarkStart.b("", 16)]);
                if (attribute != null) {
                    tab.TabLeader = ParseTabLeader(attribute);
                }
            }
            // Advancing after every node, tab or not, keeps the loop moving toward the container's
            // end tag.
            A_0.Read();
            SkipToElement(A_0);
        }
    }

    private WelriTec.Documents.TabJustification ParseTabJustification(string A_0) {
        if (A_0 != null) {
            if (A_0 == WelriTec.BookmarkStart.b("", 15)) {
                return WelriTec.Documents.TabJustification.Centered;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 15)) {
                return WelriTec.Documents.TabJustification.Right;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 15)) {
                return WelriTec.Documents.TabJustification.Decimal;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 15)) {
                return WelriTec.Documents.TabJustification.Bar;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 15)) {
                return WelriTec.Documents.TabJustification.List;
            }
        }
        // Null and unrecognized values both give Left.
        return WelriTec.Documents.TabJustification.Left;
    }

    private WelriTec.Documents.TabRelativeToPosition ParseTabRelativeToPosition(string A_0) {
        if (A_0 != null) {
            if (A_0 == WelriTec.BookmarkStart.b("", 9)) {
                return WelriTec.Documents.TabRelativeToPosition.Indent;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 9)) {
                return WelriTec.Documents.TabRelativeToPosition.Margin;
            }
        }
        // Null or any value other than the two keywords gives Indent, the same as the first
        // keyword.
        return WelriTec.Documents.TabRelativeToPosition.Indent;
    }

    private WelriTec.Documents.TabLeader ParseTabLeader(string A_0) {
        if (A_0 != null) {
            if (A_0 == WelriTec.BookmarkStart.b("", 8)) {
                return WelriTec.Documents.TabLeader.Dotted;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 8)) {
                return WelriTec.Documents.TabLeader.Hyphenated;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 8)) {
                return WelriTec.Documents.TabLeader.Single;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 8)) {
                return WelriTec.Documents.TabLeader.Heavy;
            }
            if (A_0 == WelriTec.BookmarkStart.b("", 8)) {
                return WelriTec.Documents.TabLeader.MiddleDot;
            }
        }
        // Null or an unknown leader keyword means no leader.
        return WelriTec.Documents.TabLeader.NoLeader;
    }
}
