// MdiTabStrip.cs - a stand-in for the outside MdiTabStrip tab-strip control, NOT that control: only
// the members ZNXCMain sets. Docked in an MDI parent, it shows one tab per MDI child (its Text),
// the active child's tab in ActiveTabFont, the others in InactiveTabFont and the one under the
// mouse in MouseOverTabFont; a click on a tab activates that child. Children are put into
// MdiWindowState when they are first activated.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MdiTabStrip
{
    public enum MdiChildWindowState
    {
        Normal,
        Maximized
    }

    public class MdiTabStrip : Control, ISupportInitialize
    {
        readonly List<Form> tabs = new List<Form>();
        Form parent;
        int mouseOver = -1;

        public MdiTabStrip()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        public Font ActiveTabFont { get; set; }
        public Font InactiveTabFont { get; set; }
        public Font MouseOverTabFont { get; set; }
        public Image MdiNewTabImage { get; set; }
        public MdiChildWindowState MdiWindowState { get; set; }
        public string NewTabToolTipText { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (parent != null) parent.MdiChildActivate -= Parent_MdiChildActivate;
            parent = FindForm();
            if (parent != null) parent.MdiChildActivate += Parent_MdiChildActivate;
        }

        void Parent_MdiChildActivate(object sender, EventArgs e)
        {
            Form child = parent.ActiveMdiChild;
            if (child != null && !tabs.Contains(child))
            {
                tabs.Add(child);
                child.FormClosed += (s, a) => { tabs.Remove((Form)s); Invalidate(); };
                child.TextChanged += (s, a) => Invalidate();
                if (MdiWindowState == MdiChildWindowState.Maximized) child.WindowState = FormWindowState.Maximized;
            }
            Invalidate();
        }

        /// <summary>
        /// The tab rectangles, left to right in the order the children were first activated.
        /// </summary>
        List<Rectangle> TabRects(Graphics g)
        {
            List<Rectangle> r = new List<Rectangle>();
            int x = Padding.Left;
            foreach (Form f in tabs)
            {
                int w = (int)g.MeasureString(f.Text, ActiveTabFont ?? Font).Width + 24;
                r.Add(new Rectangle(x, Padding.Top, w, Height - Padding.Top - Padding.Bottom));
                x += w + 2;
            }
            return r;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Control);
            List<Rectangle> r = TabRects(e.Graphics);
            Form active = parent == null ? null : parent.ActiveMdiChild;
            StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            for (int i = 0; i < tabs.Count; i++)
            {
                bool on = tabs[i] == active;
                Font f = on ? ActiveTabFont : i == mouseOver ? MouseOverTabFont : InactiveTabFont;
                e.Graphics.FillRectangle(on ? Brushes.White : SystemBrushes.ControlLight, r[i]);
                e.Graphics.DrawRectangle(on ? Pens.SteelBlue : SystemPens.ControlDark, r[i]);
                e.Graphics.DrawString(tabs[i].Text, f ?? Font, Brushes.Black, r[i], sf);
            }
            e.Graphics.DrawLine(Pens.SteelBlue, 0, Height - Padding.Bottom, Width, Height - Padding.Bottom);
        }

        int TabAt(Point p)
        {
            using (Graphics g = CreateGraphics())
            {
                List<Rectangle> r = TabRects(g);
                return r.FindIndex(x => x.Contains(p));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int i = TabAt(e.Location);
            if (i != mouseOver) { mouseOver = i; Invalidate(); }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mouseOver = -1;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int i = TabAt(e.Location);
            if (i >= 0) tabs[i].Activate();
        }
    }
}
