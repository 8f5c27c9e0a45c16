/*
 * Builds a welcome email for a newly joined FBO and a PDF form to go with it. It fills
 * placeholders in an XML email template with HTML-encoded request values and takes the matching
 * template's description as the mail body. It then lays out applicant and sponsor details, image
 * files and capture stamps on a 25-column iTextSharp table, rendered into a memory buffer. The
 * order matters: placeholders are replaced before the description is read, the PDF document is
 * closed before its bytes are taken, and the mail is sent before the body is returned. Image files
 * are read from the class member Regpdfimageslocation, and spacing comes from the shared BlankLine
 * helper.
 */
using SyneLin.Models;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SSDal;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Xml.Linq;
using FontFactory = iTextSharp.text.FontFactory;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        /// <summary>
        /// Every input is a plain string. Values that go into the email template are HTML-encoded
        /// first, while values drawn into the PDF are written as given. The action sends the mail
        /// and then answers with the filled template body, not with the PDF.
        /// </summary>
        public IHttpActionResult NewFBOWelcomeEmailJoiningThroughAppwithPDF12(string FBOSpouseId, string SponFname, string DistFname, string DistLname, string Address1, 
			string Statename, string Cityname, string CountryName, string Mobile1, string Mobile2, string PinCode, string Email, string SponEmail, string SponMobile,
			string sFullname, string smothermedian, string SMaritalStatus, string sAddress1,string sDateOfBirth, string SAAdharCardNo , string sPANNo , string SponLname, 
			string FBONo , string Salutations , string SponSalutation , string PostalOfficeName, string SponMname, string DistMname, string FboAddress1, string FboAddress2 , 
			string FboAddress3, string FboAddress4, string SponAddress, string sponfirstname, string DistFirstname, string MailerDispatch,  string Latitude,string Longitude,string IpAddress)

        {
            string strResult = ""; 
            // The template file is parsed again on every call, and the placeholder edits below
            // change only this in-memory copy. The XDocument is never saved, so the file on disk
            // keeps its placeholders for the next request.
            XDocument xDoc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
            // LINQ query syntax is deferred. The query only runs when the foreach below enumerates
            // it, which happens after the CDATA placeholders have been filled. So the description
            // read there already contains the substituted values.
            IEnumerable<XElement> welcomeList =
                from template in xDoc.Descendants("EmailTemplates").Descendants("NewFBOWelcomeEmailJoiningThroughApp")
                select template;
            // Collects CDATA nodes from the whole document, not only from the welcome template, so
            // a matching placeholder in any other template of the file is filled too. Setting
            // Value only changes a node's text; it adds and removes no nodes, so the enumeration
            // can continue while values are replaced.
            var nodes = xDoc.DescendantNodes().OfType<XCData>();
            foreach (XCData node in nodes)
            {
                // A node matches only when its whole serialized form equals the placeholder. A
                // CDATA node holding exactly "@Email" renders as "<![CDATA[@Email]]>" and is
                // replaced, but one holding " @Email" or "Hi @Email" is left untouched. Encoding
                // turns a value such as "A & B" into "A &amp; B" before it lands in the template.
                if (node.ToString() == "<![CDATA[@FBOSpouseId]]>")
                    node.Value = HttpUtility.HtmlEncode(FBOSpouseId);
                if (node.ToString() == "<![CDATA[@SponFname]]>")
                    node.Value = HttpUtility.HtmlEncode(SponFname);
                if (node.ToString() == "<![CDATA[@DistFname]]>")
                    node.Value = HttpUtility.HtmlEncode(DistFname);
              
                if (node.ToString() == "<![CDATA[@Address1]]>")
                    node.Value = HttpUtility.HtmlEncode(Address1);
                if (node.ToString() == "<![CDATA[@Statename]]>")
                    node.Value = HttpUtility.HtmlEncode(Statename);
                if (node.ToString() == "<![CDATA[@Cityname]]>")
                    node.Value = HttpUtility.HtmlEncode(Cityname);
                if (node.ToString() == "<![CDATA[@CountryName]]>")
                    node.Value = HttpUtility.HtmlEncode(CountryName);
                if (node.ToString() == "<![CDATA[@Mobile1]]>")
                    node.Value = HttpUtility.HtmlEncode(Mobile1);
                if (node.ToString() == "<![CDATA[@Mobile2]]>")
                    node.Value = HttpUtility.HtmlEncode(Mobile2);
                if (node.ToString() == "<![CDATA[@PinCode]]>")
                    node.Value = HttpUtility.HtmlEncode(PinCode);
                if (node.ToString() == "<![CDATA[@Email]]>")
                    node.Value = HttpUtility.HtmlEncode(Email);
                if (node.ToString() == "<![CDATA[@SponEmail]]>")
                    node.Value = HttpUtility.HtmlEncode(SponEmail);
                if (node.ToString() == "<![CDATA[@SponMobile]]>")
                    node.Value = HttpUtility.HtmlEncode(SponMobile);
                // This is the last of fourteen recognised placeholders. Any other @-named CDATA
                // node in the template stays as literal placeholder text in the mail body.
                if (node.ToString() == "<![CDATA[@FBONo]]>")
                    node.Value = HttpUtility.HtmlEncode(FBONo);
            }
            // When several template elements match, the last one overwrites strResult. When none
            // match, strResult keeps its initial empty string. When a match has no description
            // child, the explicit string cast of a null XElement yields null, and that null
            // becomes the body.
            foreach (XElement newFBO in welcomeList)
            {
                strResult = (string)newFBO.Element("description");
            }


			// A4 page with margins of 2 points left and right and 10 points top and bottom, so the
			// table can use nearly the full page width.
			Document document = new Document(PageSize.A4, 2, 2, 10, 10);
			HTMLWorker htmlWorker = new HTMLWorker(document);
			byte[] bytes;

			// The using block disposes the buffer once the bytes have been copied out of it.
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				// The writer has to be bound to the document before Open is called. Otherwise
				// nothing the document renders reaches memoryStream.
				PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
				document.Open();

				DataTable table = new DataTable();

				string strAttachmentPath = string.Empty;
				iTextSharp.text.Color color = new iTextSharp.text.Color(System.Drawing.Color.Black);
				iTextSharp.text.Color colorw = new iTextSharp.text.Color(System.Drawing.Color.White);
				// The accent colour is parsed from an HTML hex string. It is used for boxed
				// borders, highlighted backgrounds and the filler text that should not stand out.
				iTextSharp.text.Color colory = new iTextSharp.text.Color(System.Drawing.ColorTranslator.FromHtml("#ffc107"));
				// The grid is 25 columns wide. Cells fill the next free grid position from left to
				// right, so the colspans of every visual row below add up to 25. For example, the
				// applicant row is 3 + 3 + 6 + 13. If a colspan changes, another cell in the same
				// row must shrink or grow, or the following cells shift into the wrong row.
				Table mainTable = new Table(25, 50);
				mainTable.Cellpadding = 1;
				mainTable.Cellspacing = 0;
				mainTable.Border = 0;
				mainTable.DefaultCellBorder = 0;
				mainTable.Alignment = Element.ALIGN_MIDDLE;
				mainTable.DefaultVerticalAlignment = Element.ALIGN_MIDDLE;
				// BlankLine gets the table by reference and is called between blocks throughout
				// the layout, so every spacer row goes through that one helper.
				BlankLine(ref mainTable);


				// The file name is appended directly to Regpdfimageslocation, so that location
				// must end with a path separator for the file to be found. The same applies to
				// every Image.GetInstance call below.
				Image img = Image.GetInstance(Regpdfimageslocation + @"FLPmobilelogopdf.png");

				// ScaleAbsolute sets the width to 300 and the height to 70 points regardless of
				// the file's own aspect ratio.
				img.ScaleAbsolute(300, 70);

				// The logo takes the left 18 columns and 8 grid rows. The next cells fill the
				// remaining 7 columns beside it, stacking rowspans 2 (spacer) + 2 (FBO ID) + 1
				// (spacer) + 2 (joining date) + 1 (spacer) = 8, which matches the logo's height.
				Cell cell = new Cell(new Chunk(img, 0, 0)) { Colspan = 18, Rowspan = 8 };
				mainTable.AddCell(cell);


				// The space is drawn in the accent colour, so this cell stays visually empty and
				// only reserves two rows of the right-hand block.
				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, colory))) { Colspan = 7, Rowspan = 2 };
				mainTable.AddCell(cell);

				Phrase rightTop = new Phrase();
				// The 14-point bold bar is in the same accent colour as the cell background, so it
				// does not show. Its larger size sets the line height, which gives the 8-point
				// text after it a taller, vertically centred box. The white bars used elsewhere
				// work the same way against the page background.
				rightTop.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colory)));
				rightTop.Add(new Chunk(" Your FBO ID # : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				rightTop.Add(new Chunk(FBONo, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));

				// Filled accent background with a matching border, which makes the FBO number the
				// highlighted block of the header.
				Cell c3 = new Cell(rightTop) { Colspan = 7, Rowspan = 2, Border = Rectangle.BOX, BackgroundColor = colory, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c3;
				cell.SetHorizontalAlignment("left");
				cell.SetVerticalAlignment("center");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, colory))) { Colspan = 7, Rowspan = 1 };
				mainTable.AddCell(cell);

				// The joining date is the server's local date in day-month-year order with
				// two-digit day and month, not a value from the request.
				string date = DateTime.Now.ToString("dd-MM-yyyy");

				Phrase rightBottom = new Phrase();
				rightBottom.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				rightBottom.Add(new Chunk("Date of Joining: ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));

				// The label (4 columns) and the date box (3 columns) together fill the 7-column
				// right block.
				cell = new Cell(rightBottom) { Colspan = 4, Rowspan = 2, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell.SetHorizontalAlignment("Right");
				cell.SetVerticalAlignment("center");
				mainTable.AddCell(cell);

				Phrase c4 = new Phrase();
				c4.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c4.Add(new Chunk(date, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				cell = new Cell(c4) { Colspan = 3, Rowspan = 2, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell.SetHorizontalAlignment("left");
				cell.SetVerticalAlignment("center");
				mainTable.AddCell(cell);

				// This one-row spacer closes the eighth row beside the logo. Cells after it start
				// on a fresh full-width row.
				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, colory))) { Colspan = 7, Rowspan = 1 };
				mainTable.AddCell(cell);
				// Column headings for the applicant name boxes. Their spans of 3, 3, 6 and 13 line
				// up with the "Applicant :" label and the title, last-name and first-name boxes in
				// the next row.
				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 3 };
				mainTable.AddCell(cell);
				cell = new Cell(new Chunk("Title", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color))) { Colspan = 3 };
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);
				cell = new Cell(new Chunk("Last Name ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color))) { Colspan = 6 };
				cell.SetVerticalAlignment("left");
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);
				cell = new Cell(new Chunk("First Name & Middle Name", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color))) { Colspan = 13 };
				cell.SetVerticalAlignment("left");
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk("Applicant :", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color))) { Colspan = 3, UseAscender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				mainTable.AddCell(cell);


				Phrase title = new Phrase();
				title.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				title.Add(new Chunk(" " + Salutations, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));

				// Each value box keeps the default white fill and gets an accent-coloured box
				// border. Label-only cells such as "Applicant :" have no border.
				Cell c5 = new Cell(title) { Colspan = 3 , Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c5;

				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);
				Phrase lname = new Phrase();
				lname.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				lname.Add(new Chunk(" " + DistLname, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c6 = new Cell(lname) { Colspan = 6, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c6;
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");

				mainTable.AddCell(cell);

				Phrase fname = new Phrase();
				fname.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				fname.Add(new Chunk(" " + DistFirstname, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c7 = new Cell(fname) { Colspan = 13, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c7;
				cell.SetVerticalAlignment("left");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);

				// glue is the library's separator chunk, placed between the left text and what
				// follows on the same line. glue1 prints "||| " in the accent colour on an accent
				// background, which shows as a solid coloured block. Both chunk instances are
				// reused in several phrases below.
				Chunk glue = new Chunk(new VerticalPositionMark());
				Chunk glue1 = new Chunk("||| ", FontFactory.GetFont("Tahoma", 10, Font.BOLD, colory));
				glue1.SetBackground(colory);
				Phrase c9 = new Phrase();
				c9.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c9.Add(new Chunk(" Mobile # : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c9.Add(new Chunk(Mobile1, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c9.Add(glue);
				c9.Add(glue1);
				c9.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));


				// Left field 10 columns, gap 1, right field 14, giving 10 + 1 + 14 = 25. The
				// mobile, alternate-contact and PAN rows repeat this split, so their boxes line up
				// vertically.
				Cell c10 = new Cell(c9) { Colspan = 10, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c10;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 1};
				mainTable.AddCell(cell);

				Phrase c11 = new Phrase();
				c11.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c11.Add(new Chunk(" Address # : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c11.Add(new Chunk(FboAddress1, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c12 = new Cell(c11) { Colspan = 14, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c12;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				Phrase c13 = new Phrase();
				c13.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c13.Add(new Chunk(" Alt Contact # : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c13.Add(new Chunk(Mobile2, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c13.Add(glue);
				c13.Add(glue1);
				c13.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				Cell c14 = new Cell(c13) { Colspan = 10, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c14;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 1 };
				mainTable.AddCell(cell);

				Phrase c15 = new Phrase();
				c15.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c15.Add(new Chunk(" " + FboAddress2, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c16 = new Cell(c15) { Colspan = 14, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c16;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				Phrase c17 = new Phrase();
				c17.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c17.Add(new Chunk(" PAN # : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c17.Add(new Chunk(sPANNo, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c17.Add(glue);
				c17.Add(glue1);
				c17.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				Cell c18 = new Cell(c17) { Colspan = 10, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c18;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 1 };
				mainTable.AddCell(cell);

				Phrase c19 = new Phrase();
				c19.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				// The third and fourth address lines are joined with one space. C# concatenation
				// treats a null string as empty, so "X" + " " + null gives "X ".
				c19.Add(new Chunk(" " + FboAddress3 + " " + FboAddress4, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c20 = new Cell(c19) { Colspan = 14, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c20;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				// This blank 10-column cell keeps the left column empty, so the city box lines up
				// under the address boxes starting at column 12.
				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 10};
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 1 };
				mainTable.AddCell(cell);

				// glue3 is a second separator chunk, used in the city/postal-office,
				// state/postal-code and email boxes.
				Chunk glue3 = new Chunk(new VerticalPositionMark());
				Phrase c21 = new Phrase();
				c21.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c21.Add(new Chunk(" City : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c21.Add(new Chunk(Cityname, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c21.Add(glue3);
				c21.Add(new Chunk("   ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color)));
				c21.Add(new Chunk("Postal Office : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				// This is the one PDF field coalesced to an empty string when the request value is
				// null.
				c21.Add(new Chunk(PostalOfficeName ?? "", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c21.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				Cell c22 = new Cell(c21) { Colspan = 14, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c22;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				Phrase c23 = new Phrase();
				c23.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c23.Add(new Chunk("Date of Birth : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));

				// Label 6 + date box 4 + gap 1 + state box 14 = 25 columns.
				cell = new Cell(c23) { Colspan = 6, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell.SetHorizontalAlignment("Right");
				mainTable.AddCell(cell);

				Phrase c24 = new Phrase();
				c24.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				// The date of birth is printed exactly as received. It is not parsed or
				// reformatted.
				c24.Add(new Chunk(sDateOfBirth, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c25 = new Cell(c24) { Colspan = 4, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c25;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 1 };
				mainTable.AddCell(cell);

				Phrase c26 = new Phrase();
				c26.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c26.Add(new Chunk(" State :" , FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c26.Add(new Chunk(Statename, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c26.Add(glue3);
				c26.Add(new Chunk("   ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c26.Add(new Chunk("Postal Code : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c26.Add(new Chunk(PinCode, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c26.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				Cell c27 = new Cell(c26) { Colspan = 14, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c27;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);

				Phrase c28 = new Phrase();
				c28.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c28.Add(new Chunk("Mother's Maiden Name :", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				// This row splits as 6 + 4 + 1 + 4 + 2 + 3 + 5 = 25 across maiden name, marital
				// status and nationality. The nationality value comes from CountryName.
				Cell c29 = new Cell(c28) { Colspan = 6, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c29;
				mainTable.AddCell(cell);

				Phrase c30 = new Phrase();
				c30.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c30.Add(new Chunk(smothermedian, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c31 = new Cell(c30) { Colspan = 4, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c31;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 1 };
				mainTable.AddCell(cell);

				Phrase c32 = new Phrase();
				c32.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c32.Add(new Chunk("Maritial Status : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				Cell c33 = new Cell(c32) { Colspan = 4, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c33;
				mainTable.AddCell(cell);

				Phrase c34 = new Phrase();
				c34.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c34.Add(new Chunk(SMaritalStatus, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c35 = new Cell(c34) { Colspan = 2,  Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c35;
				mainTable.AddCell(cell);

				Phrase c36 = new Phrase();
				c36.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c36.Add(new Chunk("Nationality :", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				cell = new Cell(c36) { Colspan = 3, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				mainTable.AddCell(cell);

				Phrase c38 = new Phrase();
				c38.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c38.Add(new Chunk(CountryName, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c39 = new Cell(c38) { Colspan = 5 , Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c39;
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);

				Phrase c40 = new Phrase();
				c40.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c40.Add(new Chunk("Mailer Dispatch Mode :", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				// Dispatch label 5 + value 5 + gap 1 + email label 2 + email value 12 = 25.
				Cell c41 = new Cell(c40) { Colspan = 5 , Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c41;
				mainTable.AddCell(cell);

				Phrase c42 = new Phrase();
				c42.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c42.Add(new Chunk(MailerDispatch, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c43 = new Cell(c42) { Colspan = 5 , Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c43;
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color))) { Colspan = 1 };
				mainTable.AddCell(cell);

				Phrase c44 = new Phrase();
				c44.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c44.Add(new Chunk("Email :", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				Cell c45 = new Cell(c44) { Colspan = 2,  Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c45;
				mainTable.AddCell(cell);

				Phrase c46 = new Phrase();
				c46.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c46.Add(new Chunk(Email, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				c46.Add(glue3);
				// The email box ends with the separator and the accent block, like the mobile,
				// alternate-contact and PAN boxes.
				c46.Add(glue1);
				c46.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				Cell c47 = new Cell(c46) { Colspan = 12, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c47;
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);
				// The terms image is forced to 470 by 320 points and spans the full 25 columns and
				// 7 grid rows.
				Image image2 = Image.GetInstance(Regpdfimageslocation + @"pdftandc5.jpg");


				image2.ScaleAbsolute(470, 320);

				cell = new Cell(new Chunk(image2, 0, 0)) { Colspan = 25, Rowspan = 7 };
				mainTable.AddCell(cell);
				BlankLine(ref mainTable);

				// The heading takes 17 columns and the highlighted sponsor-ID box takes the other
				// 8. The ID box shows FBOSpouseId.
				cell = new Cell(new Chunk("YOUR SPONSOR’S DETAILS:", FontFactory.GetFont("Tahoma", 12, Font.BOLD, color))) { Colspan = 17 };
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				Phrase c48 = new Phrase();
				c48.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colory)));
				c48.Add(new Chunk(" Sponsor FBO ID # : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c48.Add(new Chunk(FBOSpouseId, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c49 = new Cell(c48) { Colspan = 8, Border = Rectangle.BOX, BackgroundColor = colory, BorderColor = colory, UseAscender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c49;
				cell.SetHorizontalAlignment("left");
				cell.SetVerticalAlignment("center");
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);

				// The sponsor headings use a 4-column lead-in instead of 3, so the split is 4 + 3
				// + 6 + 12 = 25. This row lines up with the "Sponsor :" row below, not with the
				// applicant rows.
				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 4 };
				mainTable.AddCell(cell);
				cell = new Cell(new Chunk("Title", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color))) { Colspan = 3 };
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);
				cell = new Cell(new Chunk("Last Name ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color))) { Colspan = 6 };
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);
				cell = new Cell(new Chunk("First Name", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color))) { Colspan = 12 };
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);

				Phrase c51 = new Phrase();
				c51.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c51.Add(new Chunk(" Sponsor : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				cell = new Cell(c51) { Colspan = 4, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				mainTable.AddCell(cell);

				Phrase c52 = new Phrase();
				c52.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c52.Add(new Chunk(SponSalutation, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c53 = new Cell(c52) { Colspan = 3, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c53;
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);

				Phrase c55 = new Phrase();
				c55.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c55.Add(new Chunk(SponLname, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));

				Cell c56 = new Cell(c55) { Colspan = 6, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c56;
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);

				Phrase c57 = new Phrase();
				c57.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c57.Add(new Chunk(sponfirstname, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c58 = new Cell(c57) { Colspan = 12, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c58;
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);

				// Lead-in 4 + mobile 7 + gap 1 + email 13 = 25. The lead-in keeps these boxes
				// aligned under the sponsor name boxes.
				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 4 };
				mainTable.AddCell(cell);

				Phrase c60 = new Phrase();
				c60.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c60.Add(new Chunk(" Mobile # : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c60.Add(new Chunk(SponMobile, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c61 = new Cell(c60) { Colspan = 7, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c61;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 10, Font.NORMAL, color))) { Colspan = 1 };
				mainTable.AddCell(cell);

				Phrase c62 = new Phrase();
				c62.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c62.Add(new Chunk(" Email : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				c62.Add(new Chunk(SponEmail, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c63 = new Cell(c62) { Colspan = 13,  Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c63;
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);

				Phrase c64 = new Phrase();
				c64.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c64.Add(new Chunk("Sponsor’s Address :", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				// Label 5 + address box 20 = 25. The sponsor address is a single string, unlike
				// the applicant's four address parts.
				cell = new Cell(c64) { Colspan = 5, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("center");
				mainTable.AddCell(cell);

				Phrase c65 = new Phrase();
				c65.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c65.Add(new Chunk(SponAddress, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c66 = new Cell(c65) { Colspan = 20 , Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c66;
				cell.SetVerticalAlignment("center");
				cell.SetHorizontalAlignment("left");
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);
				// A second full-width image, 470 by 55 points over 8 grid rows, placed after the
				// sponsor block.
				Image image3 = Image.GetInstance(Regpdfimageslocation + @"pdftandc6.jpg");
				image3.ScaleAbsolute(470, 55);

				cell = new Cell(new Chunk(image3, 0, 0)) { Colspan = 25, Rowspan = 8 };
				mainTable.AddCell(cell);
				BlankLine(ref mainTable);

				// The capture stamp uses a 24-hour clock after the date, for example ":14:05:09".
				// It comes from its own DateTime.Now call, so its seconds can differ from the time
				// at which the joining date was read.
				string dtime1 = DateTime.Now.ToString("dd-MM-yyyy:HH:mm:ss");
				Phrase ipAdd = new Phrase();
				ipAdd.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 6, Font.BOLD, colorw)));
				ipAdd.Add(new Chunk(" IP :", FontFactory.GetFont("Tahoma", 6, Font.BOLD, color)));
				ipAdd.Add(new Chunk(IpAddress + ",", FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				ipAdd.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 6, Font.BOLD, colorw)));
				ipAdd.Add(new Chunk("(", FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				ipAdd.Add(new Chunk(" Latitude :", FontFactory.GetFont("Tahoma", 6, Font.BOLD, color)));
				ipAdd.Add(new Chunk(Latitude, FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				ipAdd.Add(new Chunk(" longitude :", FontFactory.GetFont("Tahoma", 6, Font.BOLD, color)));
				ipAdd.Add(new Chunk(Longitude + ") ", FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				ipAdd.Add(new Chunk(" DTS :", FontFactory.GetFont("Tahoma", 6, Font.BOLD, color)));
				ipAdd.Add(new Chunk(dtime1, FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				// A 6-point line spanning all 25 columns and aligned right. It records the
				// request's IP address, latitude and longitude next to the server timestamp.
				Cell c67 = new Cell(ipAdd) { Colspan = 25, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c67;
				cell.SetVerticalAlignment("Right");
				cell.SetHorizontalAlignment("Right");
				mainTable.AddCell(cell);
				// Four spacer rows in a row, followed by the full-width white bar below, separate
				// the first set of content from the repeated header.
				BlankLine(ref mainTable);
				BlankLine(ref mainTable);
				BlankLine(ref mainTable);
				BlankLine(ref mainTable);

				Phrase c68 = new Phrase();
				c68.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 6, Font.BOLD, colorw)));
				cell = new Cell(c68) { Colspan = 25 };
				mainTable.AddCell(cell);

				BlankLine(ref mainTable);
				BlankLine(ref mainTable);
				BlankLine(ref mainTable);
				BlankLine(ref mainTable);
				BlankLine(ref mainTable);
				// The header block is rebuilt with new objects and the same 18-plus-7 layout and
				// values. A single Image or Cell instance is not placed twice in the table.
				Image img1 = Image.GetInstance(Regpdfimageslocation + @"FLPmobilelogopdf.png");

				img1.ScaleAbsolute(300, 70);

				Cell cell1 = new Cell(new Chunk(img1, 0, 0)) { Colspan = 18, Rowspan = 8 };
				mainTable.AddCell(cell1);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, colory))) { Colspan = 7, Rowspan = 2 };
				mainTable.AddCell(cell);

				Phrase rightTop1 = new Phrase();
				rightTop1.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colory)));
				rightTop1.Add(new Chunk(" Your FBO ID # : ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));
				rightTop1.Add(new Chunk(FBONo, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));

				Cell c69 = new Cell(rightTop1) { Colspan = 7, Rowspan = 2, Border = Rectangle.BOX, BackgroundColor = colory, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c69;
				cell.SetHorizontalAlignment("left");
				cell.SetVerticalAlignment("center");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, colory))) { Colspan = 7, Rowspan = 1 };
				mainTable.AddCell(cell);

				// This date comes from a separate DateTime.Now call. If the run crosses midnight,
				// the two headers can show different joining dates.
				string date1 = DateTime.Now.ToString("dd-MM-yyyy");

				Phrase rightBottom1 = new Phrase();
				rightBottom1.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				rightBottom1.Add(new Chunk("Date of Joining: ", FontFactory.GetFont("Tahoma", 8, Font.BOLD, color)));

				cell = new Cell(rightBottom1) { Colspan = 4, Rowspan = 2, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell.SetHorizontalAlignment("Right");
				cell.SetVerticalAlignment("center");
				mainTable.AddCell(cell);

				Phrase c70 = new Phrase();
				c70.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 14, Font.BOLD, colorw)));
				c70.Add(new Chunk(date1, FontFactory.GetFont("Tahoma", 8, Font.NORMAL, color)));
				Cell c71 = new Cell(c70) { Colspan = 3, Rowspan = 2, Border = Rectangle.BOX, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c71;
				cell.SetHorizontalAlignment("left");
				cell.SetVerticalAlignment("center");
				mainTable.AddCell(cell);

				cell = new Cell(new Chunk(" ", FontFactory.GetFont("Tahoma", 8, Font.NORMAL, colory))) { Colspan = 7, Rowspan = 1 };
				mainTable.AddCell(cell);

				// The second terms image is forced to 470 by 650 points across all 25 columns.
				Image img2 = Image.GetInstance(Regpdfimageslocation + @"pdftandc7.jpg");
				img2.ScaleAbsolute(470, 650);

				cell = new Cell(new Chunk(img2, 0, 0)) { Colspan = 25, Rowspan = 8 };
				mainTable.AddCell(cell);
				BlankLine(ref mainTable);
				// The second capture stamp also comes from its own clock read, so it can be a
				// moment later than the first one.
				string dtime2 = DateTime.Now.ToString("dd-MM-yyyy:HH:mm:ss");
				Phrase ipAdd1 = new Phrase();
				ipAdd1.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 6, Font.BOLD, colorw)));
				ipAdd1.Add(new Chunk(" IP :", FontFactory.GetFont("Tahoma", 6, Font.BOLD, color)));
				ipAdd1.Add(new Chunk(IpAddress + ",", FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				ipAdd1.Add(new Chunk("|", FontFactory.GetFont("Tahoma", 6, Font.BOLD, colorw)));
				ipAdd1.Add(new Chunk("(", FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				ipAdd1.Add(new Chunk(" Latitude :", FontFactory.GetFont("Tahoma", 6, Font.BOLD, color)));
				ipAdd1.Add(new Chunk(Latitude, FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				ipAdd1.Add(new Chunk(" longitude :", FontFactory.GetFont("Tahoma", 6, Font.BOLD, color)));
				ipAdd1.Add(new Chunk(Longitude + ")", FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				ipAdd1.Add(new Chunk(" DTS : ", FontFactory.GetFont("Tahoma", 6, Font.BOLD, color)));
				ipAdd1.Add(new Chunk(dtime2, FontFactory.GetFont("Tahoma", 6, Font.NORMAL, color)));
				Cell c72 = new Cell(ipAdd1) { Colspan = 25, BorderColor = colory, UseAscender = true, UseDescender = true, VerticalAlignment = Element.ALIGN_MIDDLE };
				cell = c72;
				cell.SetVerticalAlignment("Right");
				cell.SetHorizontalAlignment("Right");
				mainTable.AddCell(cell);


				BlankLine(ref mainTable);


				// The table is added only here, after every cell has been placed, so the whole
				// layout goes into the document in one call.
				document.Add(mainTable);
				// Closing the document finishes the PDF output into memoryStream. The bytes must
				// be read after this call, or the PDF would be incomplete.
				document.Close();

				// ToArray copies the whole buffer and still works on a MemoryStream that has
				// already been closed.
				bytes = memoryStream.ToArray();
				memoryStream.Close();
			}

			// The recipient is the raw Email parameter, while the body is the encoded, filled
			// template text, or an empty string or null as described where strResult is set.
			EmailData objem = new EmailData();
            objem.To = Email;
            objem.Subject = "NEW FBO WELCOME EMAIL - JOINING THROUGH APP";
            objem.MailBody = strResult;
            // The SMTP settings come from a separate helper and are passed along with the message
            // data to the send call.
            SMTPSettings smtpsett = SetSMTPAloeSettingsOnlyForRegi();
            // The PDF goes to the send helper as a byte array. Any exception from this call
            // propagates, so Ok is not reached when sending throws.
            SendMail_SOLSANIXAppRegi(smtpsett, objem, bytes);
            // Returns the filled template body; the PDF bytes are not part of the response.
            return Ok(strResult);
        }
    }
}
