// Stand-in for iTextSharp 4.x (iTextSharp.text.pdf and its neighbours): the writer, the form
// filler and the HTML parser that the controllers call. The work is done on PdfSharpCore, with the
// DejaVu Sans fonts of Debian's fonts-dejavu-core standing in for whatever font the code names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;

namespace iTextSharp.text.pdf
{
    public class PdfWriter
    {
        public static PdfWriter GetInstance(Document document, Stream os)
        {
            document.Output = os;
            return new PdfWriter();
        }
    }

    /// <summary>Maps every font family to DejaVu Sans (regular or bold); set once for the process.</summary>
    internal class DejaVuFontResolver : IFontResolver
    {
        const string Folder = "/usr/share/fonts/truetype/dejavu/";
        static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        static readonly object gate = new object();
        static bool installed;

        /// <summary>Sets the resolver, and ImageSharp as PdfSharpCore's image decoder, the first time it is called.</summary>
        public static void Install()
        {
            lock (gate)
            {
                if (installed)
                    return;
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
                if (MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes.ImageSource.ImageSourceImpl == null)
                    MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes.ImageSource.ImageSourceImpl =
                        new PdfSharpCore.Utils.ImageSharpImageSource<SixLabors.ImageSharp.PixelFormats.Rgba32>();
                installed = true;
            }
        }

        public string DefaultFontName => "DejaVu Sans";

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
        }

