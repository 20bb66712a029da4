/*
 * Prints receipt-style output through System.Drawing.Printing: a plain text file, a text file with
 * embedded QR lines, or a single QR code. The setters fill instance fields, then a public print
 * method builds a PrintDocument, points it at the named printer if one is set, and hooks a page
 * handler that PrintDocument calls once per page until HasMorePages stays false. The text methods
 * open the file into the static streamToPrint, which their handlers read line by line across pages
 * and which is closed once Print returns. QR images come from the ThoughtWorks encoder with fixed
 * settings, and getXpos indents them by content length and paper width.
 */
using System;
using System.IO;
using System.Drawing.Printing;
using System.Drawing;
using ThoughtWorks.QRCode.Codec;

namespace PrintQrcode
{
    class PrintDemo
    {
        /// <summary>
        /// Left empty, PrinterSettings is not touched and the system default printer is used.
        /// </summary>
        private string PrinterName = string.Empty;
        private string PrintTxtFile = string.Empty;
        private string PrintQrcodeContent = string.Empty;
        /// <summary>
        /// Top has no setter and is read only by qrCodePagePrint; Left is added to the margin in
        /// txtPagePrint and used by qrCodePagePrint, but txtPagePrint2 ignores it.
        /// </summary>
        private int Top=20;
        private int Left = 20;
        /// <summary>
        /// Width picks the indent table in getXpos, which has tables only for 58 and 80.
        /// </summary>
        private int Width = 58;
        public void SetPrintName(string name)
        {
            PrinterName = name;
        }
        public void SetPrintTxtFile(string txtFile)
        {
            PrintTxtFile = txtFile;
        }
        public void SetPrintQrcodeContent(string qrcodeContent)
        {
            PrintQrcodeContent = qrcodeContent;
        }

        public void SetPrintLeft(int left)
        {
            Left = left;
        }

        public void SetPrintWidth(int width)
        {
            Width = width;
        }
        /// <summary>
        /// Static and shared between a print method and its page handler, so the read position
        /// carries over from one page to the next.
        /// </summary>
        private static StreamReader streamToPrint;

        /// <summary>
        /// A QR line that did not fit at the foot of a page; the next page prints it first.
        /// </summary>
        private string heldLine;

        public void PrintTxt()
        {
            string replaceFileName =  PrintTxtFile.Replace("//", "/");
            replaceFileName = PrintTxtFile.Replace("\\\\", "/");
            replaceFileName = PrintTxtFile.Replace("/", "\\\\");
            Console.Write(replaceFileName);
            // Opened before the try, so if the file cannot be opened the exception leaves before
            // any printing and the finally block is never reached.
            streamToPrint = new StreamReader(PrintTxtFile);
            try
            {
                PrintDocument pd = new PrintDocument();
                if (PrinterName.Length > 0)
                {
                    pd.PrinterSettings.PrinterName = PrinterName;
                }
                pd.DefaultPageSettings.Margins.Top = 2;
                pd.DefaultPageSettings.Margins.Left = 0;
                pd.PrintPage +=
                    new PrintPageEventHandler(txtPagePrint);
                // Print runs the handler for every page before it returns, so closing the reader
                // afterwards does not cut the job short.
                pd.Print();
             
            }
            finally
            {
                streamToPrint.Close();
            }
        }
        private void txtPagePrint(object sender,
           PrintPageEventArgs e)
        {
            Font printFont = new Font("黑体", 8);
            float linesPerPage = 0;
            float yPos = 0;
            int count = 0;
            float leftMargin = e.MarginBounds.Left + Left;
            float topMargin = e.MarginBounds.Top;
            string line = null;
            // Page capacity in text lines; e.g. a margin height of 100 with a font height of 12.5
            // gives 8.
            linesPerPage = e.MarginBounds.Height /
               printFont.GetHeight(e.Graphics);
            // count is tested before ReadLine, so once the page is full no line is read and lost;
            // the last value of line then decides HasMorePages.
            while (count < linesPerPage &&
               ((line = streamToPrint.ReadLine()) != null))
            {
                yPos = topMargin + (count *
                   printFont.GetHeight(e.Graphics));
                e.Graphics.DrawString(line, printFont,
                   Brushes.Black, leftMargin,
                   yPos, new StringFormat());
                count++;
            }
            if (line != null)
                e.HasMorePages = true;
            else
                e.HasMorePages = false;
            printFont.Dispose();
        }

