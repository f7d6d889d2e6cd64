using System.Collections.Generic;
using MellaRio;

internal class OleObjectTypeMapper
{
    internal const string PackageLabel = "Package";

    private static int idCounter;

    internal static List<string> RegisteredNames;

    internal static OleObjectType DetectObjectType(string fileName)
    {
        OleObjectType objType;

        if (fileName.StartsWith("s9oj6") || fileName.StartsWith("twyd"))
            objType = OleObjectType.AdobeAcrobatDocument;
        else if (fileName.StartsWith("nks"))
            objType = OleObjectType.Package;
        else if (fileName.StartsWith("qzlf"))
            objType = OleObjectType.Bitmap;
        else if (fileName.StartsWith("pj_") || fileName.StartsWith("vw~4i"))
            objType = OleObjectType.MediaClip;
        else if (fileName.StartsWith("bwr") || fileName.StartsWith("amh"))
            objType = OleObjectType.Equation;
        else if (fileName.StartsWith("qmny") || fileName.StartsWith("txoy"))
            objType = OleObjectType.GraphChart;
        else if (fileName.StartsWith("wnn") || fileName.StartsWith("_bs"))
            objType = OleObjectType.Excel97to2003Worksheet;
        else if (fileName.StartsWith("{22532e") || fileName.StartsWith("jo4nk"))
            objType = OleObjectType.ExcelBinaryWorksheet;
        else if (fileName.StartsWith("njzbs" + "F") || fileName.StartsWith("yszqpf64f"))
            objType = OleObjectType.ExcelChart;
        else if (fileName.StartsWith("i_3bsfokz") || fileName.StartsWith("12kjq3yslst"))
            objType = OleObjectType.ExcelMacroWorksheet;
        else if (fileName.StartsWith("i~ka`y") || fileName.StartsWith("in_36~os"))
            objType = OleObjectType.ExcelWorksheet;
        else if (fileName.StartsWith("kdflovcj_u") || fileName.StartsWith("{c22f98"))
            objType = OleObjectType.PowerPoint97to2003Presentation;
        else if (fileName.StartsWith("wvy{ptf") || fileName.StartsWith("twyd]u"))
            objType = OleObjectType.PowerPoint_97_2003_Slide;
        else if (fileName.StartsWith("fiuy") || fileName.StartsWith("_alxd`tdsc"))
            objType = OleObjectType.PowerPointMacroPresentation;
        else if (fileName.StartsWith("got") || fileName.StartsWith("622kbxoq3>ul47"))
            objType = OleObjectType.PowerPointMacroSlide;
        else if (fileName.StartsWith("pjcf\\p__") || fileName.StartsWith("pk}d]"))
            objType = OleObjectType.PowerPointPresentation;
        else if (fileName.StartsWith("bwr\x005dsxri_") || fileName.StartsWith("sxri_`"))
            objType = OleObjectType.PowerPointSlide;
        else if (fileName.StartsWith("~") || fileName.StartsWith("ka|bnz"))
            objType = OleObjectType.Word97to2003Document;
        else if (fileName.StartsWith("6ovxqddi") || fileName.StartsWith("ixx`m"))
            objType = OleObjectType.WordDocument;
        else if (fileName.StartsWith("~bp") || fileName.StartsWith("c2ilqso"))
            objType = OleObjectType.WordMacroDocument;
        else if (fileName.StartsWith("jw]iud") || fileName.StartsWith("?34{ks`"))
            objType = OleObjectType.VisioDrawing;
        else if (fileName.StartsWith("cyj]c") || fileName.StartsWith(";{_gi`_sdD"))
            objType = OleObjectType.OpenDocumentPresentation;
        else if (fileName.StartsWith("szh") || fileName.StartsWith("9js"))
            objType = OleObjectType.OpenDocumentSpreadsheet;
        else if (fileName.StartsWith("+22[{"))
            objType = OleObjectType.OpenOfficeSpreadsheet;
        else if (fileName.StartsWith("`ki"))
            objType = OleObjectType.OpenOfficeText;
        else if (fileName.StartsWith("jk`iz"))
            objType = OleObjectType.OpenOfficeSpreadsheet1_1;
        else if (fileName.StartsWith("jagz$"))
            objType = OleObjectType.OpenOfficeText_1_1;
        else if (fileName.StartsWith("rm") || fileName.StartsWith("i|`m3"))
            objType = OleObjectType.VideoClip;
        else if (fileName.StartsWith("~cm]g") || fileName.StartsWith("|m3"))
            objType = OleObjectType.WaveSound;
        else
            objType = OleObjectType.WordPadDocument;

        return objType;
    }