        public byte[] GetFont(string faceName)
        {
            lock (files)
            {
                if (!files.ContainsKey(faceName))
                    files[faceName] = File.ReadAllBytes(Folder + faceName + ".ttf");
                return files[faceName];
            }
        }
    }

    /// <summary>A run of text of one chunk on one line.</summary>
    internal class TextPiece
    {
        public Chunk Chunk;
        public string Text;
        public XFont Font;
        public double X;
        public double Width;
    }

    /// <summary>One line of laid-out text; the pieces from Glue on are pushed to the right edge.</summary>
    internal class TextLine
    {
        public List<TextPiece> Pieces = new List<TextPiece>();
        public double Ascent;
        public double Descent;
        public double Cursor;
        public double Width;
        public int Glue = -1;
        public bool Wrapped;

        public double Height => Ascent + Descent;

        public void Fit(XFont font)
        {
            double height = font.GetHeight();
            double ascent = height * font.CellAscent / font.CellSpace;
            Ascent = Math.Max(Ascent, ascent);
            Descent = Math.Max(Descent, height - ascent);
        }

        public void Add(Chunk chunk, string text, XFont font, double width, bool space)
        {
            TextPiece last = Pieces.Count > 0 ? Pieces[Pieces.Count - 1] : null;
            if (last != null && last.Chunk == chunk && Glue != Pieces.Count)
            {
                last.Text += text;
                last.Width += width;
            }
            else
                Pieces.Add(new TextPiece { Chunk = chunk, Text = text, Font = font, X = Cursor, Width = width });
            Cursor += width;
            if (!space)
                Width = Cursor;
        }
    }

    /// <summary>A table cell at its place in the grid, with its content measured.</summary>
    internal class PlacedCell
    {
        public Cell Cell;
        public int Row;
        public int Col;
        public int Colspan;
        public int Rowspan;
        public List<TextLine> Lines = new List<TextLine>();
        public XImage Image;
        public double ImageWidth;
        public double ImageHeight;
        public double ContentHeight;
    }

    /// <summary>Lays the document's elements out on pages and writes the PDF to its stream.</summary>
    internal class PdfRenderer
    {
        // As iTextSharp 4, a Table takes 80% of the width between the margins; the controllers' 470pt
        // images in 25 columns fill it.
        const double TableWidthShare = 0.8;

        readonly Document document;
        readonly PdfDocument pdf = new PdfDocument();
        readonly Dictionary<string, XFont> fonts = new Dictionary<string, XFont>();
        XGraphics gfx;
        double y;

        PdfRenderer(Document document)
        {
            this.document = document;
        }

        double Left => document.Margins[0];
        double Right => document.PageSize.Width - document.Margins[1];
        double Top => document.Margins[2];
        double Bottom => document.PageSize.Height - document.Margins[3];

        public static void Write(Document document)
        {
            if (document.Output == null)
                return;
            DejaVuFontResolver.Install();
            new PdfRenderer(document).Run();
        }

        void Run()
        {
            NewPage();
            foreach (IElement element in document.Elements)
            {
                if (element is Table table)
                    WriteTable(table);
                else if (element is Phrase phrase)
                    WriteParagraph(phrase.Chunks);
                else if (element is Chunk chunk)
                    WriteParagraph(new List<Chunk> { chunk });
            }
            gfx.Dispose();
            pdf.Save(document.Output, false);
            pdf.Dispose();
        }

        void NewPage()
        {
            if (gfx != null)
                gfx.Dispose();
            PdfPage page = pdf.AddPage();
            page.Width = XUnit.FromPoint(document.PageSize.Width);
            page.Height = XUnit.FromPoint(document.PageSize.Height);
            gfx = XGraphics.FromPdfPage(page);
            y = Top;
        }

        XFont GetFont(Font font)
        {
            string family = font?.Family ?? "Helvetica";
            double size = font == null || font.Size <= 0 ? 12 : font.Size;
            bool bold = font != null && (font.Style & Font.BOLD) != 0;
            string key = family + "|" + size + "|" + bold;
            if (!fonts.ContainsKey(key))
                fonts[key] = new XFont(family, size, bold ? XFontStyle.Bold : XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
            return fonts[key];
        }

        static XColor ToXColor(Color color)
        {
            if (color == null)
                return XColors.Black;
            return XColor.FromArgb(color.Value.A, color.Value.R, color.Value.G, color.Value.B);
        }

        double Measure(string text, XFont font)
        {
            return gfx.MeasureString(text, font).Width;
        }

        /// <summary>Breaks the chunks into lines no wider than width: at spaces, or inside a word that is wider than a line.</summary>
        List<TextLine> LayoutText(List<Chunk> chunks, double width)
        {
            List<TextLine> lines = new List<TextLine>();
            TextLine line = new TextLine();
            lines.Add(line);
            foreach (Chunk chunk in chunks)
            {
                if (chunk.Separator != null)
                {
                    line.Glue = line.Pieces.Count;
                    continue;
                }
                if (chunk.Content == null)
                    continue;
                XFont font = GetFont(chunk.Font);
                // An empty chunk draws nothing and takes no height: the controllers' BlankLine rows are
                // thin rules, and with them the welcome PDF's first copy fills page 1 and the second starts page 2.
                if (chunk.Content.Length > 0)
                    line.Fit(font);
                foreach (string token in Regex.Split(chunk.Content, @"(\s+)"))
                {
                    if (token.Length == 0)
                        continue;
                    bool space = char.IsWhiteSpace(token[0]);
                    if (space && token.Contains("\n"))
                    {
                        line = new TextLine();
                        line.Fit(font);
                        lines.Add(line);
                        continue;
                    }
                    if (space && line.Wrapped && line.Pieces.Count == 0)
                        continue;
                    string rest = space ? new string(' ', token.Length) : token;
                    double w = Measure(rest, font);
                    if (!space && line.Cursor + w > width && line.Pieces.Count > 0)
                    {
                        line = new TextLine { Wrapped = true };
                        line.Fit(font);
                        lines.Add(line);
                    }
                    while (!space && w > width - line.Cursor && rest.Length > 1)
                    {
                        int n = rest.Length - 1;
                        while (n > 1 && Measure(rest.Substring(0, n), font) > width - line.Cursor)
                            n--;
                        line.Add(chunk, rest.Substring(0, n), font, Measure(rest.Substring(0, n), font), false);
                        rest = rest.Substring(n);
                        w = Measure(rest, font);
                        line = new TextLine { Wrapped = true };
                        line.Fit(font);
                        lines.Add(line);
                    }
                    line.Add(chunk, rest, font, w, space);
                }
            }
            return lines;
        }

        static double AlignOffset(int alignment, double room, double width)
        {
            if (alignment == Element.ALIGN_CENTER)
                return Math.Max(0, (room - width) / 2);
            if (alignment == Element.ALIGN_RIGHT)
                return Math.Max(0, room - width);
            return 0;
        }

        void DrawLine(TextLine line, double x, double top, double width, int alignment)
        {
            double offset = line.Glue >= 0 ? 0 : AlignOffset(alignment, width, line.Width);
            double push = line.Glue >= 0 ? Math.Max(0, width - line.Width) : 0;
            for (int i = 0; i < line.Pieces.Count; i++)
            {
                TextPiece piece = line.Pieces[i];
                double px = x + offset + piece.X + (line.Glue >= 0 && i >= line.Glue ? push : 0);
                if (piece.Chunk.Background != null)
                    gfx.DrawRectangle(new XSolidBrush(ToXColor(piece.Chunk.Background)), px, top, piece.Width, line.Height);
                if (piece.Text.Trim().Length > 0)
                    gfx.DrawString(piece.Text, piece.Font, new XSolidBrush(ToXColor(piece.Chunk.Font?.Color)), px, top + line.Ascent, XStringFormats.BaseLineLeft);
            }
        }

        void WriteParagraph(List<Chunk> chunks)
        {
            double width = Right - Left;
            foreach (TextLine line in LayoutText(chunks, width))
            {
                if (y + line.Height > Bottom && y > Top)
                    NewPage();
                DrawLine(line, Left, y, width, Element.ALIGN_LEFT);
                y += line.Height;
            }
        }

        PlacedCell MeasureCell(Cell cell, double width)
        {
            PlacedCell placed = new PlacedCell { Cell = cell };
            Chunk chunk = cell.Content as Chunk;
            if (chunk != null && chunk.Image != null)
            {
                byte[] data = chunk.Image.Data;
                placed.Image = XImage.FromStream(() => new MemoryStream(data));
                double w = chunk.Image.ScaledWidth > 0 ? chunk.Image.ScaledWidth : placed.Image.PointWidth;
                double h = chunk.Image.ScaledHeight > 0 ? chunk.Image.ScaledHeight : placed.Image.PointHeight;
                if (w > width)
                {
                    h = h * width / w;
                    w = width;
                }
                placed.ImageWidth = w;
                placed.ImageHeight = h;
                placed.ContentHeight = h;
                return placed;
            }
            List<Chunk> chunks = cell.Content is Phrase phrase ? phrase.Chunks : chunk != null ? new List<Chunk> { chunk } : new List<Chunk>();
            placed.Lines = LayoutText(chunks, width);
            placed.ContentHeight = placed.Lines.Sum(l => l.Height);
            return placed;
        }

        static bool Free(bool[] row, int col, int span)
        {
            for (int c = col; c < col + span; c++)
                if (row[c])
                    return false;
            return true;
        }

        /// <summary>
        /// Places the cells left to right in rows of Columns equal columns (a cell spanning rows takes the
        /// places below it too), sizes the rows to their content and draws them; a group of rows tied by
        /// a rowspan that does not fit on the page goes to the next page.
        /// </summary>
        void WriteTable(Table table)
        {
            int columns = Math.Max(1, table.Columns);
            double room = Right - Left;
            double tableWidth = room * TableWidthShare;
            double x0 = table.Alignment == Element.ALIGN_LEFT ? Left
                : table.Alignment == Element.ALIGN_RIGHT ? Right - tableWidth
                : Left + (room - tableWidth) / 2;
            double colWidth = tableWidth / columns;
            double pad = table.Cellpadding;

            List<PlacedCell> cells = new List<PlacedCell>();
            List<bool[]> taken = new List<bool[]>();
            int row = 0, col = 0;
            foreach (Cell cell in table.Cells)
            {
                int span = Math.Min(Math.Max(1, cell.Colspan), columns);
                int rowspan = Math.Max(1, cell.Rowspan);
                while (true)
                {
                    while (taken.Count <= row)
                        taken.Add(new bool[columns]);
                    while (col < columns && taken[row][col])
                        col++;
                    if (col + span <= columns && Free(taken[row], col, span))
                        break;
                    row++;
                    col = 0;
                }
                for (int r = row; r < row + rowspan; r++)
                {
                    while (taken.Count <= r)
                        taken.Add(new bool[columns]);
                    for (int c = col; c < col + span; c++)
                        taken[r][c] = true;
                }
                PlacedCell placed = MeasureCell(cell, span * colWidth - 2 * pad);
                placed.Row = row;
                placed.Col = col;
                placed.Colspan = span;
                placed.Rowspan = rowspan;
                cells.Add(placed);
                col += span;
            }

            double[] heights = new double[taken.Count];
            foreach (PlacedCell placed in cells.OrderBy(p => p.Rowspan))
            {
                double have = 0;
                for (int r = placed.Row; r < placed.Row + placed.Rowspan; r++)
                    have += heights[r];
                double need = placed.ContentHeight + 2 * pad;
                if (need > have)
                    for (int r = placed.Row; r < placed.Row + placed.Rowspan; r++)
                        heights[r] += (need - have) / placed.Rowspan;
            }

            int start = 0;
            while (start < heights.Length)
            {
                int end = start + 1;
                bool grown = true;
                while (grown)
                {
                    grown = false;
                    foreach (PlacedCell placed in cells)
                        if (placed.Row >= start && placed.Row < end && placed.Row + placed.Rowspan > end)
                        {
                            end = placed.Row + placed.Rowspan;
                            grown = true;
                        }
                }
                double blockHeight = 0;
                for (int r = start; r < end; r++)
                    blockHeight += heights[r];
                if (y + blockHeight > Bottom && y > Top)
                    NewPage();
                foreach (PlacedCell placed in cells.Where(p => p.Row >= start && p.Row < end))
                {
                    double top = y, height = 0;
                    for (int r = start; r < placed.Row; r++)
                        top += heights[r];
                    for (int r = placed.Row; r < placed.Row + placed.Rowspan; r++)
                        height += heights[r];
                    DrawCell(placed, x0 + placed.Col * colWidth, top, placed.Colspan * colWidth, height, pad);
                }
                y += blockHeight;
                start = end;
            }
        }

        void DrawCell(PlacedCell placed, double x, double top, double width, double height, double pad)
        {
            Cell cell = placed.Cell;
            if (cell.BackgroundColor != null)
                gfx.DrawRectangle(new XSolidBrush(ToXColor(cell.BackgroundColor)), x, top, width, height);

            double inner = width - 2 * pad;
            double contentTop = top + pad;
            double slack = height - 2 * pad - placed.ContentHeight;
            if (cell.VerticalAlignment == Element.ALIGN_MIDDLE)
                contentTop += slack / 2;
            else if (cell.VerticalAlignment == Element.ALIGN_BOTTOM)
                contentTop += slack;

            if (placed.Image != null)
                gfx.DrawImage(placed.Image, x + pad + AlignOffset(cell.HorizontalAlignment, inner, placed.ImageWidth), contentTop, placed.ImageWidth, placed.ImageHeight);
            foreach (TextLine line in placed.Lines)
            {
                DrawLine(line, x + pad, contentTop, inner, cell.HorizontalAlignment);
                contentTop += line.Height;
            }

            if (cell.Border != Rectangle.NO_BORDER)
                gfx.DrawRectangle(new XPen(ToXColor(cell.BorderColor), 0.5), x, top, width, height);
        }
    }

    public class BaseFont
    {
        public const string ZAPFDINGBATS = "ZapfDingbats";
        public const bool NOT_EMBEDDED = false;

        public string Name { get; private set; }

        public static BaseFont CreateFont(string name, string encoding, bool embedded)
        {
            return new BaseFont { Name = name };
        }
    }

    public class PdfReader
    {
        public PdfReader(string filename)
        {
            using (System.Net.WebClient client = new System.Net.WebClient())
                Data = client.DownloadData(filename);
        }

        internal byte[] Data { get; }
    }

    /// <summary>A widget annotation of a form field, with the field dictionary (the one that has /T) and its page.</summary>
    internal class FormWidget
    {
        public PdfPage Page;
        public PdfDictionary Widget;
        public PdfDictionary Field;

        /// <summary>Value of an inheritable key (/V, /DA, /Q) on the widget or its parents.</summary>
        public PdfItem Inherited(string key)
        {
            for (PdfDictionary d = Widget; d != null; d = d.Elements.GetDictionary("/Parent"))
                if (d.Elements.ContainsKey(key))
                    return d.Elements.GetValue(key);
            return null;
        }

        /// <summary>The form's fields by full name (parent names joined by "."), found through the pages' widgets.</summary>
        public static Dictionary<string, List<FormWidget>> Find(PdfDocument pdf)
        {
            Dictionary<string, List<FormWidget>> found = new Dictionary<string, List<FormWidget>>();
            foreach (PdfPage page in pdf.Pages)
            {
                PdfArray annots = page.Elements.GetArray("/Annots");
                if (annots == null)
                    continue;
                for (int i = 0; i < annots.Elements.Count; i++)
                {
                    PdfDictionary widget = annots.Elements.GetDictionary(i);
                    if (widget == null || widget.Elements.GetName("/Subtype") != "/Widget")
                        continue;
                    FormWidget w = new FormWidget { Page = page, Widget = widget };
                    List<string> names = new List<string>();
                    for (PdfDictionary d = widget; d != null; d = d.Elements.GetDictionary("/Parent"))
                        if (d.Elements.ContainsKey("/T"))
                        {
                            names.Insert(0, d.Elements.GetString("/T"));
                            if (w.Field == null)
                                w.Field = d;
                        }
                    if (w.Field == null)
                        continue;
                    string name = string.Join(".", names);
                    if (!found.ContainsKey(name))
                        found[name] = new List<FormWidget>();
                    found[name].Add(w);
                }
            }
            return found;
        }
    }

    public class AcroFields
    {
        readonly ICollection<string> names;

        internal AcroFields(ICollection<string> names)
        {
            this.names = names;
        }

        internal Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
        internal Dictionary<string, float> Sizes { get; } = new Dictionary<string, float>();
        internal Dictionary<string, BaseFont> Fonts { get; } = new Dictionary<string, BaseFont>();

        public bool GenerateAppearances { get; set; }

        /// <summary>Keeps the value for the field; false for a name that the form does not have.</summary>
        public bool SetField(string name, string value)
        {
            if (!names.Contains(name))
                return false;
            Values[name] = value ?? "";
            return true;
        }

        /// <summary>"textsize" (a float) and "textfont" (a BaseFont) are kept for the field; other properties are not supported.</summary>
        public bool SetFieldProperty(string field, string name, object value, int[] inst)
        {
            if (!names.Contains(field))
                return false;
            if (name == "textsize")
                Sizes[field] = Convert.ToSingle(value);
            else if (name == "textfont" && value is BaseFont font)
                Fonts[field] = font;
            else
                return false;
            return true;
        }

        /// <summary>The appearances are drawn when the stamper closes; true when the form has the field.</summary>
        public bool RegenerateField(string name)
        {
            return names.Contains(name);
        }
    }

    public class PdfStamper
    {
        readonly Stream os;
        readonly PdfDocument pdf;
        readonly Dictionary<string, List<FormWidget>> fields;

        public PdfStamper(PdfReader reader, Stream os)
        {
            this.os = os;
            pdf = PdfSharpCore.Pdf.IO.PdfReader.Open(new MemoryStream(reader.Data), PdfDocumentOpenMode.Modify);
            fields = FormWidget.Find(pdf);
            AcroFields = new AcroFields(fields.Keys);
        }

        public AcroFields AcroFields { get; }
        public bool FormFlattening { get; set; }

        /// <summary>
        /// Writes the filled form to the stream. Flattened: each field's value is drawn on its page inside
        /// the widget's /Rect, and the widgets and the AcroForm are removed. Otherwise the values go into
        /// the fields' /V and the viewer is asked to draw them (NeedAppearances).
        /// </summary>
        public void Close()
        {
            DejaVuFontResolver.Install();
            if (FormFlattening)
                Flatten();
            else
                FillFields();
            pdf.Save(os, false);
            pdf.Dispose();
        }

        bool IsDingbats(string name, FormWidget widget)
        {
            if (AcroFields.Fonts.ContainsKey(name))
                return string.Equals(AcroFields.Fonts[name].Name, BaseFont.ZAPFDINGBATS, StringComparison.OrdinalIgnoreCase);
            return (widget.Inherited("/DA")?.ToString() ?? "").Contains("/ZaDb");
        }

        float FontSize(string name, FormWidget widget)
        {
            if (AcroFields.Sizes.ContainsKey(name))
                return AcroFields.Sizes[name];
            Match da = Regex.Match(widget.Inherited("/DA")?.ToString() ?? "", @"([0-9.]+)\s+Tf");
            return da.Success ? float.Parse(da.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>The ZapfDingbats characters that mean a tick or a cross, as DejaVu Sans has them.</summary>
        static string Dingbats(string value)
        {
            return value.Replace("3", "\u2713").Replace("4", "\u2714").Replace("8", "\u2718");
        }

        string ValueOf(string name, FormWidget widget)
        {
            if (AcroFields.Values.ContainsKey(name))
                return AcroFields.Values[name];
            PdfItem v = widget.Inherited("/V");
            return v is PdfString s ? s.Value : "";
        }

        void Flatten()
        {
            Dictionary<PdfPage, XGraphics> pages = new Dictionary<PdfPage, XGraphics>();
            foreach (KeyValuePair<string, List<FormWidget>> field in fields)
                foreach (FormWidget widget in field.Value)
                {
                    string value = ValueOf(field.Key, widget);
                    if (value.Trim().Length == 0)
                        continue;
                    if (!pages.ContainsKey(widget.Page))
                        pages[widget.Page] = XGraphics.FromPdfPage(widget.Page, XGraphicsPdfPageOptions.Append);
                    DrawValue(pages[widget.Page], field.Key, widget, value);
                }
            foreach (XGraphics g in pages.Values)
                g.Dispose();

            foreach (PdfPage page in pdf.Pages)
            {
                PdfArray annots = page.Elements.GetArray("/Annots");
                if (annots == null)
                    continue;
                for (int i = annots.Elements.Count - 1; i >= 0; i--)
                {
                    PdfDictionary annot = annots.Elements.GetDictionary(i);
                    if (annot != null && annot.Elements.GetName("/Subtype") == "/Widget")
                        annots.Elements.RemoveAt(i);
                }
                if (annots.Elements.Count == 0)
                    page.Elements.Remove("/Annots");
            }
            pdf.Internals.Catalog.Elements.Remove("/AcroForm");
        }

        void DrawValue(XGraphics g, string name, FormWidget widget, string value)
        {
            PdfRectangle rect = widget.Widget.Elements.GetRectangle("/Rect");
            double left = Math.Min(rect.X1, rect.X2), right = Math.Max(rect.X1, rect.X2);
            double bottom = Math.Min(rect.Y1, rect.Y2), top = Math.Max(rect.Y1, rect.Y2);
            XRect box = new XRect(left + 2, widget.Page.Height.Point - top, Math.Max(1, right - left - 4), top - bottom);

            bool dingbats = IsDingbats(name, widget);
            string text = dingbats ? Dingbats(value) : value;
            double size = FontSize(name, widget);
            if (size <= 0)
                size = Math.Min(12, box.Height * 0.7);
            XPdfFontOptions options = new XPdfFontOptions(PdfFontEncoding.Unicode);
            XFont font = new XFont("Helvetica", size, XFontStyle.Regular, options);
            while (size > 4 && g.MeasureString(text, font).Width > box.Width)
            {
                size -= 0.5;
                font = new XFont("Helvetica", size, XFontStyle.Regular, options);
            }

            PdfItem q = widget.Inherited("/Q");
            int quadding = q is PdfInteger i ? i.Value : 0;
            XStringFormat format = dingbats || quadding == 1 ? XStringFormats.Center : quadding == 2 ? XStringFormats.CenterRight : XStringFormats.CenterLeft;
            g.DrawString(text, font, XBrushes.Black, box, format);
        }

        void FillFields()
        {
            foreach (KeyValuePair<string, List<FormWidget>> field in fields)
            {
                if (!AcroFields.Values.ContainsKey(field.Key))
                    continue;
                foreach (FormWidget widget in field.Value)
                {
                    widget.Field.Elements.SetString("/V", AcroFields.Values[field.Key]);
                    float size = FontSize(field.Key, widget);
                    string da = string.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0} {1} Tf 0 g", IsDingbats(field.Key, widget) ? "ZaDb" : "Helv", size);
                    widget.Widget.Elements.SetString("/DA", da);
                    widget.Widget.Elements.Remove("/AP");
                }
            }
            PdfDictionary acroForm = pdf.Internals.Catalog.Elements.GetDictionary("/AcroForm");
            if (acroForm != null)
                acroForm.Elements.SetBoolean("/NeedAppearances", true);
        }
    }
}

namespace iTextSharp.text.pdf.draw
{
    public class VerticalPositionMark
    {
    }
}

namespace iTextSharp.text.html.simpleparser
{
    /// <summary>
    /// A plain HTML reader: the text becomes paragraphs added to the document. Block tags (p, br, div,
    /// tr, li, h1-h6, ...) start a new line, b, strong and headings are bold, entities are decoded, the
    /// content of head, title, style and script is dropped, and every other tag is ignored.
    /// </summary>
    public class HTMLWorker
    {
        static readonly HashSet<string> blocks = new HashSet<string> { "p", "div", "tr", "li", "ul", "ol", "table", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "hr", "body" };
        static readonly HashSet<string> hidden = new HashSet<string> { "head", "title", "style", "script" };

        readonly Document document;

        public HTMLWorker(Document document)
        {
            this.document = document;
        }

        public void Parse(TextReader reader)
        {
            string html = reader.ReadToEnd();
            Phrase paragraph = new Phrase();
            int bold = 0, skip = 0;
            foreach (Match m in Regex.Matches(html, @"<!--.*?-->|<[^>]*>|[^<]+", RegexOptions.Singleline))
            {
                string token = m.Value;
                if (token[0] != '<')
                {
                    string text = Regex.Replace(System.Net.WebUtility.HtmlDecode(token), @"\s+", " ");
                    if (paragraph.Chunks.Count == 0)
                        text = text.TrimStart();
                    if (skip == 0 && text.Length > 0)
                        paragraph.Add(new Chunk(text, TextFont(bold > 0)));
                    continue;
                }
                Match tag = Regex.Match(token, @"^<\s*(/?)\s*([a-zA-Z][a-zA-Z0-9]*)");
                if (!tag.Success)
                    continue;
                bool closing = tag.Groups[1].Value == "/";
                bool empty = token.EndsWith("/>");
                string name = tag.Groups[2].Value.ToLowerInvariant();
                int step = empty ? 0 : closing ? -1 : 1;
                if (hidden.Contains(name))
                    skip = Math.Max(0, skip + step);
                else if (name == "br")
                    paragraph = Flush(paragraph, true);
                else if ((name == "td" || name == "th") && !closing && paragraph.Chunks.Count > 0)
                    paragraph.Add(new Chunk(" ", TextFont(false)));
                if (name == "b" || name == "strong" || (name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1])))
                    bold = Math.Max(0, bold + step);
                if (blocks.Contains(name))
                {
                    paragraph = Flush(paragraph, false);
                    if (closing && (name == "p" || name[0] == 'h'))
                        paragraph = Flush(paragraph, true);
                }
            }
            Flush(paragraph, false);
        }

        static Font TextFont(bool bold)
        {
            return FontFactory.GetFont("Helvetica", 11, bold ? Font.BOLD : Font.NORMAL, new Color(System.Drawing.Color.Black));
        }

        /// <summary>Adds the paragraph to the document when it has text (or always: a blank line of one space) and starts a new one.</summary>
        Phrase Flush(Phrase paragraph, bool evenEmpty)
        {
            if (paragraph.Chunks.Count == 0 && !evenEmpty)
                return paragraph;
            if (paragraph.Chunks.Count == 0)
                paragraph.Add(new Chunk(" ", TextFont(false)));
            document.Add(paragraph);
            return new Phrase();
        }
    }
}
