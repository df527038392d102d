/*
 * Finds a bonding wire inside an inspection region and returns its centre line as smoothed XLD
 * contours, with a result code and message. The method first checks the image, region and
 * parameter tuples, and stops with code -1 at the first check that fails. It then thresholds the
 * image within the region and cleans the result with an opening and a closing. Connected blobs are
 * filtered by size, merged, and checked again by total area; if nothing survives, it reports a
 * broken wire (code 1). Otherwise the merged region is skeletonized, turned into contours, joined
 * and smoothed.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Outputs: code 0 and contours in ho_o_WireSeg on success; 1 for a broken wire; -1 for bad
        /// input, and on these codes the output stays an empty object. i_WireLenth, i_WireWideth
        /// and i_WireArea are each read as a lower bound at index 0 and an upper bound at index 1,
        /// so each needs two elements.
        /// </summary>
        public static void HTV_WireSeg_Inspect_threshold(HObject ho_i_Image, HObject ho_i_InspectReg,
    out HObject ho_o_WireSeg, HTuple hv_i_ThreshGray, HTuple hv_i_LightOrDark,
    HTuple hv_i_ClosingSize, HTuple hv_i_WireLenth, HTuple hv_i_WireWideth, HTuple hv_i_WireArea,
    out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_ImageReduced, ho_Regions, ho_RegionClosing;
            // Every local starts as an empty object so that each return path can dispose all of
            // them, whichever step it stopped at.
            HObject ho_RegionOpening = null, ho_ConnectedRegions = null, ho_WirePieces = null;
            HObject ho_Single = null;
            HObject ho_SelectedRegions, ho_WireUnion = null;
            HObject skeleton = null, lines = null, lines_coalig = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_WireSeg);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_Regions);
            HOperatorSet.GenEmptyObj(out ho_RegionClosing);
            HOperatorSet.GenEmptyObj(out ho_RegionOpening);
            HOperatorSet.GenEmptyObj(out ho_ConnectedRegions);
            HOperatorSet.GenEmptyObj(out ho_WirePieces);
            HOperatorSet.GenEmptyObj(out ho_Single);
            HOperatorSet.GenEmptyObj(out ho_SelectedRegions);
            HOperatorSet.GenEmptyObj(out ho_WireUnion);
            HOperatorSet.GenEmptyObj(out skeleton);
            HOperatorSet.GenEmptyObj(out lines);
            HOperatorSet.GenEmptyObj(out lines_coalig);
            ho_o_WireSeg.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_WireSeg);
            HTuple ImageCount, WireSegments, ThreshMin, ThreshMax, RegionCount;
            // This value is a placeholder: every return path below sets its own code and message.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            HOperatorSet.CountObj(ho_i_Image, out ImageCount);
            // An image tuple with no objects cannot be thresholded, so the method returns before
            // any operator runs.
            if ((int)(new HTuple(ImageCount.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "input image is null";
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_WirePieces.Dispose();
                ho_Single.Dispose();
                ho_SelectedRegions.Dispose();
                ho_WireUnion.Dispose();
                skeleton.Dispose();
                lines.Dispose();
                lines_coalig.Dispose();
                return;
            }
            // Index 0 and index 1 of i_ThreshGray are used below as the lower and upper gray
            // bounds. An empty tuple is rejected here.
            if ((int)((new HTuple((new HTuple(hv_i_ThreshGray.TupleLength())).TupleLess(
                1))).TupleOr(new HTuple(hv_i_ThreshGray.TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "paras illegal";
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_WirePieces.Dispose();
                ho_Single.Dispose();
                ho_SelectedRegions.Dispose();
                ho_WireUnion.Dispose();
                skeleton.Dispose();
                lines.Dispose();
                lines_coalig.Dispose();
                return;
            }
            // An empty inspection region would leave the reduced image with no domain, so it is
            // rejected too.
            HOperatorSet.CountObj(ho_i_InspectReg, out RegionCount);
            if ((int)(new HTuple(RegionCount.TupleLess(1))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "Wire inspect region empty";
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_WirePieces.Dispose();
                ho_Single.Dispose();
                ho_SelectedRegions.Dispose();
                ho_WireUnion.Dispose();
                skeleton.Dispose();
                lines.Dispose();
                lines_coalig.Dispose();
                return;
            }
            // The closing size must be present and at least 1, because half of it sets the
            // morphology radius below.
            if ((int)((new HTuple((new HTuple(hv_i_ClosingSize.TupleLength()
                )).TupleLess(1))).TupleOr(new HTuple(hv_i_ClosingSize.TupleLess(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_OpeningSize must greater than 0";
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_WirePieces.Dispose();
                ho_Single.Dispose();
                ho_SelectedRegions.Dispose();
                ho_WireUnion.Dispose();
                skeleton.Dispose();
                lines.Dispose();
                lines_coalig.Dispose();
                return;
            }
            // Only the first element is compared with 1. The second element is the upper bound,
            // used without a check.
            if ((int)((new HTuple((new HTuple(hv_i_WireWideth.TupleLength()
                )).TupleLess(1))).TupleOr(new HTuple(((hv_i_WireWideth.TupleSelect(
                0))).TupleLess(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_WireWideth must be one integer greater than 0 at least";
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_WirePieces.Dispose();
                ho_Single.Dispose();
                ho_SelectedRegions.Dispose();
                ho_WireUnion.Dispose();
                skeleton.Dispose();
                lines.Dispose();
                lines_coalig.Dispose();
                return;
            }
            if ((int)((new HTuple((new HTuple(hv_i_WireLenth.TupleLength()
                )).TupleLess(1))).TupleOr(new HTuple(((hv_i_WireLenth.TupleSelect(0)
                )).TupleLess(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_WireLenth must be one integer greater than 0 at least";
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_WirePieces.Dispose();
                ho_Single.Dispose();
                ho_SelectedRegions.Dispose();
                ho_WireUnion.Dispose();
                skeleton.Dispose();
                lines.Dispose();
                lines_coalig.Dispose();
                return;
            }
            if ((int)((new HTuple((new HTuple(hv_i_WireArea.TupleLength())).TupleLess(
                1))).TupleOr(new HTuple(((hv_i_WireArea.TupleSelect(0))).TupleLess(
                1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_WireArea must be one integer greater than 0 at least";
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_WirePieces.Dispose();
                ho_Single.Dispose();
                ho_SelectedRegions.Dispose();
                ho_WireUnion.Dispose();
                skeleton.Dispose();
                lines.Dispose();
                lines_coalig.Dispose();
                return;
            }
            // Threshold keeps pixels whose gray value lies between these two bounds, both
            // included.
            ThreshMin = hv_i_ThreshGray[0];
            ThreshMax = hv_i_ThreshGray[1];
            ho_ImageReduced.Dispose();
            // The threshold is limited to the inspection region, so bright or dark structures
            // outside it never reach the blob filtering.
            HOperatorSet.ReduceDomain(ho_i_Image, ho_i_InspectReg, out ho_ImageReduced);
            ho_Regions.Dispose();
            HOperatorSet.Threshold(ho_ImageReduced, out ho_Regions, ThreshMin, ThreshMax);
            if ((int)(new HTuple(hv_i_ClosingSize.TupleNotEqual(0))) != 0)
            {
                ho_RegionOpening.Dispose();
                // The radius is half of hv_i_ClosingSize; with integer input, 5 gives 2, and 1
                // gives 0, raised to 0.5, the smallest radius the operators take. Opening runs
                // first to drop specks thinner than the radius. Closing then bridges gaps of
                // similar size, so swapping the two steps would let the specks be joined to the
                // wire.
                HOperatorSet.OpeningCircle(ho_Regions, out ho_RegionOpening, (hv_i_ClosingSize / 2).TupleMax2(0.5));
                ho_RegionClosing.Dispose();
                HOperatorSet.ClosingCircle(ho_RegionOpening, out ho_RegionClosing, (hv_i_ClosingSize / 2).TupleMax2(0.5));
            }
            else
            {
                // This branch passes the raw threshold regions on without morphology.
                ho_RegionClosing.Dispose();
                ho_RegionClosing = ho_Regions.CopyObj(1, -1);
            }
            ho_ConnectedRegions.Dispose();
            // The threshold result is split into separate blobs, so each blob can be filtered by
            // its own size.
            HOperatorSet.Connection(ho_RegionClosing, out ho_ConnectedRegions);
            ho_WirePieces.Dispose();
            // All three conditions must hold: blob width within the i_WireLenth range with its
            // minimum lowered by 2, height within the i_WireWideth range, and area within the
            // i_WireArea range. For example, i_WireLenth {50, 400} accepts widths from 48 to 400.
            HOperatorSet.SelectShape(ho_ConnectedRegions, out ho_WirePieces, (((new HTuple("width")).TupleConcat(
                "height")).TupleConcat("area")), "and", ((((hv_i_WireLenth.TupleSelect(
                0)) - 2)).TupleConcat(hv_i_WireWideth.TupleSelect(0))).TupleConcat(hv_i_WireArea.TupleSelect(
                0)), ((hv_i_WireLenth.TupleSelect(1))).TupleConcat(hv_i_WireWideth.TupleSelect(
                1)).TupleConcat(hv_i_WireArea.TupleSelect(1)));
            ho_Single.Dispose();
            // The kept pieces are merged into one region, so the following area test checks their
            // total area and not each piece alone.
            HOperatorSet.Union1(ho_WirePieces, out ho_Single);
            ho_SelectedRegions.Dispose();
            // The same i_WireArea range is used again, now on the merged area. For example, with a
            // range {100, 1000}, two pieces of 600 each pass one by one, but their sum of 1200
            // fails here.
            HOperatorSet.SelectShape(ho_Single, out ho_SelectedRegions, "area", "and", hv_i_WireArea.TupleSelect(0), hv_i_WireArea.TupleSelect(
                1));
            HOperatorSet.CountObj(ho_SelectedRegions, out WireSegments);
            // No surviving region means no piece, or no merged total, fitted the size limits. The
            // output stays empty.
            if ((int)(new HTuple(WireSegments.TupleLess(1))) != 0)
            {
                hv_o_ErrCode = 1;
                hv_o_ErrStr = "broken Wire";

                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_WirePieces.Dispose();
                ho_Single.Dispose();
                ho_SelectedRegions.Dispose();
                ho_WireUnion.Dispose();
                skeleton.Dispose();
                lines.Dispose();
                lines_coalig.Dispose();

                return;
            }

            ho_WireUnion.Dispose();
            // The selected region is merged once more before skeletonizing, so a single region
            // goes into Skeleton.
            HOperatorSet.Union1(ho_SelectedRegions, out ho_WireUnion);
            skeleton.Dispose();
            // The skeleton thins the wire region to a one-pixel-wide centre line, which is what
            // the contours follow.
            HOperatorSet.Skeleton(ho_WireUnion, out skeleton);
            lines.Dispose();
            // The skeleton pixels become XLD contours, with a minimum length of 1 and the "filter"
            // mode.
            HOperatorSet.GenContoursSkeletonXld(skeleton, out lines, 1, "filter");
            lines_coalig.Dispose();
            // Skeleton pieces whose end points are close are joined into longer contours. 30 is
            // the absolute distance limit in pixels and 2 the relative one, and contour attributes
            // are kept.
            HOperatorSet.UnionAdjacentContoursXld(lines, out lines_coalig, 30, 2, "attr_keep");
            ho_o_WireSeg.Dispose();
            // Each contour point is smoothed using a window of 21 neighbouring points, which
            // removes the pixel stair-steps left by the skeleton.
            HOperatorSet.SmoothContoursXld(lines_coalig, out ho_o_WireSeg, 21);
            // Success is reported only after the contours have been written to the output.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "Wire is OK";

            // The intermediate objects are released, and only ho_o_WireSeg stays alive for the
            // caller.
            ho_ImageReduced.Dispose();
            ho_Regions.Dispose();
            ho_RegionClosing.Dispose();
            ho_RegionOpening.Dispose();
            ho_ConnectedRegions.Dispose();
            ho_WirePieces.Dispose();
            ho_Single.Dispose();
            ho_SelectedRegions.Dispose();
            ho_WireUnion.Dispose();
            skeleton.Dispose();
            lines.Dispose();
            lines_coalig.Dispose();

            return;
        }


    }
}
