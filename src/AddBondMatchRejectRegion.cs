/*
 * Lets the user build and edit a list of reject regions drawn over a die image in a HALCON window,
 * as one step of a recipe procedure. The constructor takes shared parameter and object instances
 * and the caller's region collections, then binds a page to its commands. Initial shows the chosen
 * channel of the die image with the enabled regions and loads the channel names. ImageIndex
 * switches which channel is shown and records it in the parameters. The add, remove, modify and
 * load commands each act only while the static CutOutDie.isRightClick flag is true; each one
 * changes RejectUserRegions, keeps the Index values in order and redraws the enabled regions.
 */
using LFAOIRecipe.Algorithm;
using HalconDotNet;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Windows;
using System;

namespace LFAOIRecipe
{
    class AddBondMatchRejectRegion : ViewModelBase, IProcedure, IDisposable
    {
        /// <summary>
        /// Zero-based channel index behind ImageIndex; it starts at 0, so setting ImageIndex to 0
        /// before any other value changes nothing.
        /// </summary>
        private int imageIndex=0;
        public string DisplayName { get; }
        public object Content { get; private set; }
        /// <summary>
        /// Shared HALCON display control that every command draws into; Dispose sets it to null.
        /// </summary>
        private HTHalControlWPF htWindow;

        private readonly string RecipeDirectory;
        private readonly string ModelsDirectory;
        /// <summary>
        /// Supplies the stored channel index, the channel names and the die image row and column
        /// offsets used to convert between full-image and die-image coordinates.
        /// </summary>
        public Bond2ModelParameter Bond2ModelParameter { get; private set; }

        /// <summary>
        /// Holds the die image and receives the extracted channel image and the most recently
        /// loaded reject region.
        /// </summary>
        private Bond2ModelObject Bond2ModelObject;

        /// <summary>
        /// The caller's own collection instance, so adding, removing or replacing regions here
        /// changes the caller's list; Index values are kept 1-based.
        /// </summary>
        public ObservableCollection<UserRegion> RejectUserRegions { get; private set; }

       

        /// <summary>
        /// Holds the collection passed in as bond2AutoUserRegion.
        /// </summary>
        public ObservableCollection<UserRegion> InspectUserRegions { get; private set; }

        

        public ObservableCollection<ChannelName> ChannelNames { get; set; } = new ObservableCollection<ChannelName>();


        /// <summary>
        /// HALCON channels are numbered from 1, so a zero-based value n selects channel n+1; for
        /// example 2 selects channel 3 and stores 2 in ImageChannelIndex. A value of -1 re-reads
        /// the channel already stored in the parameters and leaves that stored index unchanged.
        /// </summary>
        public int ImageIndex
        {
            get => imageIndex;
            set
            {
                if (imageIndex != value)
                {
                    if (value == -1)
                    {
                        HObject channelImage;
                        HOperatorSet.AccessChannel(Bond2ModelObject.DieImage, out channelImage, Bond2ModelParameter.ImageChannelIndex + 1);
                        Bond2ModelObject.ChannelImage = channelImage;
                        htWindow.Display(Bond2ModelObject.ChannelImage, false);

                    }
                    else if (value == 0)
                    {
                        HObject channelImage;
                        HOperatorSet.AccessChannel(Bond2ModelObject.DieImage, out channelImage, 1);
                        Bond2ModelObject.ChannelImage = channelImage;
                        Bond2ModelParameter.ImageChannelIndex = 0;
                        htWindow.Display(Bond2ModelObject.ChannelImage, false);

                    }
                    else if (value == 1)
                    {
                        HObject channelImage;
                        HOperatorSet.AccessChannel(Bond2ModelObject.DieImage, out channelImage, 2);
                        Bond2ModelObject.ChannelImage = channelImage;
                        Bond2ModelParameter.ImageChannelIndex = 1;
                        htWindow.Display(Bond2ModelObject.ChannelImage, false);

                    }
                    else if (value == 2)
                    {
                        HObject channelImage;
                        HOperatorSet.AccessChannel(Bond2ModelObject.DieImage, out channelImage, 3);
                        Bond2ModelObject.ChannelImage = channelImage;
                        Bond2ModelParameter.ImageChannelIndex = 2;
                        htWindow.Display(Bond2ModelObject.ChannelImage, false);

                    }
                    else if (value == 3)
                    {
                        HObject channelImage;
                        HOperatorSet.AccessChannel(Bond2ModelObject.DieImage, out channelImage, 4);
                        Bond2ModelObject.ChannelImage = channelImage;
                        Bond2ModelParameter.ImageChannelIndex = 3;
                        htWindow.Display(Bond2ModelObject.ChannelImage, false);

                    }
                    else
                    {
                        HObject channelImage;
                        // Same mapping as the cases above for any other value, so 5 selects
                        // channel 6 and stores 5.
                        HOperatorSet.AccessChannel(Bond2ModelObject.DieImage, out channelImage, value + 1);
                        Bond2ModelObject.ChannelImage = channelImage;
                        Bond2ModelParameter.ImageChannelIndex = value;
                        htWindow.Display(Bond2ModelObject.ChannelImage, false);
                    }
                    // Updated only after the channel has been extracted and shown, so if
                    // AccessChannel throws, the old index stays in place.
                    imageIndex = value;
                    this.OnPropertyChanged("ImageIndex");
                }
            }
        }

