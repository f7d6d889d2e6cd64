using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter:GridLayoutBase {
	public TextWidgetLayouter(PdfTextWidget A_0):base(A_0) {

	}

   [System.Runtime.CompilerServices.SpecialName]
   public PdfTextWidget Widget() {
      return GetElement() as PdfTextWidget;
   }

   protected override PdfLayoutResult Layout(PdfLayoutParams param) {
      if(param==null) {
         throw new ArgumentNullException(PdfNamedAction.Decrypt("", 9));
      }

      PdfStringFormat format;
      if(Widget().StringFormat!=null) {
         format=(PdfStringFormat)Widget().StringFormat.Clone();
      }
      else {
         format=null;
      }
      this.m_format=format;

      PdfPageBase page=param.Page;
      RectangleF bounds=param.Bounds;
      string text=Widget().Value;
      LayoutState state=default(LayoutState);
      state.juw=page;
      state.juz=text;

      while(true) {
         bool cancel=OnBeginPageLayout(page, ref bounds);
         EndTextPageLayoutEventArgs endArgs=null;
         if(!cancel) {
            state=LayoutOnPage(text, page, bounds, param);
            endArgs=OnEndPageLayout(state);
            cancel=endArgs!=null && endArgs.Cancel;
         }
         if(state.juy || cancel) {
            break;
         }
         bounds=GetPaginateBounds(param);
         text=state.juz;
         if(endArgs==null || endArgs.NextPage==null) {
            page=GetNextPage(page);
         }
         else {
            page=endArgs.NextPage;
         }
      }
      return GetLayoutResult(state);
   }

   private PdfTextLayoutResult GetLayoutResult(LayoutState A_0) {
      PdfTextLayoutResult A_1;
      A_1=new PdfTextLayoutResult(A_0.juw, A_0.jux, A_0.juz, A_0.jva);
      return A_1;
   }

   private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param) {
      if(text==null) {
         throw new ArgumentNullException(PdfNamedAction.Decrypt("", 16));
      }
      if(page==null) {
         throw new ArgumentNullException(PdfNamedAction.Decrypt("", 16));
      }
      if(param==null) {
         throw new ArgumentNullException(PdfNamedAction.Decrypt("", 16));
      }

      LayoutState state=default(LayoutState);
      state.juz=text;
      state.juw=page;
      bounds=CheckCorrectBounds(page, bounds);

      if(bounds.Height<0f && !page.IsConvertFromXps) {
         page=GetNextPage(page);
         PdfMargins margins=page.Section.PageSettings.Margins;
         state.juw=page;
         bounds=new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
      }

      PdfStringLayouter layouter=new PdfStringLayouter();
      SizeF clientSize=page.GetClientSize();
      PdfStringLayoutResult result=layouter.Layout(text, Widget().Font, this.m_format, bounds, clientSize.Height);

      bool noRemainder=(result.Remainder==null) || (result.Remainder.Length==0);
      bool fitOnFirstPage=param.Format.Break==PdfLayoutBreakType.FitElement && page==param.Page && !noRemainder;
      bool draw=!fitOnFirstPage && !result.Empty;

      if(draw) {
         PdfCanvas canvas=page.Canvas;
         canvas.DrawString(result, Widget().Font, Widget().Pen, Widget().GetBrush(), bounds, this.m_format);
         LineInfo lastLine=result.Lines[result.LineCount-1];
         state.jva=canvas.DrawStringLayoutResultEx(result.LineCount-1, result, Widget().Font, bounds, this.m_format);
         state.jux=GetLayoutedBounds(page, bounds, result);
         state.juz=result.Remainder;
         ApplyFirstLineIndent(lastLine);
      }

      bool emptyResult=result.Empty && (param.Format.Break!=PdfLayoutBreakType.FitElement || page!=param.Page);

      bool finished;
      if(noRemainder || emptyResult) {
         finished=true;
      }
      else {
         finished=param.Format.Layout==PdfLayoutType.OnePage;
      }
      state.juy=finished;
      return state;
   }

   private RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds) {
      if(page==null) {
         throw new ArgumentNullException(PdfNamedAction.Decrypt("", 10));
      }
      SizeF clientSize=page.Canvas.ClientSize;
      bounds.Height=bounds.Height>0f ? bounds.Height : clientSize.Height-bounds.Y;
      return bounds;
   }

   private RectangleF GetLayoutedBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result) {
      if(page==null) {
         throw new ArgumentNullException(PdfNamedAction.Decrypt("", 7));
      }
      if(result==null) {
         throw new ArgumentNullException(PdfNamedAction.Decrypt("", 7));
      }

      SizeF size=result.ActualSize;
      float x=bounds.X;
      float y=bounds.Y;
      float width=bounds.Width>0f ? bounds.Width : size.Width;
      float height=size.Height;
      RectangleF drawnBounds=page.Canvas.DrawStringLayoutResultEx(size, bounds.X, bounds.Y, this.m_format);

      if(bounds.Width<=0f) {
         x=drawnBounds.X;
      }
      if(bounds.Height<=0f) {
         y=drawnBounds.Y;
      }

      float correction=page.Canvas.DrawStringLayoutResultCorrect(size.Height, bounds.Height, this.m_format);
      y+=correction;
      return new RectangleF(x, y, width, height);
   }

   private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state) {
      EndTextPageLayoutEventArgs args=null;
      if(Widget().RaiseEndPageLayout) {
         PdfTextLayoutResult result=GetLayoutResult(state);
         args=new EndTextPageLayoutEventArgs(result);
         Widget().OnPageLayout(args);
      }
      return args;
   }

   private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds) {
      bool cancel=false;
      if(Widget().RaiseBeginPageLayout) {
         BeginPageLayoutEventArgs args=new BeginPageLayoutEventArgs(bounds, page);
         Widget().OnPageLayout(args);
         cancel=args.Cancel;
         bounds=args.Bounds;
      }
      return cancel;
   }

   private void ApplyFirstLineIndent(LineInfo line) {
      if(this.m_format!=null) {
         this.m_format.FirstLineIndent=(((int)line.LineType)&1)>0 ? Widget().StringFormat.FirstLineIndent : 0f;
      }
   }
}
