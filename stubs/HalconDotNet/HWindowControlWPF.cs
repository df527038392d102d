// Stand-in for the vision engine's .NET interface (HalconDotNet): the WPF window control and its window operators.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace HalconDotNet
{
    /// <summary>
    /// The engine's window as a plain WPF control that draws nothing of its own: HalconWindow is the
    /// handle of its entry in the window table, which keeps what it was asked to show. With no image
    /// drawn there is no zoom either, so a click at (x, y) is reported as image row y, column x.
    /// </summary>
    public class HWindowControlWPF : UserControl
    {
        public HWindowControlWPF()
        {
            Background = Brushes.Black;
        }

        public HTuple HalconWindow { get; } = WindowTable.Open();

        public event EventHandler<HMouseEventArgsWPF> HMouseDown;

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            System.Windows.Point p = e.GetPosition(this);
            HMouseDown?.Invoke(this, new HMouseEventArgsWPF(p.Y, p.X));
        }
    }

    public class HMouseEventArgsWPF : EventArgs
    {
        public HMouseEventArgsWPF(double row, double column) { Row = row; Column = column; }
        public double Row { get; }
        public double Column { get; }
    }

    /// <summary>Per window: the objects shown since the last clear, each with the color it was shown in.</summary>
    internal static class WindowTable
    {
        internal sealed class Entry
        {
            public string Color = "white";
            public readonly List<(HObject Shown, string Color)> Shown = new List<(HObject, string)>();
        }

        private static readonly Dictionary<long, Entry> Table = new Dictionary<long, Entry>();
        private static long nextHandle;

        public static HTuple Open()
        {
            lock (Table)
            {
                Table[++nextHandle] = new Entry();
                return new HTuple(nextHandle);
            }
        }

        public static Entry Get(HTuple handle)
        {
            lock (Table)
                return handle.Count == 1 && Table.TryGetValue(handle.Lng(0), out Entry w) ? w
                    : throw new HalconException("Invalid window handle: " + handle);
        }
    }

    public static partial class HOperatorSet
    {
        public static void ClearWindow(HTuple windowHandle) { WindowTable.Get(windowHandle).Shown.Clear(); }

        public static void SetColor(HTuple windowHandle, HTuple color) { WindowTable.Get(windowHandle).Color = color.S; }

        public static void DispObj(HObject objectVal, HTuple windowHandle)
        {
            WindowTable.Entry w = WindowTable.Get(windowHandle);
            w.Shown.Add((new HObject(objectVal), w.Color));
        }

        // Drawing without a starting shape needs a user; there is none, so nothing is drawn and
        // every result is an empty tuple.
        public static void DrawRectangle1(HTuple windowHandle, out HTuple row1, out HTuple column1, out HTuple row2, out HTuple column2)
        {
            WindowTable.Get(windowHandle);
            row1 = new HTuple(); column1 = new HTuple(); row2 = new HTuple(); column2 = new HTuple();
        }

        public static void DrawRectangle2(HTuple windowHandle, out HTuple row, out HTuple column, out HTuple phi, out HTuple length1, out HTuple length2)
        {
            WindowTable.Get(windowHandle);
            row = new HTuple(); column = new HTuple(); phi = new HTuple(); length1 = new HTuple(); length2 = new HTuple();
        }

        public static void DrawCircle(HTuple windowHandle, out HTuple row, out HTuple column, out HTuple radius)
        {
            WindowTable.Get(windowHandle);
            row = new HTuple(); column = new HTuple(); radius = new HTuple();
        }

        // Modifying a given shape returns it as the user would by accepting it unchanged.
        public static void DrawRectangle1Mod(HTuple windowHandle, HTuple row1In, HTuple column1In, HTuple row2In, HTuple column2In,
            out HTuple row1, out HTuple column1, out HTuple row2, out HTuple column2)
        {
            WindowTable.Get(windowHandle);
            row1 = row1In.Clone(); column1 = column1In.Clone(); row2 = row2In.Clone(); column2 = column2In.Clone();
        }

        public static void DrawRectangle2Mod(HTuple windowHandle, HTuple rowIn, HTuple columnIn, HTuple phiIn, HTuple length1In, HTuple length2In,
            out HTuple row, out HTuple column, out HTuple phi, out HTuple length1, out HTuple length2)
        {
            WindowTable.Get(windowHandle);
            row = rowIn.Clone(); column = columnIn.Clone(); phi = phiIn.Clone(); length1 = length1In.Clone(); length2 = length2In.Clone();
        }

        public static void DrawCircleMod(HTuple windowHandle, HTuple rowIn, HTuple columnIn, HTuple radiusIn, out HTuple row, out HTuple column, out HTuple radius)
        {
            WindowTable.Get(windowHandle);
            row = rowIn.Clone(); column = columnIn.Clone(); radius = radiusIn.Clone();
        }
    }
}
