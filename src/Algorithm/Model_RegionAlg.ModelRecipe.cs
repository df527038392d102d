/*
 * Builds and frees HALCON template-matching models, picking the model kind by a numeric type code:
 * 0 for NCC, 1 for shape, anything else throws. Creation cuts the image down to the ROI, trains a
 * model on that part and returns its handle. Clearing walks a tuple of handles and frees each one
 * with the operator for the same type code, so the caller must pass the code used at creation.
 */
using HalconDotNet;
namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// One type code applies to every handle in hv_i_ModelID. An empty ID tuple skips the loop,
        /// so even a bad type code does not throw. With a bad code and any IDs, the first pass
        /// throws before any handle is freed.
        /// </summary>
        public static void HTV_clear_model_recipe(HTuple hv_i_ModelID, HTuple hv_i_ModelType)
        {
            HTuple hv_Index = null;
            hv_Index = 0;
            for (; 
                (int)hv_Index <= (int)((new HTuple(hv_i_ModelID.TupleLength()
                )) - 1); hv_Index = (int)hv_Index + 1)
            {
                if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0)
                {
                    HOperatorSet.ClearNccModel(hv_i_ModelID.TupleSelect(
                        hv_Index));
                }
                else if ((int)(new HTuple(hv_i_ModelType.TupleEqual(1))) != 0)
                {
                    HOperatorSet.ClearShapeModel(hv_i_ModelID.TupleSelect(
                        hv_Index));
                }
                else
                {
                    throw new HalconException((new HTuple("Wrong argument [modelType]=")).TupleConcat(
                        hv_i_ModelType));
                }
            }
            return;
        }

        /// <summary>
        /// hv_i_AngleStart and hv_i_AngleExt set the rotation range the model will search. The
        /// returned handle stays allocated until HTV_clear_model_recipe is called with the same
        /// type code.
        /// </summary>
        public static void HTV_create_model_recipe(HObject ho_i_Image, HObject ho_i_ROI, 
            HTuple hv_i_ModelType, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, out HTuple hv_o_ModelID)
        {
            HObject ho_ImageReduced;
            HTuple hv_Area = null, hv_Row = null, hv_Column = null;
            // The empty object gives the Dispose calls a valid target even if ReduceDomain fails.
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            hv_o_ModelID = new HTuple();
            try
            {
                ho_ImageReduced.Dispose();
                HOperatorSet.ReduceDomain(ho_i_Image, ho_i_ROI, out ho_ImageReduced);
                // The ROI's centroid is used, not the reduced image's, so the origin shift matches
                // the template region.
                HOperatorSet.AreaCenter(ho_i_ROI, out hv_Area, out hv_Row, out hv_Column);
                if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0)
                {
                    // The "auto" arguments let HALCON choose the pyramid levels and angle step.
                    // "use_polarity" accepts only matches with the same light/dark contrast as the
                    // template.
                    HOperatorSet.CreateNccModel(ho_ImageReduced, "auto", hv_i_AngleStart,
                        hv_i_AngleExt, "auto", "use_polarity",
                        out hv_o_ModelID);
                    // HALCON places a model's default origin at the center of gravity of the
                    // template region; shifting by the negated area center moves it to the image
                    // origin (0,0), so found poses refer to the image's corner rather than the
                    // ROI's centroid.
                    HOperatorSet.SetNccModelOrigin(hv_o_ModelID, -hv_Row, -hv_Column);
                }
                else if ((int)(new HTuple(hv_i_ModelType.TupleEqual(1))) != 0)
                {
                    HOperatorSet.CreateShapeModel(ho_ImageReduced, "auto",
                        hv_i_AngleStart, hv_i_AngleExt, "auto", "auto", "use_polarity",
                        "auto", "auto", out hv_o_ModelID);
                    // This applies the same origin shift as the NCC branch, so poses from both
                    // kinds refer to the same point.
                    HOperatorSet.SetShapeModelOrigin(hv_o_ModelID, -hv_Row, -hv_Column);
                }
                else
                {
                    throw new HalconException((new HTuple("Wrong argument [modelType]=")).TupleConcat(
                        hv_i_ModelType));
                }
                ho_ImageReduced.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                // This frees the reduced image on the error path before passing the HALCON error
                // on.
                ho_ImageReduced.Dispose();
                throw HDevExpDefaultException;
            }
        }
    }
}
