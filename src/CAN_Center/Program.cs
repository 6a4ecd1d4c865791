using System;
using System.Windows.Forms;

namespace CAN_Center
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CAN_Center.Main());
        }
    }
}
