/*
 * Reads a labelled barcode list and puts an icon in the tray. For each entry it fetches tracking
 * data, prints every parsed field and shows a balloon with the human-readable status. It then
 * keeps a message loop running.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RussianPostTracking
{
    public class Program
    {
        static void Main(string[] args)
        {
            Interface inf = new Interface();
            // The first command-line argument, if given, replaces the default list file.
            string file = args.Length > 0 ? args[0] : "barcodes.txt";
            Barcode brc = inf.ReadFilesBarcode(file);
            if (brc == null)
            {
                inf.PrintMess("File not found: " + file);
                return;
            }
            inf.NewNotifyIcon("Russian Post Tracking", SystemIcons.Application, inf.NotifyIcon_ShowClose);
            string[] names = inf.Gets(brc, Interface.DataType.Name);
            for (int i = 0; i < names.Length; i++)
            {
                TrackData td = ConnectTracking.ConnectToPochta(brc, i);
                inf.PrintMess(names[i]);
                foreach (ParsingTracking.DataType dt in Enum.GetValues(typeof(ParsingTracking.DataType)))
                    inf.PrintMess(dt + ": " + ParsingTracking.GetData(td, dt));
                inf.ShowBalloonTip(5000, names[i], ParsingTracking.GetData(td, ParsingTracking.DataType.humanStatus), ToolTipIcon.Info);
            }
            // Application.Run with no form blocks on a message loop, which keeps the tray icon and
            // its balloons alive.
            Application.Run();
        }
    }
}