        /// <summary>
        /// Evaluated again on each display call, so toggling IsEnable hides or shows a region
        /// without removing it from the list.
        /// </summary>
        private IEnumerable<HObject> RejectRegions => RejectUserRegions.Where(r => r.IsEnable).Select(r => r.DisplayRegion);
        private IEnumerable<HObject> InspectRegions => InspectUserRegions.Where(r => r.IsEnable).Select(r => r.DisplayRegion);


        public CommandBase AddUserRegionCommand { get; private set; }
        public CommandBase RemoveUserRegionCommand { get; private set; }
        public CommandBase UserRegionEnableChangedCommand { get; private set; }
        public CommandBase ModifyRegionCommand { get; private set; }
        public CommandBase LoadRejectRegionCommond { get; private set; }

        /// <summary>
        /// The page gets this instance as its DataContext so its bindings reach the command
        /// properties; the collections are stored by reference, not copied.
        /// </summary>
        public AddBondMatchRejectRegion(HTHalControlWPF htWindow, string modelsDirectory, string recipeDirectory, Bond2ModelParameter bond2ModelParameter, Bond2ModelObject bond2ModelObject, ObservableCollection<UserRegion> rejectUserRegions, ObservableCollection<UserRegion> bond2AutoUserRegion)
        {
            DisplayName = "添加免检区";
            Content = new Page_AddBondMatchRejectRegion() { DataContext = this };
            this.htWindow = htWindow;

            RecipeDirectory = recipeDirectory;
            ModelsDirectory = modelsDirectory;
            Bond2ModelParameter = bond2ModelParameter;
            Bond2ModelObject = bond2ModelObject;
            RejectUserRegions = rejectUserRegions;
            InspectUserRegions = bond2AutoUserRegion;

            AddUserRegionCommand = new CommandBase(ExecuteAddUserRegionCommand);
            RemoveUserRegionCommand = new CommandBase(ExecuteRemoveUserRegionCommand);
            UserRegionEnableChangedCommand = new CommandBase(ExecuteUserRegionEnableChangedCommand);
            ModifyRegionCommand = new CommandBase(ExecuteModifyRegionCommand);
            LoadRejectRegionCommond = new CommandBase(ExecuteLoadRejectRegionCommond);
        }

        private void ExecuteAddUserRegionCommand(object parameter)
        {
            // Static gate shared with other code; the modify command clears it while the user is
            // drawing, so clicks during that time do nothing.
            if (CutOutDie.isRightClick)
            {
                try
                {
                    // Builds a region from the shape just drawn in the window, using the die
                    // offsets; a null result means nothing was drawn and the list stays unchanged.
                    UserRegion region = UserRegion.GetHWindowRegion(htWindow, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset);
                    if (region is null)
                        return;
                    // Gives the next 1-based number, so a list of 3 regions gets a new region with
                    // Index 4.
                    region.Index = RejectUserRegions.Count + 1;
                    RejectUserRegions.Add(region);
                    htWindow.DisplayMultiRegion(RejectRegions, null, "");
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                }
                finally
                {
                    // Runs on success, on the early null return and on an exception, so the window
                    // always leaves its drawing mode.
                    htWindow.RegionType = RegionType.Null;
                }
            }
        }