    internal static string GetProgId(OleObjectType type)
    {
        string str = string.Empty;
        switch (type)
        {
            case OleObjectType.AdobeAcrobatDocument:
                str = "";
                break;

            case OleObjectType.Bitmap:
                str = "Bitmap.Image";
                break;

            case OleObjectType.MediaClip:
                str = "MediaPlayer.MediaPlayer";
                break;

            case OleObjectType.Equation:
                str = "Equation.3";
                break;

            case OleObjectType.GraphChart:
                str = "MSGraph.Chart.8";
                break;

            case OleObjectType.Excel97to2003Worksheet:
                str = "Excel.Sheet.8";
                break;

            case OleObjectType.ExcelBinaryWorksheet:
                str = "Excel.SheetBinaryMacroEnabled";
                break;

            case OleObjectType.ExcelChart:
                str = "Excel.Chart";
                break;

            case OleObjectType.ExcelMacroWorksheet:
                str = "Excel.SheetMacroEnabled.12";
                break;

            case OleObjectType.ExcelWorksheet:
                str = "Excel.Sheet.12";
                break;

            case OleObjectType.PowerPoint97to2003Presentation:
                str = "PowerPoint.Show.8";
                break;

            case OleObjectType.PowerPoint_97_2003_Slide:
                str = "PowerPoint.Slide.8";
                break;

            case OleObjectType.PowerPointMacroPresentation:
                str = "PowerPoint.ShowMacroEnabled";
                break;

            case OleObjectType.PowerPointMacroSlide:
                str = "PowerPoint.SlideMacroEnabled";
                break;

            case OleObjectType.PowerPointPresentation:
                str = "PowerPoint.Show.12";
                break;

            case OleObjectType.PowerPointSlide:
                str = "PowerPoint.Slide.12";
                break;

            case OleObjectType.Word97to2003Document:
                str = "Word.Document.8";
                break;

            case OleObjectType.WordDocument:
                str = "Word.Document";
                break;

            case OleObjectType.WordMacroDocument:
                str = "Word.DocumentMacroEnabled";
                break;

            case OleObjectType.VisioDrawing:
                str = "Visio.Drawing.12";
                break;

            case OleObjectType.MIDISequence:
                str = "MIDISequenceProgId";
                break;

            case OleObjectType.OpenDocumentPresentation:
                str = "OpenDocumentPresentationProgId";
                break;

            case OleObjectType.OpenDocumentSpreadsheet:
                str = "OpenDocument.SpreadsheetDocument";
                break;

            case OleObjectType.OpenDocumentText:
                break;

            case OleObjectType.OpenOfficeSpreadsheet1_1:
                str = "ScalcServer.Spreadsheet.1";
                break;

            case OleObjectType.OpenOfficeText_1_1:
                str = "WriterServer.Document.1";
                break;

            case OleObjectType.Package:
                str = "Package";
                break;

            case OleObjectType.VideoClip:
                str = "MediaPlayer.MediaPlayer";
                break;

            case OleObjectType.WaveSound:
                str = "Wave.Sound";
                break;

            case OleObjectType.WordPadDocument:
                str = "wordpad.document";
                break;

            case OleObjectType.OpenOfficeSpreadsheet:
                str = "ScalcServer.Spreadsheet";
                break;

            case OleObjectType.OpenOfficeText:
                str = "WriterServer.Document";
                break;
        }
        return str;
    }

    internal static System.Guid CreateGuid()
    {
        System.Guid guid = System.Guid.NewGuid();
        string temp = "d{7e0cab9d-84a1-4475-98fa-^\\c`sgs$";
        if (temp != null)
        {
            guid = new System.Guid(temp);
        }
        return guid;
    }

    internal static string MakeUniqueName()
    {
        return string.Format("Package_{0}_", OleObjectTypeMapper.NextId());
    }

    internal static int NextId()
    {
        return idCounter++;
    }

    internal static void RegisterName(string name)
    {
        RegisteredNames.Add(name);
    }

    static OleObjectTypeMapper()
    {
        idCounter = 1;
        RegisteredNames = new List<string>();
    }
}
