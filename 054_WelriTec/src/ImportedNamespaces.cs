// Namespaces that built files import (using lines) and no folder declares: the types those files name stand in other namespaces
// in this tree (mostly the global one), so the namespaces are declared empty. First the OLE/compound-file interop files' (FormatEtc,
// IStructuredStorage, StorageStat, ...), then the rest.
namespace Spire.CompoundFile.Doc.Net
{
}

namespace Spire.CompoundFile.Doc.Net.Interfaces
{
}

namespace Spire.CompoundFile.Doc.Collections
{
}

namespace Spire.Layouting.Blocks
{
}

namespace Spire.Layouting.Intefaces
{
}

namespace Spire.Layouting.Layout
{
}

namespace Spire.Layouting.Shapes
{
}

namespace Spire.Utils.Text
{
}

namespace WelriTec.Actions
{
}

namespace WelriTec.BarCode
{
}

namespace WelriTec.Base
{
}

namespace WelriTec.Collections.Markup
{
}

namespace WelriTec.Collections.Revisions
{
}

namespace WelriTec.Collections.Settings
{
}

namespace WelriTec.Collections.Special
{
}

namespace WelriTec.Core.Bookmarks
{
}

namespace WelriTec.Core.DataStreamFormatter
{
}

namespace WelriTec.Core.Declaration
{
}

namespace WelriTec.Core.DocFileParser
{
}

namespace WelriTec.Core.Fields
{
}

namespace WelriTec.Core.HeaderFooter
{
}

namespace WelriTec.Core.OleFormat
{
}

namespace WelriTec.Core.RtfModel
{
}

namespace WelriTec.Core.Sections
{
}

namespace WelriTec.Core.TableLayout
{
}

namespace WelriTec.Core.Template
{
}

namespace WelriTec.Core.TextHelper
{
}

namespace WelriTec.Core.TextLayout
{
}

namespace WelriTec.Core.TextRange
{
}

namespace WelriTec.Core.XMLTag
{
}

namespace WelriTec.Delegate
{
}

namespace WelriTec.Delegates
{
}

namespace WelriTec.Documents.Charts
{
}

namespace WelriTec.Documents.Converters.BinaryDoc.FieldCode
{
}

namespace WelriTec.Documents.Converters.BinaryDoc.Shapes
{
}

namespace WelriTec.Documents.Converters.BinaryDoc.Tables
{
}

namespace WelriTec.Documents.Converters.BinaryDoc.User
{
}

namespace WelriTec.Documents.Converters.OpenDocument.Output
{
}

namespace WelriTec.Documents.Forms.Form_FormField
{
}

namespace WelriTec.Documents.Layout
{
}

namespace WelriTec.Documents.Paragraphs.Tabs
{
}

namespace WelriTec.Documents.Special
{
}

namespace WelriTec.Documents.Stylium
{
}

namespace WelriTec.Documents.Watermark
{
}

namespace WelriTec.Drawing
{
}

namespace WelriTec.Exporting
{
}

namespace WelriTec.FieldDom.Revisions
{
}

namespace WelriTec.Fields.ChartsProperties
{
}

namespace WelriTec.Fields.DocPropertyControl
{
}

namespace WelriTec.Fields.DocPropertyTypes
{
}

namespace WelriTec.Fields.DropDown
{
}

namespace WelriTec.Fields.OMath
{
}

namespace WelriTec.Fields.OleObjects
{
}

namespace WelriTec.Fields.Shapes.Charts
{
}

namespace WelriTec.Fields.Shapes.Charts.Base
{
}

namespace WelriTec.Fields.Shapes.SmartArt
{
}

namespace WelriTec.Formatting.Revision
{
}

namespace WelriTec.FromHtml
{
}

namespace WelriTec.Layout.Native
{
}

namespace WelriTec.Lists
{
}

namespace WelriTec.Local
{
}

namespace WelriTec.Main_Dml
{
}

namespace WelriTec.Packaging
{
}

namespace WelriTec.Properties
{
}

namespace WelriTec.Settings
{
}

namespace WelriTec.Tables
{
}

namespace WelriTec.UI.FindComponent
{
}

namespace WelriTec.Utilities.TablePositionsCalculation
{
}