        public void PrintTxt2()
        {
            string replaceFileName = PrintTxtFile.Replace("//", "/");
            replaceFileName = PrintTxtFile.Replace("\\\\", "/");
            replaceFileName = PrintTxtFile.Replace("/", "\\\\");
            Console.Write(replaceFileName);
            streamToPrint = new StreamReader(PrintTxtFile);
            try
            {
                PrintDocument pd = new PrintDocument();
                if (PrinterName.Length > 0)
                {
                    pd.PrinterSettings.PrinterName = PrinterName;
                }
                pd.DefaultPageSettings.Margins.Top = 2;
                pd.DefaultPageSettings.Margins.Left = 0;
                pd.PrintPage +=
                    new PrintPageEventHandler(txtPagePrint2);
                pd.Print();

            }
            finally
            {
                streamToPrint.Close();
            }
        }

        private void txtPagePrint2(object sender,
         PrintPageEventArgs e)
        {
            Font printFont = new Font("黑体", 8);
            float linesPerPage = 0;
            float yPos = 0;
            int count = 0;
            float leftMargin = e.MarginBounds.Left;
            float topMargin = e.MarginBounds.Top;
            string line = null;
            linesPerPage = e.MarginBounds.Height /
               printFont.GetHeight(e.Graphics);
            // From here yPos is an absolute page position, starting at the top margin.
            yPos += topMargin;
            // Lines used are counted by the height drawn so far, as a QR line takes far more
            // height than a text line.
            while ((yPos - topMargin) / printFont.GetHeight(e.Graphics) < linesPerPage &&
               ((line = heldLine ?? streamToPrint.ReadLine()) != null))
            {
                // Cleared as soon as it is taken, so a held line prints only once.
                heldLine = null;

                // Only a line that begins with the marker is a QR line; Replace then strips every
                // copy of the marker from it.
                int currIndex = line.IndexOf("PPOSQRCODE:");
                if (currIndex == 0)
                {
                    string qrcodeContent = line.Replace("PPOSQRCODE:", "");
                    // The indent starts 10 past the margin and is chosen by content length in
                    // getXpos.
                    float xPos = getXpos(leftMargin + 10, qrcodeContent.Length);
                    Image imgbmp = getBmp(qrcodeContent);
                    // A code that would run past the foot of the page waits for the next page,
                    // unless it is the first line of its page.
                    if (count > 0 && yPos + 50 + imgbmp.Height > e.MarginBounds.Bottom)
                    {
                        imgbmp.Dispose();
                        heldLine = line;
                        break;
                    }
                    // Leaves 50 above the code, then reserves 160 for it plus 20 for each of the
                    // lengths 100, 120, 140 and 160 that the content exceeds: 130 characters move
                    // yPos by 50 + 160 + 40 = 250 before the dot, and one font height after it.
                    yPos += 50;
                    e.Graphics.DrawImage(imgbmp, xPos, yPos);
                    imgbmp.Dispose();
                    yPos += 160;
                    if (qrcodeContent.Length > 100)
                    {
                        yPos += 20;
                    }
                    if (qrcodeContent.Length > 120)
                    {
                        yPos += 20;
                    }

                    if (qrcodeContent.Length > 140)
                    {
                        yPos += 20;
                    }
                    if (qrcodeContent.Length > 160)
                    {
                        yPos += 20;
                    }

                    e.Graphics.DrawString(".", printFont,
                         Brushes.Black, leftMargin,
                         yPos, new StringFormat());
                }
                else
                {
                    e.Graphics.DrawString(line, printFont,
                   Brushes.Black, leftMargin,
                   yPos, new StringFormat());

                }
                yPos += printFont.GetHeight(e.Graphics);
                count++;
            }
            ///补上二维码
            if (PrintQrcodeContent.Length > 0)
            {
                // This runs on every call of the handler, so a non-empty PrintQrcodeContent is
                // drawn after the lines of each page, and its height is not checked against the
                // page bottom.
                float xPos = getXpos(leftMargin + 10, PrintQrcodeContent.Length);
                Image imgbmp = getBmp(PrintQrcodeContent);
                yPos += 50;
                e.Graphics.DrawImage(imgbmp, xPos, yPos);
                imgbmp.Dispose();
                yPos += 140;
            }
            // A held QR line leaves line non-null, so another page follows and begins with it.
            if (line != null)
                e.HasMorePages = true;
            else
                e.HasMorePages = false;
            printFont.Dispose();
        }

