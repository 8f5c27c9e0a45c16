// Stand-in for iTextSharp 4.x (iTextSharp.text.pdf and its neighbours): the writer, the form
// filler and the HTML parser that the controllers call.
using System.Collections.Generic;
using System.IO;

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

    internal static class PdfRenderer
    {
        /// <summary>Lays the document's elements out on pages and writes the PDF to its stream.</summary>
        public static void Write(Document document)
        {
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

    public class AcroFields
    {
        internal Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
        internal Dictionary<string, float> Sizes { get; } = new Dictionary<string, float>();
        internal Dictionary<string, BaseFont> Fonts { get; } = new Dictionary<string, BaseFont>();

        public bool GenerateAppearances { get; set; }

        public bool SetField(string name, string value)
        {
            Values[name] = value;
            return true;
        }

        public bool SetFieldProperty(string field, string name, object value, int[] inst)
        {
            if (name == "textsize") Sizes[field] = (float)value;
            else if (name == "textfont") Fonts[field] = (BaseFont)value;
            return true;
        }

        public bool RegenerateField(string name)
        {
            return true;
        }
    }

    public class PdfStamper
    {
        readonly PdfReader reader;
        readonly Stream os;

        public PdfStamper(PdfReader reader, Stream os)
        {
            this.reader = reader;
            this.os = os;
        }

        public AcroFields AcroFields { get; } = new AcroFields();
        public bool FormFlattening { get; set; }

        public void Close()
        {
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
    public class HTMLWorker
    {
        readonly Document document;

        public HTMLWorker(Document document)
        {
            this.document = document;
        }

        public void Parse(TextReader reader)
        {
        }
    }
}