        private void ExecuteRemoveUserRegionCommand(object parameter)
        {
            if (CutOutDie.isRightClick)
            {
                if (System.Windows.MessageBox.Show("是否删除选中的区域", "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // After RemoveAt the next item moves into slot i, so i is decremented to check
                    // it too. For example, with [A, B selected, C], A gets 1, B is removed and C
                    // gets 2, which leaves the numbers 1..n with no gaps.
                    for (int i = 0; i < RejectUserRegions.Count; i++)
                    {
                        if (RejectUserRegions[i].IsSelected)
                        {
                            RejectUserRegions.RemoveAt(i);
                            i--;
                        }
                        else
                        {
                            RejectUserRegions[i].Index = i + 1;
                        }
                    }
                    htWindow.DisplayMultiRegion(RejectRegions, null, "");
                }
            }
        }


        /// <summary>
        /// For each selected region, lets the user redraw the shape starting from its stored
        /// parameters. Those parameters are in full-image coordinates, so the offsets are
        /// subtracted before drawing in the die-image window. Point and Ellipse regions are left as
        /// they are.
        /// </summary>
        private void ExecuteModifyRegionCommand(object parameter)
        {
            if (CutOutDie.isRightClick)
            {
                // Cleared for the length of the interactive edit so the other commands ignore
                // input until the finally block sets it back.
                CutOutDie.isRightClick = false;
                try
                {
                    for (int i = 0; i < RejectUserRegions.Count; i++)
                    {
                        if (RejectUserRegions[i].IsSelected)
                        {
                            switch (RejectUserRegions[i].RegionType)
                            {
                                case RegionType.Point:

                                    break;
                                case RegionType.Rectangle1:

                                    // Floor on the top-left corner and Ceiling on the bottom-right
                                    // corner give whole-pixel bounds that still enclose the stored
                                    // rectangle.
                                    htWindow.InitialHWindowUpdate(Math.Floor(RejectUserRegions[i].RegionParameters[0]), Math.Floor(RejectUserRegions[i].RegionParameters[1]),
                                       Math.Ceiling(RejectUserRegions[i].RegionParameters[2]), Math.Ceiling(RejectUserRegions[i].RegionParameters[3]),
                                       RejectUserRegions[i].RegionType, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset);


                                    HTuple row1Rect1, col1Rect1, row2Rect1, col2Rect1;

                                    // Starts the interactive rectangle edit from the stored
                                    // corners converted to die-image coordinates and returns the
                                    // edited corners.
                                    HOperatorSet.DrawRectangle1Mod(htWindow.hTWindow.HalconWindow, RejectUserRegions[i].RegionParameters[0] - Bond2ModelParameter.DieImageRowOffset,
                                       RejectUserRegions[i].RegionParameters[1] - Bond2ModelParameter.DieImageColumnOffset, RejectUserRegions[i].RegionParameters[2] - Bond2ModelParameter.DieImageRowOffset,
                                       RejectUserRegions[i].RegionParameters[3] - Bond2ModelParameter.DieImageColumnOffset, out row1Rect1, out col1Rect1, out row2Rect1, out col2Rect1);

                                    RejectUserRegions[i].RegionType = RegionType.Rectangle1;

                                    // Wraps the edited shape in a new UserRegion, adding the
                                    // offsets back to convert it to full-image coordinates.
                                    UserRegion region1 = UserRegion.GetHWindowRegionUpdate(htWindow, RejectUserRegions[i].RegionType, row1Rect1, col1Rect1, row2Rect1, col2Rect1, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset);

                                    // Returning here stops the loop, so any selected regions after
                                    // this one are not edited; the finally block still restores
                                    // the flag.
                                    if (region1 is null)
                                        return;
                                    // The replacement is a new object, so its Index has to be set
                                    // again after the assignment.
                                    RejectUserRegions[i] = region1;
                                    htWindow.DisplayMultiRegion(RejectRegions, null, "");

                                    RejectUserRegions[i].Index = i + 1;
                                    break;
                                case RegionType.Rectangle2:
                                    htWindow.InitialHWindowUpdate(Math.Floor(RejectUserRegions[i].RegionParameters[0]), Math.Floor(RejectUserRegions[i].RegionParameters[1]),
                                        Math.Ceiling(RejectUserRegions[i].RegionParameters[2]), Math.Ceiling(RejectUserRegions[i].RegionParameters[3]),
                                        RejectUserRegions[i].RegionType, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset);

                                    HTuple rowRect2, colRect2, length1Rect2, length2Rect2, angleRect2;
                                    // Parameter 2 is passed as the orientation and parameters 3
                                    // and 4 as the two half-lengths; the outputs come back in the
                                    // order row, column, angle, length1, length2.
                                    HOperatorSet.DrawRectangle2Mod(htWindow.hTWindow.HalconWindow, Math.Floor(RejectUserRegions[i].RegionParameters[0] - Bond2ModelParameter.DieImageRowOffset),
                                       Math.Floor(RejectUserRegions[i].RegionParameters[1] - Bond2ModelParameter.DieImageColumnOffset), RejectUserRegions[i].RegionParameters[2], Math.Ceiling(RejectUserRegions[i].RegionParameters[3]),
                                       Math.Ceiling(RejectUserRegions[i].RegionParameters[4]), out rowRect2, out colRect2, out angleRect2, out length1Rect2, out length2Rect2);

                                    RejectUserRegions[i].RegionType = RegionType.Rectangle2;

                                    // The builder takes the two lengths in the middle positions
                                    // and the angle as the last argument, which is a different
                                    // order from the draw call's outputs.
                                    UserRegion region2 = UserRegion.GetHWindowRegionUpdate(htWindow, RejectUserRegions[i].RegionType, rowRect2, colRect2, length1Rect2, length2Rect2, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset, angleRect2);

                                    if (region2 is null)
                                        return;
                                    RejectUserRegions[i] = region2;
                                    htWindow.DisplayMultiRegion(RejectRegions, null, "");

                                    RejectUserRegions[i].Index = i + 1;
                                    break;
                                case RegionType.Circle:

                                    // A circle has only row, column and radius, so the fourth
                                    // bound is 0.
                                    htWindow.InitialHWindowUpdate(Math.Floor(RejectUserRegions[i].RegionParameters[0]), RejectUserRegions[i].RegionParameters[1],
                                       RejectUserRegions[i].RegionParameters[2], 0,
                                        RejectUserRegions[i].RegionType, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset);

                                    HTuple rowCircle, colCircle, radiusCircle;
                                    HOperatorSet.DrawCircleMod(htWindow.hTWindow.HalconWindow, RejectUserRegions[i].RegionParameters[0] - Bond2ModelParameter.DieImageRowOffset,
                                       RejectUserRegions[i].RegionParameters[1] - Bond2ModelParameter.DieImageColumnOffset, RejectUserRegions[i].RegionParameters[2], out rowCircle, out colCircle, out radiusCircle);
                                    RejectUserRegions[i].RegionType = RegionType.Circle;

                                    // The length2 and angle arguments are 0 because a circle has
                                    // neither.
                                    UserRegion region3 = UserRegion.GetHWindowRegionUpdate(htWindow, RejectUserRegions[i].RegionType, rowCircle, colCircle, radiusCircle, 0, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset, 0);

                                    if (region3 is null)
                                        return;
                                    RejectUserRegions[i] = region3;
                                    htWindow.DisplayMultiRegion(RejectRegions, null, "");

                                    RejectUserRegions[i].Index = i + 1;
                                    break;
                                case RegionType.Ellipse:

                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                }
                finally
                {
                    // Lets the other commands run again, whether the edit finished, returned early
                    // or failed.
                    CutOutDie.isRightClick = true;
                }
            }
        }

        private void ExecuteUserRegionEnableChangedCommand(object parameter)
        {
            // Redraws against the full DieImage instead of the channel image, so toggling IsEnable
            // changes the image shown.
            htWindow.DisplayMultiRegion(RejectRegions, Bond2ModelObject.DieImage, "");
        }

        /// <summary>
        /// Loads a HALCON region file and adds it as a region of type Region. The stored path is
        /// relative; for example, a file at X\Models\Die1\a.reg is stored as Models\Die1\a.reg,
        /// using only the name of the folder the file is in.
        /// </summary>
        private void ExecuteLoadRejectRegionCommond(object parameter)
        {
            if (CutOutDie.isRightClick)
            {
                HObject CalRegion;
                // Gives the variable an empty object so it is assigned before the dialog result is
                // known.
                HOperatorSet.GenEmptyObj(out CalRegion);
                string loadPath;
                using (OpenFileDialog openFileDialog = new OpenFileDialog() { Filter = "reg|*.reg", Multiselect = false, InitialDirectory = ModelsDirectory })
                {
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        HOperatorSet.ReadRegion(out CalRegion, openFileDialog.FileName);
                        string fileName = Path.GetFileName(openFileDialog.FileName);
                        DirectoryInfo dirInfo=new DirectoryInfo(openFileDialog.FileName);
                        string strInfo= Directory.GetParent(dirInfo.ToString()).FullName ;
                        string vs = Path.GetFileName(strInfo);
                        loadPath = @"Models\" + vs + @"\" + fileName;
                    }
                    else
                        return;
                }
                HObject displayRegion;
                // The file region stays in full-image coordinates for calculation, and a moved
                // copy is made for display. For example, with offsets (100, 50), a pixel at (120,
                // 80) is shown at (20, 30).
                HOperatorSet.MoveRegion(CalRegion, out displayRegion, -Bond2ModelParameter.DieImageRowOffset, -Bond2ModelParameter.DieImageColumnOffset);

                UserRegion region = new UserRegion()
                {

                    DisplayRegion = displayRegion,
                    CalculateRegion = CalRegion,
                    RegionType = RegionType.Region,
                    RegionPath = loadPath,
                    RecipeNames = "RejectReg"
                };
                if (region is null)
                    return;
                region.Index = RejectUserRegions.Count + 1;
                RejectUserRegions.Add(region);
                htWindow.DisplayMultiRegion(RejectRegions, null, "");

                // Each load replaces the object's RejectRegion, so only the last region loaded is
                // kept there.
                Bond2ModelObject.RejectRegion = CalRegion;
            }
        }

        /// <summary>
        /// Always reports completion, so this step never stops the procedure from moving on.
        /// </summary>
        public bool CheckCompleted()
        {
            return true;
        }

        public void Initial()
        {
            htWindow.ClearSelection();

            // Shows the channel saved in the parameters right away, because the ImageIndex
            // assignment below does nothing when the index has not changed.
            HObject channelImage = Region.GetChannnelImageUpdate(Bond2ModelObject.DieImage, Bond2ModelParameter.ImageChannelIndex);

            htWindow.DisplayMultiRegion(RejectRegions, channelImage, "");

            // Replacing the collection does not notify the view by itself, so the change is raised
            // by hand.
            ChannelNames = new ObservableCollection<ChannelName>(Bond2ModelParameter.ChannelNames);
            OnPropertyChanged("ChannelNames");

            // Brings the field in line with the stored channel index; the setter only extracts the
            // channel again when the value is different.
            ImageIndex = Bond2ModelParameter.ImageChannelIndex;

            OnPropertyChanged("ImageIndex");
        }

        /// <summary>
        /// Clears the page's DataContext before closing it so its bindings stop pointing at this
        /// instance, then drops the references this step holds.
        /// </summary>
        public void Dispose()
        {
            (Content as Page_AddBondMatchRejectRegion).DataContext = null;
            (Content as Page_AddBondMatchRejectRegion).Close();
            Content = null;
            htWindow = null;
            Bond2ModelParameter = null;
            Bond2ModelObject = null;
            RejectUserRegions = null;
            InspectUserRegions = null;
            AddUserRegionCommand = null;
            RemoveUserRegionCommand = null;
            UserRegionEnableChangedCommand = null;
        }
    }
}
