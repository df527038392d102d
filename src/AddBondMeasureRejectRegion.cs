/*
 * Lets the user build and edit the list of reject regions used for bond measurement on a die
 * image. The constructor takes the shared parameter object, model object and region collections
 * from the caller, binds a page to itself and wires five commands. Initial shows the selected
 * channel of the die image with the enabled reject regions and syncs the channel list and
 * ImageIndex. The add, remove, modify and load handlers edit RejectUserRegions, keep each region's
 * Index 1-based and in list order, and redraw. Stored region coordinates include the die image row
 * and column offsets, and display coordinates subtract them.
 */
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
namespace LFAOIRecipe
{
    /// <summary>
    /// Procedure step view model, and its own page's DataContext. Every editing command except the
    /// enable toggle runs only while the static CutOutDie.isRightClick flag is true.
    /// </summary>
    class AddBondMeasureRejectRegion : ViewModelBase, IProcedure
    {
        public string DisplayName { get; }

        public object Content { get; private set; }

        /// <summary>
        /// Backing field for ImageIndex. It starts at 0, so assigning 0 before any other value
        /// skips the setter body and does not redisplay the image.
        /// </summary>
        private int imageIndex;
        private HTHalControlWPF htWindow;

        private readonly string RecipeDirectory;
        /// <summary>
        /// Used only as the start folder of the region file dialog in the load handler.
        /// </summary>
        private readonly string ModelsDirectory;

        public BondMeasureParameter BondMeasureParameter { get; private set; }

        private BondMeasureModelObject BondMeasureModelObject;

        /// <summary>
        /// Replaced in Initial by a copy of the parameter's channel names, with a change notice so
        /// the page rebinds.
        /// </summary>
        public ObservableCollection<ChannelName> ChannelNames { get; set; } = new ObservableCollection<ChannelName>();

        /// <summary>
        /// Collection owned by the caller, so adding, replacing or removing items here changes the
        /// caller's list directly.
        /// </summary>
        public ObservableCollection<UserRegion> RejectUserRegions { get; private set; }
        /// <summary>
        /// Filled from the constructor's bond2AutoUserRegion argument and cleared on Dispose.
        /// </summary>
        public ObservableCollection<UserRegion> InspectUserRegions { get; private set; }


