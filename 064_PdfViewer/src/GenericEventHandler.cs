/*
 * Declares an internal event delegate taking a sender and plain EventArgs, returning nothing.
 */
using LanvoDex;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using Spire.PdfViewer.Forms.PdfViewerMode;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal delegate void GenericEventHandler(object sender, EventArgs args);