        public void PrintQrcode()
        {
            PrintDocument pd = new PrintDocument();
            // StandardPrintController sends the page to the printer without a status dialog.
            pd.PrintController = new StandardPrintController();
            if (PrinterName.Length > 0)
            {
                pd.PrinterSettings.PrinterName = PrinterName;
            }
            pd.DefaultPageSettings.Margins.Top = 2;
            pd.DefaultPageSettings.Margins.Left = 0;
            pd.PrintPage +=
              new PrintPageEventHandler(qrCodePagePrint);
            pd.Print();
        }

        private void qrCodePagePrint(object sender,
           PrintPageEventArgs e)
        {
            // HasMorePages is never set here, so the job is a single page holding one code at
            // (Left, Top).
            QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
            qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            qrCodeEncoder.QRCodeScale = 4;
            qrCodeEncoder.QRCodeVersion = 0;
            qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
            System.Drawing.Image image = qrCodeEncoder.Encode(PrintQrcodeContent);
            e.Graphics.DrawImage(image, new System.Drawing.Point(Left, Top));
            image.Dispose();
           
        }

        /// <summary>
        /// Returns leftMargin plus an indent that shrinks as len grows; e.g. Width 80 and len 45
        /// fail the &lt; 20 and &lt; 40 tests and stop at &lt; 60, adding 60. Any other width, or
        /// len of 80 or more at width 58 or 160 or more at width 80, gets no indent.
        /// </summary>
        private float getXpos(float leftMargin,int len)
        {
            float x = leftMargin;


            if (Width==58)
            {
                if (len < 20)
                {
                    x = x + 35;
                    return x;
                }
                if (len < 40)
                {
                    x = x + 25;
                    return x;
                }
                if (len < 60)
                {
                    x = x + 20;
                    return x;
                }
                if (len < 80)
                {
                    x = x + 10;
                    return x;
                }
            }

            if (Width == 80)
            {


                if (len < 20)
                {
                    x = x + 80;
                    return x;
                }
                if (len < 40)
                {
                    x = x + 70;
                    return x;
                }
                if (len < 60)
                {
                    x = x + 60;
                    return x;
                }
                if (len < 80)
                {
                    x = x + 50;
                    return x;
                }
                if (len < 100)
                {
                    x = x + 40;
                    return x;
                }
                if (len < 120)
                {
                    x = x + 30;
                    return x;
                }
                if (len < 140)
                {
                    x = x + 20;
                    return x;
                }
                if (len < 160)
                {
                    x = x + 10;
                    return x;
                }


            }

            return x;
        }

        /// <summary>
        /// Each call returns a new Image that the caller disposes; the settings match those in
        /// qrCodePagePrint.
        /// </summary>
        private Image getBmp(string qrcodeContent)
        {
            QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
            qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            qrCodeEncoder.QRCodeScale = 4;
            qrCodeEncoder.QRCodeVersion = 0;
            qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
            return qrCodeEncoder.Encode(qrcodeContent);
        }


    }
}
