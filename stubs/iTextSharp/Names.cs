// Stand-in: the two iTextSharp 4.x names that iTextSharp.LGPLv2.Core (which writes the PDFs) spells otherwise.
namespace iTextSharp.text
{
    public class Color : BaseColor
    {
        public Color(System.Drawing.Color color) : base(color) { }
    }
}

namespace iTextSharp.text.html.simpleparser
{
    public class HTMLWorker : HtmlWorker
    {
        public HTMLWorker(IDocListener document) : base(document) { }
    }
}
