/*
 * Refines bond positions in an image by matching an NCC model inside an inspection region and
 * scoring each match. The score compares the gray-value histogram under a bond-sized circle or
 * ellipse with the same histogram taken from the model image, and only matches above a minimum
 * score are kept. The kept candidates are ordered by score, cut down to the requested bond count
 * through HTV_Select_BestReg, and then sorted along a direction set by the start angle. Results
 * are row and column tuples, one bond shape per position in BondContour, and an error code: 0 on
 * success, 1 when too few bonds were located, -1 when matching fails.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// BondSize with one value means a circle of that radius, and two values mean ellipse
        /// radii. A negative AddNum makes the matcher receive a match count of 0; otherwise it asks
        /// for BondNum + AddNum matches. MinHistScore is a strict lower bound on the histogram
        /// similarity.
        /// </summary>
        public static void HTV_Bond_Location_Refine(HObject ho_i_Image, HObject ho_i_ModelImage, HObject ho_i_BondInspectReg, out HObject ho_o_BondContour, HTuple hv_i_BondNum, HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_Score, HTuple hv_i_OverLap, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, HTuple hv_i_BondSize, HTuple hv_i_AddNum, HTuple hv_i_MinHistScore, out HTuple hv_o_BondRows, out HTuple hv_o_BondCols, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            HObject ho_ModelCircle = null, ho_BondReg;
            HObject ho_SingleReg = null, ho_SelectReg, ho_BondRegOut = null;
            HObject ho_BestReg = null, ho_tmpReg = null, ho_SearchReg = null;
            HObject ho_BlankReg, ho_BondShape = null;

            HTuple hv_fid_rows, hv_fid_cols;
            HTuple hv_Model_Radius = new HTuple(), hv_MatchNum = new HTuple();
            HTuple hv_HistBinNum, hv_ModelHisto, hv_BinSize;
            HTuple hv_Area, hv_RowModel, hv_ColModel;
            HTuple hv_MatchPos, hv_MatchScore, hv_MatchErrCode, hv_MatchErrStr;
            HTuple hv_RowC, hv_ColC, hv_Phi, hv_i;
            HTuple hv_Row1 = new HTuple(), hv_Col1 = new HTuple();
            HTuple hv_Angle1 = new HTuple(), hv_TolScores;
            HTuple hv_CandHisto = new HTuple(), hv_CandBinSize = new HTuple();
            HTuple hv_CandHistoNorm = new HTuple(), hv_SqrtProducts = new HTuple();
            HTuple hv_metric = new HTuple(), hv_Index;
            HTuple hv_SelectScores, hv_BondRowBetter, hv_BondColBetter, hv_BondAngleBetter;
            HTuple hv_CandNum, hv_bestRow = new HTuple(), hv_bestCol = new HTuple();
            HTuple hv_bestAngle = new HTuple(), hv_BestPose = new HTuple();
            HTuple hv_RestScores = new HTuple(), hv_RestRows = new HTuple();
            HTuple hv_RestCols = new HTuple(), hv_RestAngles = new HTuple();
            HTuple hv_ctrl_Locate_Num, hv_LocFail = new HTuple();
            HTuple hv_SortAngle = new HTuple(), hv_HomMat2DIdentity = new HTuple();
            HTuple hv_HomMat2DRotate = new HTuple(), hv_unsortedX = new HTuple();
            HTuple hv_unsortedY = new HTuple(), hv_xSorted_indices = new HTuple();
            HTuple hv_Norder = new HTuple(), hv_BondAngle_new = new HTuple();
            HTuple hv_N, hv_R1 = new HTuple(), hv_C1 = new HTuple();
            HTuple hv_Bond_Radius = new HTuple(), hv_MinorRadius = new HTuple();
            HTuple hv_MajoRadius = new HTuple();
            HTuple hv_Kept = new HTuple();

            // Every object is created empty up front, so the Dispose calls on each exit path,
            // including the catch block, act on valid objects even when later steps never ran.
            HOperatorSet.GenEmptyObj(out ho_o_BondContour);
            HOperatorSet.GenEmptyObj(out ho_ModelCircle);
            HOperatorSet.GenEmptyObj(out ho_BondReg);
            HOperatorSet.GenEmptyObj(out ho_SingleReg);
            HOperatorSet.GenEmptyObj(out ho_SelectReg);
            HOperatorSet.GenEmptyObj(out ho_BondRegOut);
            HOperatorSet.GenEmptyObj(out ho_BestReg);
            HOperatorSet.GenEmptyObj(out ho_tmpReg);
            HOperatorSet.GenEmptyObj(out ho_SearchReg);
            HOperatorSet.GenEmptyObj(out ho_BlankReg);
            HOperatorSet.GenEmptyObj(out ho_BondShape);

            try
            {
                ho_o_BondContour.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_BondContour);

                // -2 is only a placeholder, and every normal return overwrites it with -1, 1 or 0.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                hv_o_BondRows = new HTuple();
                hv_o_BondCols = new HTuple();

                // The model origin is negated to place the reference shape in the model image.
                // This assumes ModelID is an NCC model handle, even though ModelType is passed
                // separately to the matcher.
                HOperatorSet.GetNccModelOrigin(hv_i_ModelID, out hv_fid_rows, out hv_fid_cols);

                // Fewer than two size values selects a circle, and two or more select an
                // axis-aligned ellipse built from the first two values in the order given.
                if ((int)new HTuple(new HTuple(hv_i_BondSize.TupleLength()).TupleLess((new HTuple(2)))) != 0)
                {
                    hv_Model_Radius = (new HTuple(hv_i_BondSize[0]));
                    ho_ModelCircle.Dispose();
                    HOperatorSet.GenCircle(out ho_ModelCircle, -hv_fid_rows, -hv_fid_cols, hv_Model_Radius);
                }
                else
                {
                    // In the ellipse case Model_Radius is the sum of both radii. Candidate
                    // ellipses use the two sizes directly, not this sum.
                    hv_Model_Radius = hv_i_BondSize.TupleSelect(0) + hv_i_BondSize.TupleSelect(1);
                    ho_ModelCircle.Dispose();
                    HOperatorSet.GenEllipse(out ho_ModelCircle, -hv_fid_rows, -hv_fid_cols, 0, hv_i_BondSize.TupleSelect(0), hv_i_BondSize.TupleSelect(1));
                }

                // The same 64-bin layout over gray values 0 to 255 is used for the model and for
                // every candidate, which is what makes the bin-by-bin comparison below valid.
                hv_HistBinNum = 64;
                HOperatorSet.GrayHistoRange(ho_ModelCircle, ho_i_ModelImage, 0, 255, hv_HistBinNum, out hv_ModelHisto, out hv_BinSize);
                HOperatorSet.AreaCenter(ho_ModelCircle, out hv_Area, out hv_RowModel, out hv_ColModel);
                // Multiplying by 1.00 makes the area a real number. Without it, TupleDiv of two
                // integer tuples would do integer division and zero out almost every bin. For a
                // byte image the model histogram then sums to 1.
                hv_Area = hv_Area * 1.00;
                HOperatorSet.TupleDiv(hv_ModelHisto, hv_Area, out hv_ModelHisto);

                if ((int)new HTuple(hv_i_AddNum.TupleLess((new HTuple(0)))) != 0)
                {
                    hv_MatchNum = 0;
                }
                else
                {
                    hv_MatchNum = hv_i_BondNum + hv_i_AddNum;
                }

                HTV_Loc_Match_All(ho_i_Image, ho_i_BondInspectReg, hv_i_ModelType, hv_i_ModelID,
                    hv_i_Score, hv_i_AngleStart, hv_i_AngleExt, hv_MatchNum, hv_i_OverLap,
                    out hv_MatchPos, out hv_MatchScore, out hv_MatchErrCode, out hv_MatchErrStr);

                // A negative matcher error aborts before any positions are produced, so the row
                // and column outputs stay empty and the matcher's message is passed through.
                if ((int)new HTuple(hv_MatchErrCode.TupleLess(0)) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = hv_MatchErrStr.Clone();
                    ho_ModelCircle.Dispose(); ho_BondReg.Dispose(); ho_SingleReg.Dispose();
                    ho_SelectReg.Dispose(); ho_BondRegOut.Dispose(); ho_BestReg.Dispose();
                    ho_tmpReg.Dispose(); ho_SearchReg.Dispose(); ho_BlankReg.Dispose();
                    ho_BondShape.Dispose();
                    return;
                }

                hv_RowC = new HTuple();
                hv_ColC = new HTuple();
                hv_Phi = new HTuple();
                // MatchPos is a flat tuple of row, column, angle triples. For example, 9 values
                // give 3 matches and the loop runs i = 0, 1, 2.
                HTuple end_val190 = new HTuple(hv_MatchPos.TupleLength()) / 3 - 1;
                hv_i = 0;
                while ((int)(new HTuple(hv_i.TupleLessEqual(end_val190))) != 0)
                {
                    hv_Row1 = hv_MatchPos.TupleSelect(3 * hv_i);
                    hv_Col1 = hv_MatchPos.TupleSelect((3 * hv_i) + 1);
                    hv_Angle1 = hv_MatchPos.TupleSelect((3 * hv_i) + 2);
                    hv_RowC = hv_RowC.TupleConcat(hv_Row1);
                    hv_ColC = hv_ColC.TupleConcat(hv_Col1);
                    hv_Phi = hv_Phi.TupleConcat(hv_Angle1);
                    hv_i = (hv_i + 1).TupleInt();
                }
                // RowC and ColC are replaced by the arranged positions from HTV_Arrange_Pos before
                // the candidate shapes are built from them.
                HTV_Arrange_Pos(hv_i_ModelID, hv_i_ModelType, hv_RowC, hv_ColC, hv_Phi, out hv_RowC, out hv_ColC);

                hv_TolScores = new HTuple();
                ho_BondReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_BondReg);
                // Each match yields exactly one region in BondReg, in loop order, so match i is
                // object i + 1 there. This holds even when the match is dropped by the score test.
                for (hv_i = 0; (int)new HTuple(hv_i.TupleLessEqual(new HTuple(hv_MatchScore.TupleLength()) - 1)) != 0; hv_i = (hv_i + 1).TupleInt())
                {
                    if ((int)new HTuple(new HTuple(hv_i_BondSize.TupleLength()).TupleLess(2)) != 0)
                    {
                        ho_SingleReg.Dispose();
                        HOperatorSet.GenCircle(out ho_SingleReg, hv_RowC.TupleSelect(hv_i), hv_ColC.TupleSelect(hv_i), hv_Model_Radius);
                    }
                    else
                    {
                        ho_SingleReg.Dispose();
                        HOperatorSet.GenEllipse(out ho_SingleReg, hv_RowC.TupleSelect(hv_i), hv_ColC.TupleSelect(hv_i), hv_Phi.TupleSelect(hv_i), hv_i_BondSize.TupleSelect(0), hv_i_BondSize.TupleSelect(1));
                    }
                    {
                        HObject intersectTmp;
                        // The shape is clipped to the inspection region, so pixels outside it
                        // never contribute to the candidate histogram.
                        HOperatorSet.Intersection(ho_SingleReg, ho_i_BondInspectReg, out intersectTmp);
                        ho_SingleReg.Dispose();
                        ho_SingleReg = intersectTmp;
                    }
                    {
                        HObject concatTmp;
                        HOperatorSet.ConcatObj(ho_BondReg, ho_SingleReg, out concatTmp);
                        ho_BondReg.Dispose();
                        ho_BondReg = concatTmp;
                    }
                    HOperatorSet.GrayHistoRange(ho_SingleReg, ho_i_Image, 0, 255, hv_HistBinNum,
                        out hv_CandHisto, out hv_CandBinSize);
                    // The candidate histogram is divided by the model area, not by its own clipped
                    // area, so clipping lowers the score. If half the pixels are cut away but keep
                    // the model's distribution, every bin becomes half the model's and the metric
                    // drops to sqrt(0.5), about 0.71.
                    HOperatorSet.TupleDiv(hv_CandHisto, hv_Area, out hv_CandHistoNorm);
                    // The sum of sqrt(p*q) over bins is the Bhattacharyya coefficient. It is 1 for
                    // identical normalized histograms and 0 when no bin overlaps.
                    hv_SqrtProducts = (hv_ModelHisto * hv_CandHistoNorm).TupleSqrt();
                    HOperatorSet.TupleSum(hv_SqrtProducts, out hv_metric);
                    // Kept records which match each surviving score belongs to, so TolScores and
                    // Kept stay aligned index by index.
                    if ((int)new HTuple(hv_metric.TupleGreater(hv_i_MinHistScore)) != 0)
                    {
                        hv_TolScores = hv_TolScores.TupleConcat(hv_metric);
                        hv_Kept = hv_Kept.TupleConcat(hv_i);
                    }
                }

                // TupleSortIndex sorts ascending and TupleInverse reverses it, so Index lists the
                // surviving scores from highest to lowest.
                HOperatorSet.TupleSortIndex(hv_TolScores, out hv_Index);
                HOperatorSet.TupleInverse(hv_Index, out hv_Index);

                ho_SelectReg.Dispose();
                // Kept holds 0-based positions while SelectObj counts from 1. With Kept = [0,2,3]
                // and scores [0.7,0.9,0.8], Index is [1,2,0], the chosen matches are [2,3,0], and
                // objects 3, 4 and 1 are selected with scores [0.9,0.8,0.7].
                HOperatorSet.SelectObj(ho_BondReg, out ho_SelectReg, hv_Kept.TupleSelect(hv_Index) + 1);
                HOperatorSet.TupleSelect(hv_TolScores, hv_Index, out hv_SelectScores);
                HOperatorSet.TupleSelect(hv_RowC, hv_Kept.TupleSelect(hv_Index), out hv_BondRowBetter);
                HOperatorSet.TupleSelect(hv_ColC, hv_Kept.TupleSelect(hv_Index), out hv_BondColBetter);
                HOperatorSet.TupleSelect(hv_Phi, hv_Kept.TupleSelect(hv_Index), out hv_BondAngleBetter);

                // CandNum counts the candidates that passed the histogram test, which can be more
                // or fewer than BondNum.
                hv_CandNum = new HTuple(hv_Index.TupleLength());
                if ((int)new HTuple(hv_CandNum.TupleGreater(1)) != 0)
                {
                    ho_BondRegOut.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_BondRegOut);
                    hv_bestRow = new HTuple();
                    hv_bestCol = new HTuple();
                    hv_bestAngle = new HTuple();

                    // One bond is picked per round, BondNum rounds in all, and each round works
                    // only on the candidates left over from the previous one.
                    HTuple end_val275 = hv_i_BondNum - 1;
                    HTuple step_val275 = 1;
                    for (hv_i = 0; hv_i.Continue(end_val275, step_val275); hv_i = hv_i.TupleAdd(step_val275))
                    {
                        ho_BestReg.Dispose();
                        ho_tmpReg.Dispose();
                        // HTV_Select_BestReg returns the chosen region and its pose (row, column,
                        // angle), plus the remaining regions and their scores and poses. Those
                        // remaining candidates become the working set for the next round.
                        HTV_Select_BestReg(ho_SelectReg, out ho_BestReg, out ho_tmpReg, hv_CandNum,
                            hv_SelectScores, hv_BondRowBetter, hv_BondColBetter, hv_BondAngleBetter,
                            out hv_BestPose, out hv_RestScores, out hv_RestRows, out hv_RestCols, out hv_RestAngles);

                        {
                            HObject concatTmp;
                            HOperatorSet.ConcatObj(ho_BondRegOut, ho_BestReg, out concatTmp);
                            ho_BondRegOut.Dispose();
                            ho_BondRegOut = concatTmp;
                        }

                        hv_bestRow = hv_bestRow.TupleConcat(hv_BestPose.TupleSelect(0));
                        hv_bestCol = hv_bestCol.TupleConcat(hv_BestPose.TupleSelect(1));
                        hv_bestAngle = hv_bestAngle.TupleConcat(hv_BestPose.TupleSelect(2));

                        ho_SearchReg.Dispose();
                        HOperatorSet.GenCircle(out ho_SearchReg, hv_BestPose.TupleSelect(0), hv_BestPose.TupleSelect(1), hv_Model_Radius);

                        ho_SelectReg.Dispose();
                        // A full copy is taken because tmpReg is disposed at the start of the next
                        // round. Without the copy, SelectReg would refer to a released object.
                        ho_SelectReg = ho_tmpReg.CopyObj(1, -1);
                        hv_BondRowBetter = hv_RestRows.Clone();
                        hv_BondColBetter = hv_RestCols.Clone();
                        hv_BondAngleBetter = hv_RestAngles.Clone();
                        hv_SelectScores = hv_RestScores.Clone();
                        hv_CandNum = new HTuple(hv_RestScores.TupleLength());
                    }
                }
                else
                {
                    // With zero or one surviving candidate, no selection rounds run, and the
                    // candidate, if any, is used as the result directly.
                    ho_BondRegOut.Dispose();
                    ho_BondRegOut = ho_SelectReg.CopyObj(1, -1);
                    hv_bestRow = hv_BondRowBetter.Clone();
                    hv_bestCol = hv_BondColBetter.Clone();
                    hv_bestAngle = hv_BondAngleBetter.Clone();
                }

                // A count below BondNum flags a locate failure. The positions found are still
                // sorted, returned and drawn, and only the final error code differs.
                HOperatorSet.CountObj(ho_BondRegOut, out hv_ctrl_Locate_Num);
                if ((int)new HTuple(hv_ctrl_Locate_Num.TupleLess(hv_i_BondNum)) != 0)
                {
                    hv_LocFail = 1;
                    hv_RowC = hv_bestRow.Clone();
                    hv_ColC = hv_bestCol.Clone();
                    hv_Phi = hv_bestAngle.Clone();

                    // Points are rotated by -AngleStart about the image origin and ordered by
                    // their transformed row, taken from the first output of AffineTransPoint2d, in
                    // descending order because of the inverse. With AngleStart 0 and rows
                    // [100,300,200], the order becomes [300,200,100].
                    if ((int)new HTuple(new HTuple(hv_RowC.TupleLength()).TupleGreater(1)) != 0)
                    {
                        hv_SortAngle = hv_i_AngleStart.Clone();
                        HOperatorSet.HomMat2dIdentity(out hv_HomMat2DIdentity);
                        HOperatorSet.HomMat2dRotate(hv_HomMat2DIdentity, -hv_SortAngle, 0, 0, out hv_HomMat2DRotate);
                        HOperatorSet.AffineTransPoint2d(hv_HomMat2DRotate, hv_RowC, hv_ColC, out hv_unsortedX, out hv_unsortedY);
                        HOperatorSet.TupleSortIndex(hv_unsortedX, out hv_xSorted_indices);
                        HOperatorSet.TupleInverse(hv_xSorted_indices, out hv_Norder);
                        hv_RowC = hv_RowC.TupleSelect(hv_Norder);
                        hv_ColC = hv_ColC.TupleSelect(hv_Norder);
                        hv_Phi = hv_Phi.TupleSelect(hv_Norder);
                    }
                    hv_o_BondRows = hv_o_BondRows.TupleConcat(hv_RowC);
                    hv_o_BondCols = hv_o_BondCols.TupleConcat(hv_ColC);

                    hv_BondAngle_new = hv_BondAngle_new.TupleConcat(hv_Phi);
                }
                else
                {
                    hv_LocFail = 0;
                    hv_RowC = hv_bestRow.Clone();
                    hv_ColC = hv_bestCol.Clone();
                    hv_Phi = hv_bestAngle.Clone();

                    // This is the same ordering as in the failure branch, so results are laid out
                    // identically whether or not every bond was found.
                    if ((int)new HTuple(new HTuple(hv_RowC.TupleLength()).TupleGreater(1)) != 0)
                    {
                        hv_SortAngle = hv_i_AngleStart.Clone();
                        HOperatorSet.HomMat2dIdentity(out hv_HomMat2DIdentity);
                        HOperatorSet.HomMat2dRotate(hv_HomMat2DIdentity, -hv_SortAngle, 0, 0, out hv_HomMat2DRotate);
                        HOperatorSet.AffineTransPoint2d(hv_HomMat2DRotate, hv_RowC, hv_ColC, out hv_unsortedX, out hv_unsortedY);
                        HOperatorSet.TupleSortIndex(hv_unsortedX, out hv_xSorted_indices);
                        HOperatorSet.TupleInverse(hv_xSorted_indices, out hv_Norder);
                        hv_RowC = hv_RowC.TupleSelect(hv_Norder);
                        hv_ColC = hv_ColC.TupleSelect(hv_Norder);
                        hv_Phi = hv_Phi.TupleSelect(hv_Norder);
                    }

                    hv_o_BondRows = hv_o_BondRows.TupleConcat(hv_RowC);
                    hv_o_BondCols = hv_o_BondCols.TupleConcat(hv_ColC);

                    hv_BondAngle_new = hv_BondAngle_new.TupleConcat(hv_Phi);
                }

                // N follows the number of returned positions, not BondNum, so BondContour always
                // has one object per returned row and column.
                hv_N = new HTuple(hv_o_BondRows.TupleLength());
                ho_BlankReg.Dispose();
                // BlankReg is an empty region that stands in for a shape with no area, keeping
                // BondContour aligned with the position tuples.
                HOperatorSet.GenEmptyRegion(out ho_BlankReg);

                HTuple end_val= hv_N- 1;
                HTuple step_val = 1;
                for (hv_i = 0; hv_i.Continue(end_val, step_val); hv_i = hv_i.TupleAdd(step_val))
                {
                    hv_R1 = hv_o_BondRows.TupleSelect(hv_i);
                    hv_C1 = hv_o_BondCols.TupleSelect(hv_i);

                    if ((int)new HTuple(new HTuple(hv_i_BondSize.TupleLength()).TupleLess(2)) != 0)
                    {
                        // A negative row or column gets a zero radius, which leads to the empty
                        // placeholder below instead of a drawn circle.
                        if ((int)(new HTuple(hv_R1.TupleLess(0)).TupleOr(new HTuple(hv_C1.TupleLess(0)))) != 0)
                        {
                            hv_Bond_Radius = 0;
                        }
                        else
                        {
                            hv_Bond_Radius = (new HTuple(hv_i_BondSize[0]));
                        }
                        ho_BondShape.Dispose();
                        HOperatorSet.GenCircle(out ho_BondShape, hv_o_BondRows.TupleSelect(hv_i), hv_o_BondCols.TupleSelect(hv_i), hv_Bond_Radius);
                    }
                    else
                    {
                        // As with circles, a negative coordinate zeroes both radii so that the
                        // position is represented by the empty placeholder.
                        if ((int)(new HTuple(hv_R1.TupleLess(0)).TupleOr(new HTuple(hv_C1.TupleLess(0)))) != 0)
                        {
                            hv_MinorRadius = 0;
                            hv_MajoRadius = 0;
                        }
                        else
                        {
                            // The larger size becomes the major radius, whatever order BondSize
                            // lists them in. The orientation comes from the sorted angles in
                            // BondAngle_new.
                            if ((int)new HTuple(hv_i_BondSize.TupleSelect(0).TupleGreater(hv_i_BondSize.TupleSelect(1))) != 0)
                            {
                                hv_MajoRadius = (new HTuple(hv_i_BondSize[0]));
                                hv_MinorRadius = (new HTuple(hv_i_BondSize[1]));
                            }
                            else
                            {
                                hv_MajoRadius = (new HTuple(hv_i_BondSize[1]));
                                hv_MinorRadius = (new HTuple(hv_i_BondSize[0]));
                            }
                        }
                        ho_BondShape.Dispose();
                        HOperatorSet.GenEllipse(out ho_BondShape, hv_o_BondRows.TupleSelect(hv_i), hv_o_BondCols.TupleSelect(hv_i), hv_BondAngle_new.TupleSelect(hv_i), hv_MajoRadius, hv_MinorRadius);
                    }

                    HOperatorSet.AreaCenter(ho_BondShape, out hv_Area, out hv_Row1, out hv_Col1);
                    // A zero-area shape is replaced by BlankReg, so the object index in
                    // BondContour still matches the index into BondRows and BondCols.
                    if ((int)new HTuple(hv_Area.TupleEqual(0)) != 0)
                    {
                        HObject concatTmp;
                        HOperatorSet.ConcatObj(ho_o_BondContour, ho_BlankReg, out concatTmp);
                        ho_o_BondContour.Dispose();
                        ho_o_BondContour = concatTmp;
                    }
                    else
                    {
                        HObject concatTmp;
                        HOperatorSet.ConcatObj(ho_o_BondContour, ho_BondShape, out concatTmp);
                        ho_o_BondContour.Dispose();
                        ho_o_BondContour = concatTmp;
                    }
                }

                // Error code 1 is returned after the outputs have been filled, so callers get
                // partial positions and contours along with the failure message.
                if ((int)new HTuple(hv_LocFail.TupleGreater(0)) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Fail to Locate one or more bond";
                    ho_ModelCircle.Dispose(); ho_BondReg.Dispose(); ho_SingleReg.Dispose();
                    ho_SelectReg.Dispose(); ho_BondRegOut.Dispose(); ho_BestReg.Dispose();
                    ho_tmpReg.Dispose(); ho_SearchReg.Dispose(); ho_BlankReg.Dispose();
                    ho_BondShape.Dispose();
                    return;
                }

                // Success is reported only when the selection produced at least BondNum regions.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Bond Location success";

                ho_ModelCircle.Dispose(); ho_BondReg.Dispose(); ho_SingleReg.Dispose();
                ho_SelectReg.Dispose(); ho_BondRegOut.Dispose(); ho_BestReg.Dispose();
                ho_tmpReg.Dispose(); ho_SearchReg.Dispose(); ho_BlankReg.Dispose();
                ho_BondShape.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Local objects are released before the HALCON exception is rethrown to the
                // caller. The output contour is left as it was when the exception occurred.
                ho_ModelCircle.Dispose(); ho_BondReg.Dispose(); ho_SingleReg.Dispose();
                ho_SelectReg.Dispose(); ho_BondRegOut.Dispose(); ho_BestReg.Dispose();
                ho_tmpReg.Dispose(); ho_SearchReg.Dispose(); ho_BlankReg.Dispose();
                ho_BondShape.Dispose();
                throw HDevExpDefaultException;
            }
        }
    }
}