        /// <summary>
        /// Zero-based channel index shown in the window. HALCON's AccessChannel counts channels
        /// from 1, so each branch passes value + 1, e.g. 2 selects channel 3.
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return imageIndex;
            }
            set
            {
                if (imageIndex != value)
                {
                    // -1 shows the channel already stored in the parameter, plus one, and leaves
                    // the parameter unchanged, while the field still becomes -1.
                    if (value == -1)
                    {
                        HOperatorSet.AccessChannel(BondMeasureModelObject.DieImage, out HObject DieMultiChannelImage, BondMeasureParameter.ImageChannelIndex + 1);
                        this.BondMeasureModelObject.ChannelImage = DieMultiChannelImage;
                        htWindow.Display(BondMeasureModelObject.ChannelImage);
                    }
                    else if (value == 0)
                    {
                        // Branches 0 to 3 use the same value + 1 mapping as the final branch. Each
                        // also writes the index back to the parameter, so the choice is kept with
                        // the recipe.
                        HOperatorSet.AccessChannel(BondMeasureModelObject.DieImage, out HObject DieMultiChannelImage, 1);
                        this.BondMeasureModelObject.ChannelImage = DieMultiChannelImage;
                        this.BondMeasureParameter.ImageChannelIndex = 0;
                        htWindow.Display(BondMeasureModelObject.ChannelImage);
                    }
                    else if (value == 1)
                    {
                        HOperatorSet.AccessChannel(BondMeasureModelObject.DieImage, out HObject DieMultiChannelImage, 2);
                        this.BondMeasureModelObject.ChannelImage = DieMultiChannelImage;
                        this.BondMeasureParameter.ImageChannelIndex = 1;
                        htWindow.Display(BondMeasureModelObject.ChannelImage);
                    }
                    else if (value == 2)
                    {
                        HOperatorSet.AccessChannel(BondMeasureModelObject.DieImage, out HObject DieMultiChannelImage, 3);
                        this.BondMeasureModelObject.ChannelImage = DieMultiChannelImage;
                        this.BondMeasureParameter.ImageChannelIndex = 2;
                        htWindow.Display(BondMeasureModelObject.ChannelImage);
                    }
                    else if (value == 3)
                    {
                        HOperatorSet.AccessChannel(BondMeasureModelObject.DieImage, out HObject DieMultiChannelImage, 4);
                        this.BondMeasureModelObject.ChannelImage = DieMultiChannelImage;
                        this.BondMeasureParameter.ImageChannelIndex = 3;
                        htWindow.Display(BondMeasureModelObject.ChannelImage);
                    }
                    else
                    {
                        // Values above 3 use the same mapping, e.g. 5 reads channel 6.
                        HOperatorSet.AccessChannel(BondMeasureModelObject.DieImage, out HObject DieMultiChannelImage, value + 1);
                        this.BondMeasureModelObject.ChannelImage = DieMultiChannelImage;
                        this.BondMeasureParameter.ImageChannelIndex = value;
                        htWindow.Display(BondMeasureModelObject.ChannelImage);
                    }
                    // Stored only after the image is shown, so setting the same value again does
                    // nothing.
                    this.imageIndex = value;
                    OnPropertyChanged("ImageIndex");
                }
            }
        }



        /// <summary>
        /// Re-evaluated on each read: only enabled regions, in display coordinates. All redraws in
        /// this class read it, so disabled regions never appear.
        /// </summary>
        private IEnumerable<HObject> RejectRegions => this.RejectUserRegions.Where(r => r.IsEnable).Select(r => r.DisplayRegion);
        private IEnumerable<HObject> InspectRegions => this.InspectUserRegions.Where(r => r.IsEnable).Select(r => r.DisplayRegion);
        /// <summary>
        /// 添加区域
        /// </summary>
        public CommandBase AddUserRegionCommand { get; private set; }

        /// <summary>
        /// 删除区域
        /// </summary>
        public CommandBase RemoveUserRegionCommand { get; private set; }
        /// <summary>
        /// 区域是否有效
        /// </summary>
        public CommandBase UserRegionEnableChangedCommand { get; private set; }
        /// <summary>
        /// 区域调整
        /// </summary>
        public CommandBase ModifyRegionCommand { get; private set; }
        /// <summary>
        /// 加载区域
        /// </summary>
        public CommandBase LoadRejectRegionCommond { get; private set; }

        /// <summary>
        /// Takes the reject list and the bond inspection list from the caller instead of creating
        /// them, so both stay shared with the owning model.
        /// </summary>
        public AddBondMeasureRejectRegion(HTHalControlWPF htWindow, string modelsDirectory, string recipeDirectory, BondMeasureParameter bondMeasureParameter, BondMeasureModelObject bondMeasureModelObject, ObservableCollection<UserRegion> rejectUserRegions, ObservableCollection<UserRegion> bond2AutoUserRegion)
        {
            this.DisplayName = "添加免检区";
            this.Content = new Page_AddBondMeasureRejectRegion
            {
                DataContext = this
            };
            this.htWindow = htWindow;
            this.RecipeDirectory = recipeDirectory;
            this.ModelsDirectory = modelsDirectory;
            this.BondMeasureParameter = bondMeasureParameter;
            this.BondMeasureModelObject = bondMeasureModelObject;
            this.RejectUserRegions = rejectUserRegions;
            this.InspectUserRegions = bond2AutoUserRegion;


            this.AddUserRegionCommand = new CommandBase(ExecuteAddUserRegionCommand);
            this.RemoveUserRegionCommand = new CommandBase(ExecuteRemoveUserRegionCommand);
            this.UserRegionEnableChangedCommand = new CommandBase(ExecuteUserRegionEnableChangedCommand);
            this.ModifyRegionCommand = new CommandBase(ExecuteModifyRegionCommand);
            this.LoadRejectRegionCommond = new CommandBase(ExecuteLoadRejectRegionCommond);

        }

        /// <summary>
        /// 添加区域命令事件
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteAddUserRegionCommand(object parameter)
        {
            // Gate shared with other steps. When false, the command silently does nothing.
            if (CutOutDie.isRightClick)
            {
                try
                {
                    // Reads the shape the user drew in the window and converts it with the die
                    // image offsets. A null result means nothing usable was drawn. The early
                    // return still passes through finally.
                    UserRegion userRegion = UserRegion.GetHWindowRegion(htWindow, this.BondMeasureParameter.DieImageRowOffset, this.BondMeasureParameter.DieImageColumnOffset);
                    if (userRegion == null)
                    {
                        return;
                    }
                    // Numbering is 1-based and follows list order, e.g. with 3 regions the new one
                    // gets Index 4.
                    userRegion.Index = RejectUserRegions.Count + 1;
                    RejectUserRegions.Add(userRegion);
                    htWindow.DisplayMultiRegion(RejectRegions, null);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                }
                finally
                {
                    // Runs on success, on the early return and after an error, so the window
                    // always leaves drawing mode.
                    htWindow.RegionType = RegionType.Null;
                }
            }
           
        }
        /// <summary>
        /// 删除区域命令事件
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteRemoveUserRegionCommand(object parameter)
        {
            if (CutOutDie.isRightClick)
            {
                // Only the confirmed path removes anything. Cancel leaves the list and display
                // unchanged.
                if (System.Windows.MessageBox.Show("是否删除选中的区域", "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Removing at i shifts the next item into slot i, so i-- makes it get checked
                    // too. Kept items are renumbered as they pass. E.g. [A selected, B, C
                    // selected, D] ends as [B=1, D=2].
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
                    // Redraws without an image argument, so only the remaining enabled regions are
                    // updated.
                    htWindow.DisplayMultiRegion(RejectRegions, null);
                }
            }

        }
        /// <summary>
        /// 修改区域命令事件
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteModifyRegionCommand(object parameter)
        {
            if (CutOutDie.isRightClick)
            {
                // Cleared while the interactive HALCON draw operators wait for the user, so the
                // other gated commands do nothing meanwhile. finally sets it back even after an
                // error or early return.
                CutOutDie.isRightClick = false;
                try
                {
                    // Every selected region is edited in turn, one interactive draw per region.
                    for (int i = 0; i < this.RejectUserRegions.Count; i++)
                    {
                        if (this.RejectUserRegions[i].IsSelected)
                        {
                            switch (this.RejectUserRegions[i].RegionType)
                            {
                                // Point and Ellipse regions are passed over with no edit.
                                case RegionType.Point:
                                    break;
                                case RegionType.Rectangle1:
                                    // Rectangle1 parameters are row1, column1, row2, column2 in
                                    // stored coordinates. The corners are floored and ceiled
                                    // before the window is set up. The draw operator gets them
                                    // minus the offsets, e.g. stored row 250 with row offset 100
                                    // starts at row 150.
                                    htWindow.InitialHWindowUpdate(Math.Floor(this.RejectUserRegions[i].RegionParameters[0]), Math.Floor(this.RejectUserRegions[i].RegionParameters[1]), Math.Ceiling(this.RejectUserRegions[i].RegionParameters[2]), Math.Ceiling(this.RejectUserRegions[i].RegionParameters[3]), this.RejectUserRegions[i].RegionType, this.BondMeasureParameter.DieImageRowOffset, this.BondMeasureParameter.DieImageColumnOffset);
                                    HOperatorSet.DrawRectangle1Mod(htWindow.hTWindow.HalconWindow, this.RejectUserRegions[i].RegionParameters[0] - this.BondMeasureParameter.DieImageRowOffset,
                                        this.RejectUserRegions[i].RegionParameters[1] - this.BondMeasureParameter.DieImageColumnOffset,
                                        this.RejectUserRegions[i].RegionParameters[2] - this.BondMeasureParameter.DieImageRowOffset,
                                        this.RejectUserRegions[i].RegionParameters[3] - this.BondMeasureParameter.DieImageColumnOffset,
                                        out HTuple Row1, out HTuple Column1, out HTuple Row2, out HTuple Column2);
                                    // GetHWindowRegionUpdate takes the edited corners in display
                                    // coordinates plus the offsets and builds a new UserRegion
                                    // from them.
                                    this.RejectUserRegions[i].RegionType = RegionType.Rectangle1;
                                    UserRegion modifyRegion = UserRegion.GetHWindowRegionUpdate(htWindow, this.RejectUserRegions[i].RegionType, Row1, Column1, Row2, Column2, this.BondMeasureParameter.DieImageRowOffset, this.BondMeasureParameter.DieImageColumnOffset);
                                    // A null result returns out of the whole method, so any later
                                    // selected regions stay unedited. The flag is still restored
                                    // in finally.
                                    if (modifyRegion == null)
                                    {
                                        return;
                                    }
                                    // Replaces the item, not its fields, so the collection raises
                                    // a replace notice. The new object loses its old Index, so it
                                    // gets i + 1 again below.
                                    this.RejectUserRegions[i] = modifyRegion;
                                    htWindow.DisplayMultiRegion(RejectRegions, null);
                                    this.RejectUserRegions[i].Index = i + 1;
                                    break;
                                case RegionType.Rectangle2:
                                    // Rectangle2 parameters are center row, center column, phi,
                                    // length1, length2. Only the center has offsets removed. The
                                    // angle goes to the draw operator unrounded.
                                    htWindow.InitialHWindowUpdate(Math.Floor(this.RejectUserRegions[i].RegionParameters[0]), Math.Floor(this.RejectUserRegions[i].RegionParameters[1]), Math.Ceiling(this.RejectUserRegions[i].RegionParameters[2]), Math.Ceiling(this.RejectUserRegions[i].RegionParameters[3]), this.RejectUserRegions[i].RegionType, this.BondMeasureParameter.DieImageRowOffset, this.BondMeasureParameter.DieImageColumnOffset);
                                    HOperatorSet.DrawRectangle2Mod(htWindow.hTWindow.HalconWindow, Math.Floor(this.RejectUserRegions[i].RegionParameters[0] - this.BondMeasureParameter.DieImageRowOffset),
                                    Math.Floor(this.RejectUserRegions[i].RegionParameters[1] - this.BondMeasureParameter.DieImageColumnOffset),
                                    this.RejectUserRegions[i].RegionParameters[2],
                                    Math.Ceiling(this.RejectUserRegions[i].RegionParameters[3]),
                                    Math.Ceiling(this.RejectUserRegions[i].RegionParameters[4]),
                                    out HTuple Row, out HTuple Column, out HTuple Phi, out HTuple Length1, out HTuple Length2);
                                    this.RejectUserRegions[i].RegionType = RegionType.Rectangle2;
                                    // Takes the edited center and half-lengths with phi as the
                                    // last argument, unlike the Rectangle1 call.
                                    UserRegion modifyRegion2 = UserRegion.GetHWindowRegionUpdate(htWindow, this.RejectUserRegions[i].RegionType, Row, Column, Length1, Length2, this.BondMeasureParameter.DieImageRowOffset, this.BondMeasureParameter.DieImageColumnOffset, Phi);
                                    if (modifyRegion2 == null)
                                    {
                                        return;
                                    }
                                    this.RejectUserRegions[i] = modifyRegion2;
                                    htWindow.DisplayMultiRegion(RejectRegions, null);
                                    this.RejectUserRegions[i].Index = i + 1;
                                    break;
                                case RegionType.Circle:
                                    // Circle parameters are center row, center column and radius.
                                    // The fourth window setup value is fixed at 0.
                                    htWindow.InitialHWindowUpdate(Math.Floor(this.RejectUserRegions[i].RegionParameters[0]), this.RejectUserRegions[i].RegionParameters[1], this.RejectUserRegions[i].RegionParameters[2], 0, this.RejectUserRegions[i].RegionType, this.BondMeasureParameter.DieImageRowOffset, this.BondMeasureParameter.DieImageColumnOffset);
                                    HOperatorSet.DrawCircleMod(htWindow.hTWindow.HalconWindow, this.RejectUserRegions[i].RegionParameters[0] - this.BondMeasureParameter.DieImageRowOffset, this.RejectUserRegions[i].RegionParameters[1] - this.BondMeasureParameter.DieImageColumnOffset,
                                    this.RejectUserRegions[i].RegionParameters[2],
                                    out HTuple Row3, out HTuple Column3, out HTuple Radius);
                                    this.RejectUserRegions[i].RegionType = RegionType.Circle;
                                    // The two zeros stand in for the second size and the angle a
                                    // circle does not have.
                                    UserRegion modifyRegion3 = UserRegion.GetHWindowRegionUpdate(htWindow, this.RejectUserRegions[i].RegionType, Row3, Column3, Radius, 0, this.BondMeasureParameter.DieImageRowOffset, this.BondMeasureParameter.DieImageColumnOffset, 0);
                                    if (modifyRegion3 == null)
                                    {
                                        return;
                                    }
                                    this.RejectUserRegions[i] = modifyRegion3;
                                    htWindow.DisplayMultiRegion(RejectRegions, null);
                                    this.RejectUserRegions[i].Index = i + 1;
                                    break;
                                case RegionType.Ellipse:
                                    break;
                            }
                           
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any HALCON call or region build ends the loop and is shown
                    // in full.
                    System.Windows.MessageBox.Show(ex.ToString());
                }
                finally
                {
                    CutOutDie.isRightClick = true;
                }
            }
        }

        /// <summary>
        /// 区域是否有效状态改变执行事件
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteUserRegionEnableChangedCommand(object parameter)
        {
            // The only redraw here that passes the die image, so the background image is drawn
            // again along with the enabled regions.
            htWindow.DisplayMultiRegion(RejectRegions, BondMeasureModelObject.DieImage);
        }
        /// <summary>
        /// 加载免检区域事件
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteLoadRejectRegionCommond(object parameter)
        {
            if (CutOutDie.isRightClick)
            {
                
                HObject calculateRegion;
                // Starts as an empty HALCON object. It is replaced by the region read from the
                // chosen file.
                HOperatorSet.GenEmptyObj(out calculateRegion);
                string region_path;
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    // Only HALCON .reg region files can be chosen, starting in the models folder.
                    // Cancel returns before anything changes.
                    openFileDialog.Filter = "reg|*.reg";
                    openFileDialog.Multiselect = false;
                    openFileDialog.InitialDirectory = ModelsDirectory;
                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    // The file's region is kept as the calculate region, in stored coordinates.
                    HOperatorSet.ReadRegion(out calculateRegion, openFileDialog.FileName);
                    string flieName = Path.GetFileName(openFileDialog.FileName);
                    // Builds a relative path from the file's parent folder name, e.g. a file a.reg
                    // in a folder named Lead gives Models\Lead\a.reg, whatever folders lie above
                    // it.
                    DirectoryInfo directoryInfo = new DirectoryInfo(openFileDialog.FileName);
                    string fullName = Directory.GetParent(directoryInfo.ToString()).FullName;
                    string path1 = Path.GetFileName(fullName);
                    region_path = "Models" + "\\" + path1 + "\\" + flieName;
                }

                // Moving by the negative offsets turns the stored region into display coordinates,
                // the reverse of the offset added when drawing.
                HOperatorSet.MoveRegion(calculateRegion, out HObject displayRegion, -this.BondMeasureParameter.DieImageRowOffset, -this.BondMeasureParameter.DieImageColumnOffset);
                UserRegion userRegion = new UserRegion
                {
                    DisplayRegion = displayRegion,
                    CalculateRegion = calculateRegion,
                    RegionType = RegionType.Region,
                    RegionPath = region_path,
                    RecipeNames = "RejectReg"
                };
                if (userRegion == null)
                {
                    return;
                }
                // Appended after the existing regions with the next 1-based Index.
                userRegion.Index = this.RejectUserRegions.Count + 1;
                this.RejectUserRegions.Add(userRegion);
                htWindow.DisplayMultiRegion(RejectRegions, null);
                // The model keeps only the region loaded last, not a union of all loaded regions.
                this.BondMeasureModelObject.RejectRegion = calculateRegion;
            }
        }
              
        /// <summary>
        /// Reports the step as complete whatever regions exist.
        /// </summary>
        public bool CheckCompleted()
        {
            return true;
        }

        /// <summary>
        /// 区域添加初始化
        /// </summary>
        public  void Initial()
        {
            // Drops any window selection left by an earlier step, then shows the parameter's
            // stored channel with the enabled reject regions.
            htWindow.ClearSelection();
            HObject calculateImage = Region.GetChannnelImageUpdate(this.BondMeasureModelObject.DieImage, this.BondMeasureParameter.ImageChannelIndex);
            htWindow.DisplayMultiRegion(RejectRegions, calculateImage);
            this.ChannelNames = new ObservableCollection<ChannelName>(this.BondMeasureParameter.ChannelNames);
            this.OnPropertyChanged("ChannelNames");
            // Going through the setter redisplays the channel when the index differs from the
            // field. The explicit notice makes the page refresh even when it does not.
            ImageIndex = this.BondMeasureParameter.ImageChannelIndex;
            OnPropertyChanged("ImageIndex");
        }

        /// <summary>
        /// Detaches the page from this object before closing it. It then drops the references to
        /// the shared objects and collections, so they are not changed through this step
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            (this.Content as Page_AddBondMeasureRejectRegion).DataContext = null;
            (this.Content as Page_AddBondMeasureRejectRegion).Close();
            this.Content = null;
            this.htWindow = null;
            this.BondMeasureParameter = null;
            this.BondMeasureModelObject = null;
            this.RejectUserRegions = null;
            this.InspectUserRegions = null;
            this.AddUserRegionCommand = null;
            this.RemoveUserRegionCommand = null;
            this.UserRegionEnableChangedCommand = null;
        }
    }
}
