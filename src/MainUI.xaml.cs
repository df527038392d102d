/*
 * Code-behind for a user control that builds its view model, passes it the Recipe_GUI element, and
 * toggles a side area: two mirrored click handlers swap which toggle button shows, run a
 * storyboard, and hide or show DiePanel and SetListView together.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace LFAOIRecipe
{
    /// <summary>
    /// MainUI.xaml 的互動邏輯
    /// </summary>
    public partial class MainUI : UserControl
    {
        public MainUI()
        {
            InitializeComponent();
            // Must be assigned before the next line, which reads DataContext back to hand over
            // Recipe_GUI.
            DataContext = new MainUIViewModel();
            (this.DataContext as MainUIViewModel).Recipe_GUI = Recipe_GUI;

        }
        private void OpenGrid_Click(object sender, RoutedEventArgs e)
        {
            CloseGrid.Visibility = Visibility.Visible;
            OpenGrid.Visibility = Visibility.Hidden;
            // Clicking OpenGrid plays the storyboard keyed "CloseGrid", looked up from the
            // button's resource scope upward.
            Storyboard s = (Storyboard)OpenGrid.FindResource("CloseGrid");
            s.Begin();
            DiePanel.Visibility = System.Windows.Visibility.Collapsed;

            SetListView.Visibility = System.Windows.Visibility.Collapsed;
        }
        private void CloseGrid_Click(object sender, RoutedEventArgs e)
        {
            CloseGrid.Visibility = Visibility.Hidden;
            OpenGrid.Visibility = Visibility.Visible;
            // The reverse handler plays "OpenGrid", so each button's storyboard undoes the
            // other's.
            Storyboard s = (Storyboard)CloseGrid.FindResource("OpenGrid");
            s.Begin();
            DiePanel.Visibility = System.Windows.Visibility.Visible;

            SetListView.Visibility = System.Windows.Visibility.Visible;


        }
    }
}
