// Stand-in for iTextSharp 4.x (iTextSharp.text), which no package registry serves: the members that
// the controllers call. The elements keep what they are given; Document writes them on PdfSharpCore.
using System.Collections.Generic;

namespace iTextSharp.text
{
    public interface IElement
    {
    }

    public class Element
    {
        public const int ALIGN_LEFT = 0;
        public const int ALIGN_CENTER = 1;
        public const int ALIGN_RIGHT = 2;
        public const int ALIGN_TOP = 4;
        public const int ALIGN_MIDDLE = 5;
        public const int ALIGN_BOTTOM = 6;
    }

    public class Rectangle
    {
        public const int NO_BORDER = 0;
        public const int BOX = 15;

        public Rectangle(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; }
        public float Height { get; }
    }

    public class PageSize
    {
        public static readonly Rectangle A4 = new Rectangle(595, 842);
    }

    public class Color
    {
        public Color(System.Drawing.Color color)
        {
            Value = color;
        }

        public System.Drawing.Color Value { get; }
    }

    public class Font
    {
        public const int NORMAL = 0;
        public const int BOLD = 1;

        public string Family { get; set; }
        public float Size { get; set; }
        public int Style { get; set; }
        public Color Color { get; set; }
    }

    public class FontFactory
    {
        public static Font GetFont(string fontname, float size, int style, Color color)
        {
            return new Font { Family = fontname, Size = size, Style = style, Color = color };
        }
    }

    public class Chunk : IElement
    {
        public Chunk(string content) : this(content, new Font { Size = 12 })
        {
        }

        public Chunk(string content, Font font)
        {
            Content = content;
            Font = font;
        }

        public Chunk(Image image, float offsetX, float offsetY)
        {
            Image = image;
        }

        public Chunk(pdf.draw.VerticalPositionMark separator)
        {
            Separator = separator;
        }

        public string Content { get; }
        public Font Font { get; }
        public Image Image { get; }
        public pdf.draw.VerticalPositionMark Separator { get; }
        public Color Background { get; private set; }

        public Chunk SetBackground(Color color)
        {
            Background = color;
            return this;
        }
    }

    public class Phrase : IElement
    {
        public List<Chunk> Chunks { get; } = new List<Chunk>();

        public bool Add(Chunk chunk)
        {
            Chunks.Add(chunk);
            return true;
        }
    }

    public class Image
    {
        public byte[] Data { get; private set; }
        public float ScaledWidth { get; private set; }
        public float ScaledHeight { get; private set; }

        public static Image GetInstance(string url)
        {
            using (System.Net.WebClient client = new System.Net.WebClient())
                return new Image { Data = client.DownloadData(url) };
        }

        public void ScaleAbsolute(float newWidth, float newHeight)
        {
            ScaledWidth = newWidth;
            ScaledHeight = newHeight;
        }
    }

    public class Cell
    {
        public Cell(IElement element)
        {
            Content = element;
        }

        public IElement Content { get; }
        public int Colspan { get; set; } = 1;
        public int Rowspan { get; set; } = 1;
        public int Border { get; set; } = Rectangle.NO_BORDER;
        public Color BackgroundColor { get; set; }
        public Color BorderColor { get; set; }
        public bool UseAscender { get; set; }
        public bool UseDescender { get; set; }
        public int HorizontalAlignment { get; set; } = Element.ALIGN_LEFT;
        public int VerticalAlignment { get; set; } = Element.ALIGN_TOP;

        /// <summary>As iTextSharp 4: "Center", "Right" and "Justify"; anything else is left.</summary>
        public void SetHorizontalAlignment(string alignment)
        {
            string a = (alignment ?? "").ToLowerInvariant();
            HorizontalAlignment = a == "center" ? Element.ALIGN_CENTER : a == "right" ? Element.ALIGN_RIGHT : Element.ALIGN_LEFT;
        }

        /// <summary>As iTextSharp 4: "Middle" and "Bottom"; anything else is top.</summary>
        public void SetVerticalAlignment(string alignment)
        {
            string a = (alignment ?? "").ToLowerInvariant();
            VerticalAlignment = a == "middle" ? Element.ALIGN_MIDDLE : a == "bottom" ? Element.ALIGN_BOTTOM : Element.ALIGN_TOP;
        }
    }

    public class Table : IElement
    {
        public Table(int columns, int rows)
        {
            Columns = columns;
        }

        public int Columns { get; }
        public List<Cell> Cells { get; } = new List<Cell>();
        public float Cellpadding { get; set; }
        public float Cellspacing { get; set; }
        public int Border { get; set; }
        public int DefaultCellBorder { get; set; }
        public int Alignment { get; set; } = Element.ALIGN_CENTER;
        public int DefaultVerticalAlignment { get; set; }

        public void AddCell(Cell cell)
        {
            Cells.Add(cell);
        }
    }

    public class Document
    {
        readonly List<IElement> elements = new List<IElement>();

        public Document(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            PageSize = pageSize;
            Margins = new[] { marginLeft, marginRight, marginTop, marginBottom };
        }

        public Rectangle PageSize { get; }
        public float[] Margins { get; }
        internal System.IO.Stream Output { get; set; }
        internal List<IElement> Elements => elements;

        public void Open()
        {
        }

        public bool Add(IElement element)
        {
            elements.Add(element);
            return true;
        }

        public void Close()
        {
            pdf.PdfRenderer.Write(this);
        }
    }
}
