using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace CAN_Center.Tests
{
    /// <summary>
    /// What the tests share: the screens' private members, the message loop and their dialogs.
    /// </summary>
    static class Ui
    {
        public const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;

        public static T F<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, Any).Invoke(o, args);
        }

        /// <summary>
        /// Pumps messages until done or ms have passed; says whether it is done.
        /// </summary>
        public static bool Pump(Func<bool> done, int ms = 3000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return done();
        }

        /// <summary>
        /// Runs act on the first modal form of the named type once it shows.
        /// </summary>
        public static void When(string type, Action<Form> act)
        {
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name == type && f.Modal && f.Visible) { t.Dispose(); act(f); return; }
            };
            t.Start();
        }

        public static byte[] Bytes(params int[] b)
        {
            byte[] r = new byte[b.Length];
            for (int i = 0; i < b.Length; i++) r[i] = (byte)b[i];
            return r;
        }
    }
}
