using HalconDotNet;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LFAOIRecipe
{
    /// <summary>
    /// The die window of a recipe page. It shows an image with regions over it in one color and,
    /// over those, the marks in yellow: the regions picked by a click, or the handles of a shape
    /// being edited. RegionType, chosen in the box above the window, is the shape the next draw makes.
    /// </summary>
    internal partial class HTHalControlWPF : UserControl
    {
        private HObject image;
        private List<HObject> regions = new List<HObject>();
        private string color = "green";
        private HObject marks;
        private BondMatchAutoRegions autoBond;
        private BondMatchVerify bond2Verify;

        public HTHalControlWPF()
        {
            InitializeComponent();
            shapeBox.ItemsSource = new[] { RegionType.Null, RegionType.Rectangle1, RegionType.Rectangle2, RegionType.Circle };
            shapeBox.SelectedIndex = 0;
            hTWindow.HMouseDown += (sender, e) => Pick(e.Row, e.Column);
        }

        public RegionType RegionType
        {
            get { return (RegionType)shapeBox.SelectedItem; }
            set { shapeBox.SelectedItem = value; }
        }

        /// <summary>
        /// Shows the image alone, or with keepRegions under the regions shown before.
        /// </summary>
        public void Display(HObject image, bool keepRegions = false)
        {
            this.image = image;
            if (!keepRegions)
                regions.Clear();
            Render();
        }

        /// <summary>
        /// Shows the regions in color ("" is green) over the image, or over the image shown before
        /// when image is null. The marks go: they belonged to the regions shown before.
        /// </summary>
        public void DisplayMultiRegion(IEnumerable<HObject> regions, HObject image, string color = "")
        {
            if (image != null)
                this.image = image;
            this.regions = regions.ToList();
            this.color = color == "" ? "green" : color;
            marks = null;
            Render();
        }

        /// <summary>
        /// Marks where an edit of a stored shape starts: the corners (row1, column1) and (row2,
        /// column2) of a Rectangle1, the centre (row1, column1) of any other shape, whose other values
        /// are an angle, a length or a radius. The offsets move them from full-image into window
        /// coordinates.
        /// </summary>
        public void InitialHWindowUpdate(double row1, double column1, double row2, double column2, RegionType type, double rowOffset, double columnOffset)
        {
            HTuple rows = row1 - rowOffset, columns = column1 - columnOffset;
            if (type == RegionType.Rectangle1)
            {
                rows = rows.TupleConcat(row2 - rowOffset);
                columns = columns.TupleConcat(column2 - columnOffset);
            }
            HOperatorSet.GenCrossContourXld(out marks, rows, columns, 12, 0);
            Render();
        }

        public void ClearSelection()
        {
            marks = null;
            Render();
        }

        /// <summary>
        /// The automatic-regions and verify steps register here: while one of them is open, a click
        /// in the window selects or unselects its regions under the cursor (see Pick).
        /// </summary>
        public void useAutoBond(BondMatchAutoRegions autoBond)
        {
            this.autoBond = autoBond;
        }

        public void useBond2Verify(BondMatchVerify bond2Verify)
        {
            this.bond2Verify = bond2Verify;
        }

        /// <summary>
        /// Toggles IsSelected of the open step's enabled regions that contain the point (window
        /// coordinates) and marks all its selected regions; nothing happens while neither is open.
        /// </summary>
        private void Pick(double row, double column)
        {
            IEnumerable<UserRegion> picked = IsOpen(autoBond) ? autoBond.Bond2AutoUserRegions
                : IsOpen(bond2Verify) ? bond2Verify.BondVerifyUserRegions : null;
            if (picked == null)
                return;
            HOperatorSet.GenEmptyObj(out HObject selected);
            foreach (UserRegion region in picked.Where(r => r.IsEnable))
            {
                HOperatorSet.TestRegionPoint(region.DisplayRegion, row, column, out HTuple inside);
                if (inside.I == 1)
                    region.IsSelected = !region.IsSelected;
                if (region.IsSelected)
                    HOperatorSet.ConcatObj(selected, region.DisplayRegion, out selected);
            }
            marks = selected;
            Render();
        }

        private static bool IsOpen(IProcedure step)
        {
            return (step?.Content as UIElement)?.IsVisible == true;
        }

        private void Render()
        {
            HTuple window = hTWindow.HalconWindow;
            HOperatorSet.ClearWindow(window);
            if (image != null)
                HOperatorSet.DispObj(image, window);
            HOperatorSet.SetColor(window, color);
            foreach (HObject region in regions)
                HOperatorSet.DispObj(region, window);
            if (marks != null)
            {
                HOperatorSet.SetColor(window, "yellow");
                HOperatorSet.DispObj(marks, window);
            }
        }
    }
}
