/*
 * Reads options from the command line and runs one PrintDemo job: args[0] picks qrcode, txt or
 * txt2, args[1] is the QR content or the text file path, args[2] an optional printer name and
 * args[3] an optional number.
 */
namespace PrintQrcode
{
    class Program
    {
        static void Main(string[] args)
        {

            
            PrintDemo print = new PrintDemo();
            int len = args.Length;
            string printType = string.Empty;
            if (len>0)
            {
                printType = args[0];
                
            }
            if (len > 2)
            {
                // Applied before the type is checked, whenever a third argument exists.
                print.SetPrintName(args[2]);
               
            }

         

            // With fewer than two arguments, or a type other than the three cases, nothing is
            // printed.
            if (len > 1)
            {
                switch (printType)
                {
                    case "qrcode":
                        if (len > 3)
                        {
                            // Left is only replaced on a successful parse, so a bad value keeps
                            // the default of 20.
                            int left;
                            if (int.TryParse(args[3], out left))
                            {
                                print.SetPrintLeft(left);
                            }
                        }
                        print.SetPrintQrcodeContent(args[1]);
                        print.PrintQrcode();
                        break;
                    case "txt":
                        if (len > 3)
                        {
                            int left;
                            if (int.TryParse(args[3], out left))
                            {
                                print.SetPrintLeft(left);
                            }
                        }
                        print.SetPrintTxtFile(args[1]);
                        print.PrintTxt();
                        break;
                    case "txt2":

                        // Here args[3] is the paper width used by getXpos, e.g. 80, and Left keeps
                        // its default of 20.
                        if (len > 3)
                        {
                            int width;
                            if (int.TryParse(args[3], out width))
                            {
                                print.SetPrintWidth(width);
                            }
                        }
                        print.SetPrintTxtFile(args[1]);
                        print.PrintTxt2();
                        break;




                }

            }
         
        }
    }
}
