internal partial class DocPageRenderProcessor : RenderProcessor, System.IDisposable {

    internal void DrawLineNumbers(WelriTec.Documents.Paragraph par, DocRenderContext ctx) {
        System.Drawing.RectangleF ctxBounds=ctx.GetBounds();
        // A context with zero or negative height has no room to draw, so nothing is numbered.
        if(ctxBounds.Height<=0f) {
            return;
        }
        // Paragraphs that suppress line numbers, sit in a table cell or are frames get no numbers,
        // and the shared counter is not advanced for their lines.
        if(par.Format.SuppressLineNumbers||par.IsInCell||par.Format.IsFrame) {
            return;
        }
        PageRenderState state=ctx.GetPageState();
        // Numbers are drawn only while the page state is in the body drawing phase.
        if(state==null||state.GetDrawState()!= WelriTec.Documents.Rendering.DrawPageState.DrawBody) {
            return;
        }
        WelriTec.Section section=par.GetOwnerSection();
        if(section==null) {
            return;
        }
        WelriTec.PageSetup pageSetup=section.PageSetup;
        // A numbering step of zero means line numbering is off for this section.
        if(pageSetup.LineNumberingStep==0) {
            return;
        }
        WelriTec.Formatting.CharacterFormat charFormat=GetDefaultCharacterFormat(section.Document);
        float distance;
        // When no distance is set, it defaults to twice the default font size; a 10 pt font gives
        // 20.
        if( pageSetup.LineNumberingDistanceFromText!=0) {
            distance= pageSetup.LineNumberingDistanceFromText;
        }
        else {
            distance= charFormat.FontSize*2f;
        }
        // A start value of 0 is treated as 1.
        int lineNum= pageSetup.LineNumberingStartValue;
        if(lineNum==0) {
            lineNum=1;
        }
        int step= pageSetup.LineNumberingStep;
        if(step==0) {
            step=1;
        }
        WelriTec.LineNumberingRestartMode restartMode= pageSetup.LineNumberingRestartMode;
        // In restart-per-section mode the counter goes back to the start value when this
        // paragraph's section differs from the last one recorded. When no section has been
        // recorded yet, the counter keeps its current value.
        if( restartMode== WelriTec.LineNumberingRestartMode.RestartSection&& state.GetLastSection()!=null&& state.GetLastSection()!= section) {
            state.SetLineNumber(lineNum);
        }
        int num=state.GetLineNumber();
        string format=num.ToString();
        RenderFont renderFont=null;
        System.Drawing.Font font=null;
        // Direct rendering uses a RenderFont and the renderer, otherwise a System.Drawing font and
        // Graphics. Only one of the two fonts is created, so the later branches on
        // IsDirectRendering must match this one.
        if(IsDirectRendering()) {
            renderFont=CreateRenderFont(charFormat, WelriTec.CharacterCategory.Ascii);
        }
        else {
            font=CreateFont(charFormat, WelriTec.CharacterCategory.Ascii);
        }
        System.Drawing.StringFormat stringFormat =CreateStringFormat();
        System.Drawing.Color color= System.Drawing.Color.Black;
        System.Drawing.RectangleF bodyBounds= ctx.GetBounds();
        WelriTec.Formatting.ParagraphFormat paraFormat=par.GetEffectiveFormat();
        // The number column is measured from the left edge shifted left by the paragraph's left
        // indent, unless that would pass the left margin. With X=150 and indent 30, x becomes 120;
        // with X=100 and margin 72, x=70 is rejected and stays 100.
        if(paraFormat.LeftIndent!=0) {
            float x1=bodyBounds.X- paraFormat.LeftIndent;
            if(x1< pageSetup.Margins.Left) {
                x1= bodyBounds.X;
            }
            bodyBounds=new System.Drawing.RectangleF( new System.Drawing.PointF(x1, bodyBounds.Y),bodyBounds.Size);
        }
        LayoutMetrics fontMetrics;
        if(IsDirectRendering()) {
            fontMetrics=GetRenderFontMetrics(renderFont);
        }
        else {
            fontMetrics=GetFontMetrics(font);
        }
        for( int row=0, rowCount=ctx.GetLines().Count; row<rowCount; row++) {
            // The counter advances on every line, but a number is drawn only on multiples of the
            // step; with step 5 only 5, 10 and so on appear.
            if(state.GetLineNumber()%step==0) {
                DocRenderContext lineCtx=ctx.GetLines().GetLine(row);
                System.Drawing.RectangleF lineBounds=lineCtx.GetBounds();
                System.Drawing.SizeF numStrSize=default(System.Drawing.SizeF);
                LayoutMetrics lineMetrics=lineCtx.GetLineMetrics();
                if(IsDirectRendering()) {
                    numStrSize=MeasureString(format, renderFont, stringFormat);
                }
                else {
                    numStrSize=MeasureString(format, font, stringFormat);
                }
                float verticalShift;
                if(lineMetrics.HasSpacing()&& lineMetrics.GetSpacing()!=0d) {
                    verticalShift=(float)(lineMetrics.GetSpacing()*lineMetrics.GetSpacingScale());
                }
                else {
                    verticalShift=0f;
                }
                // The number's right edge sits the set distance left of the text. When the line's
                // ascent exceeds the font's, y moves down by the difference plus any spacing
                // shift, lining up the baselines. For example, ascents of 14 and 10 with no
                // spacing give an offset of 4.
                System.Drawing.PointF numStrLocation=new System.Drawing.PointF(bodyBounds.X- distance- numStrSize.Width, lineBounds.Y+( lineMetrics.GetAscent()> fontMetrics.GetAscent()? (float)( lineMetrics.GetAscent()+ verticalShift- fontMetrics.GetAscent()): 0f));
                if(IsDirectRendering()) {
                    GetRenderer().DrawString(format, renderFont, color, numStrLocation.X, numStrLocation.Y, stringFormat);
                }
                else {
                    GetGraphics().DrawString(format, font, new System.Drawing.SolidBrush( color), numStrLocation.X, numStrLocation.Y, stringFormat);
                }
            }
            state.SetLineNumber(state.GetLineNumber()+1);
            num=state.GetLineNumber();
            format=num.ToString();
        }
        // The section is recorded so the next paragraph can detect a section change.
        if(state.GetLastSection()!= section) {
            state.SetLastSection(section);
        }
    }

    private WelriTec.Formatting.CharacterFormat GetDefaultCharacterFormat(WelriTec.Document document) {
        int section=15;
        // The document's default character format is preferred. Otherwise the character format of
        // a paragraph style found by name is used.
        if( document.DefCharFormat!=null) {
            return document.DefCharFormat;
        }
        return (( document.Styles.FindByName( WelriTec.BookmarkStart.Format("",section), WelriTec.Documents.StyleType.ParagraphStyle)as WelriTec.Documents.ParagraphStyle)).CharacterFormat;
    }
}
