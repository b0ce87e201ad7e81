/*
 * Open lays the quotation out top to bottom with a y cursor. It appends PDF text and image
 * operators to the current page and starts a new page whenever Need finds too little room. Images
 * are JPEG-encoded into one list shared by all pages, and each page records which image indices it
 * uses. Build then writes the catalog, page tree, font, images and pages as numbered objects,
 * followed by the cross-reference table and trailer.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes a quotation (ExportData) as a PDF file: A4 pages, the seller and client, a table per
/// group with each product's picture, and the totals. Text uses the PDF reader's built-in Chinese
/// font (STSong-Light, UniGB-UCS2-H), so no font is embedded.
/// </summary>
public class GeneratingPdf : MonoBehaviour
{
    static GeneratingPdf instance;
    const float PageW = 595f, PageH = 842f, Margin = 40f, RowH = 44f;

    /// <summary>
    /// Creates a persistent GameObject on first use when no instance exists; Awake instead
    /// registers a component already in the scene if it wakes first.
    /// </summary>
    public static GeneratingPdf Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("GeneratingPdf");
                instance = go.AddComponent<GeneratingPdf>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    class Page
    {
        public StringBuilder content = new StringBuilder();
        public List<int> images = new List<int>();
    }

    List<Page> pages;
    List<byte[]> jpegs;
    List<Vector2> jpegSizes;
    /// <summary>
    /// Baseline in PDF points measured up from the page bottom; NewPage sets it to 842-40=802, and
    /// drawing moves it down.
    /// </summary>
    float y;

    public void Open(ExportData data, string path)
    {
        // Reset on every call so a second export carries no pages or images from the first.
        pages = new List<Page>();
        jpegs = new List<byte[]>();
        jpegSizes = new List<Vector2>();
        NewPage();
        // The title is drawn at the cursor, then the cursor drops 28 points for the header lines.
        Text(Margin, 16, "报价单");
        y -= 28;
        Line(string.Format("销售方：{0}    联系人：{1}    电话：{2}", data.companyName, data.userName, data.userPhone));
        Line(string.Format("客户：{0}    联系人：{1}    电话：{2}", data.clientName, data.clientContanctName, data.clientPhone));
        y -= 8;
        foreach (KeyValuePair<string, List<TempNode>> group in data.dicProducts)
        {
            // Reserving 40 points keeps a group heading from starting in the last sliver of a
            // page.
            Need(40);
            Text(Margin, 12, group.Key);
            y -= 18;
            Line("序号  图片        编号    名称 / 规格                        单位    单价      数量    小计");
            foreach (TempNode node in group.Value)
            {
                Need(RowH);
                // Each row takes 44 points: the picture sits from y+4 to y+40, and the text
                // baselines are at y+12, y+20 and y+26.
                y -= RowH;
                if (node.texture != null)
                {
                    Image(node.texture, Margin + 30, y + 4, 36, 36);
                }
                double price, count;
                // A value that fails to parse counts as 0; "12.5" and "4" give a subtotal of
                // 50.00.
                double.TryParse(node.modifyPrice, out price);
                double.TryParse(node.Count, out count);
                Text(Margin, 9, node.Number, y + 20);
                Text(Margin + 75, 9, node.ID, y + 20);
                Text(Margin + 120, 9, node.Name, y + 26);
                Text(Margin + 120, 8, node.Size, y + 12);
                Text(Margin + 300, 9, node.Unit, y + 20);
                Text(Margin + 340, 9, node.modifyPrice, y + 20);
                Text(Margin + 400, 9, node.Count, y + 20);
                Text(Margin + 450, 9, (price * count).ToString("F2"), y + 20);
            }
            y -= 10;
        }
        Need(80);
        Line(string.Format("订单总价{0}：￥{1}", data.dis, data.totalCount));
        Line(string.Format("订金（{0}%）：￥{1}    余款：￥{2}", data.DepositPercent, data.disCount, data.remindCount));
        File.WriteAllBytes(path, Build());
    }

    void NewPage()
    {
        pages.Add(new Page());
        y = PageH - Margin;
    }

    void Need(float height)
    {
        // With y=70, Need(44) gives 26, below the 40-point margin, so a new page starts and y
        // becomes 802.
        if (y - height < Margin)
        {
            NewPage();
        }
    }

    void Line(string text)
    {
        Need(16);
        y -= 16;
        Text(Margin, 10, text, y);
    }

    void Text(float x, float size, string text)
    {
        Text(x, size, text, y);
    }

    void Text(float x, float size, string text, float atY)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        StringBuilder hex = new StringBuilder();
        // UniGB-UCS2-H takes two-byte character codes, so the text is written as big-endian UTF-16
        // in a hex string; "A" becomes <0041>.
        foreach (byte b in Encoding.BigEndianUnicode.GetBytes(text))
        {
            hex.Append(b.ToString("X2"));
        }
        // InvariantCulture keeps a dot as the decimal separator whatever the system locale, as PDF
        // numbers require.
        pages[pages.Count - 1].content.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "BT /F1 {0} Tf {1:F1} {2:F1} Td <{3}> Tj ET\n", size, x, atY, hex);
    }

    void Image(Texture2D tex, float x, float atY, float w, float h)
    {
        Page page = pages[pages.Count - 1];
        // Every call adds a new JPEG, even for a texture already used. Its global index names it
        // /Im{index} in the page's resources.
        jpegs.Add(tex.EncodeToJPG());
        jpegSizes.Add(new Vector2(tex.width, tex.height));
        page.images.Add(jpegs.Count - 1);
        // The cm matrix scales the image's unit square to w by h at (x, atY), and q/Q confine that
        // transform to this image.
        page.content.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "q {0:F1} 0 0 {1:F1} {2:F1} {3:F1} cm /Im{4} Do Q\n", w, h, x, atY, jpegs.Count - 1);
    }

    /// <summary>
    /// Objects: 1 catalog, 2 page tree, 3 font, then per image its XObject, then per page the page
    /// and its content stream.
    /// </summary>
    byte[] Build()
    {
        MemoryStream ms = new MemoryStream();
        List<long> offsets = new List<long>();
        System.Action<string> put = s => { byte[] b = Encoding.ASCII.GetBytes(s); ms.Write(b, 0, b.Length); };
        // Offsets are recorded in call order, so the xref entries match object numbers only
        // because objects are written as 1, 2, 3 and onward without gaps.
        System.Action<int, string, byte[]> obj = (n, dict, stream) =>
        {
            offsets.Add(ms.Position);
            put(n + " 0 obj\n" + dict + "\n");
            if (stream != null)
            {
                put("stream\n");
                ms.Write(stream, 0, stream.Length);
                put("\nendstream\n");
            }
            put("endobj\n");
        };
        // Numbering example: with 2 images and 1 page, the images are objects 4 and 5, the page is
        // 6 and its content is 7.
        int firstImage = 4, firstPage = firstImage + jpegs.Count;
        put("%PDF-1.4\n");
        StringBuilder kids = new StringBuilder();
        for (int i = 0; i < pages.Count; i++)
        {
            // Kids lists only page objects, every second number from firstPage.
            kids.Append(firstPage + i * 2).Append(" 0 R ");
        }
        obj(1, "<< /Type /Catalog /Pages 2 0 R >>", null);
        obj(2, "<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>", null);
        obj(3, "<< /Type /Font /Subtype /Type0 /BaseFont /STSong-Light /Encoding /UniGB-UCS2-H /DescendantFonts [<< /Type /Font /Subtype /CIDFontType0 /BaseFont /STSong-Light /CIDSystemInfo << /Registry (Adobe) /Ordering (GB1) /Supplement 2 >> /DW 1000 >>] >>", null);
        for (int i = 0; i < jpegs.Count; i++)
        {
            obj(firstImage + i, "<< /Type /XObject /Subtype /Image /Width " + (int)jpegSizes[i].x + " /Height " + (int)jpegSizes[i].y
                + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpegs[i].Length + " >>", jpegs[i]);
        }
        for (int i = 0; i < pages.Count; i++)
        {
            StringBuilder xobjects = new StringBuilder();
            foreach (int img in pages[i].images)
            {
                xobjects.Append("/Im").Append(img).Append(' ').Append(firstImage + img).Append(" 0 R ");
            }
            // ASCII is enough here because the content holds only operators, numbers and
            // hex-encoded text; Length is its byte count.
            byte[] content = Encoding.ASCII.GetBytes(pages[i].content.ToString());
            obj(firstPage + i * 2, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + PageW + " " + PageH + "] /Resources << /Font << /F1 3 0 R >> /XObject << " + xobjects
                + ">> >> /Contents " + (firstPage + i * 2 + 1) + " 0 R >>", null);
            obj(firstPage + i * 2 + 1, "<< /Length " + content.Length + " >>", content);
        }
        long xref = ms.Position;
        // Entry 0 is the standard free-list head. Each object then gets a 10-digit byte offset
        // with generation 0, and /Size counts entry 0 too.
        put("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
        foreach (long offset in offsets)
        {
            put(offset.ToString("D10") + " 00000 n \n");
        }
        // startxref gives the byte offset where the xref keyword begins.
        put("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
        return ms.ToArray();
    }
}
