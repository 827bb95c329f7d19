using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace RussianPostTracking
{
    /// <summary>
    /// Console front end: toggles the console window through a tray icon and reads the
    /// label/tracking-number file.
    /// </summary>
    public class Interface
    {
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        static extern IntPtr GetConsoleWindow();

        public enum DataType
        {
            Name = 0,
            Barcode
        }
        public string[] Gets(Barcode brc, DataType dt)
        {
            string[] d = new string[] { };
            if (dt == DataType.Name)
            {
                d = brc.name;
            }
            else if (dt == DataType.Barcode)
            {
                d = brc.barcode;
            }
            return d;
        }
        NotifyIcon Notify = null;
        /// <summary>
        /// The icon lives on its own thread running a message loop, so clicks are handled while the
        /// caller keeps working. The 2-second sleep gives that thread time to assign Notify before
        /// ShowBalloonTip uses it.
        /// </summary>
        public void NewNotifyIcon(string title, Icon icon, EventHandler ev)
        {
            Thread th = new Thread(delegate ()
            {
                Notify = new NotifyIcon();
                Notify.Click += ev;
                Notify.Text = title;
                Notify.Icon = icon;
                Notify.Visible = true;
                Application.Run();
            });
            th.Start();

            Thread.Sleep(2000);
        }
        bool show = true;
        /// <summary>
        /// The first click hides the console (0), the next shows it (1); show tracks which comes
        /// next.
        /// </summary>
        public void NotifyIcon_ShowClose(object sender, EventArgs e)
        {
            if(show)
                ShowWindow(GetConsoleWindow(), 0);
            else
                ShowWindow(GetConsoleWindow(), 1);

            show = !show; 

        }
        public void ShowBalloonTip(int timeout, string title, string text, ToolTipIcon tp)
        {
            Notify.ShowBalloonTip(timeout, title, text, tp);
        }

        public void PrintMess(string message)
        {
            Console.WriteLine(message);
        }

		/// <summary>
		/// Each line must hold label, symbol, number, e.g. "Box=RA123" gives name "Box", barcode
		/// "RA123". Empty lines are skipped; a line without the symbol throws
		/// IndexOutOfRangeException. A missing file gives null.
		/// </summary>
		public Barcode ReadFilesBarcode(string file, char symbol = '=')
		{
			Barcode d = new Barcode();
			string fileread = "";
			if (File.Exists(file))
			{
				fileread = File.ReadAllText(file);
			}
			else return null;
			// Splitting on both '\r' and '\n' takes Windows and Unix line ends alike.
			string[] lines = fileread.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			string[] names = new string[lines.Length];
			string[] barcodes = new string[lines.Length];
			for (int i = 0; i < lines.Length; i++)
			{
				names[i] = lines[i].Split(symbol)[0];
				barcodes[i] = lines[i].Split(symbol)[1];
			}
			d.name = names;
			d.barcode = barcodes;
			return d;
		}
    }
}
