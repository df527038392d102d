/*
 * Locates bonds in an image with HALCON template matching and turns the matches into regions.
 * HTV_Loc_Match_All checks its inputs, limits the image to a search region and runs NCC or shape
 * matching, returning each match as a row, column, angle triple in one flat tuple.
 * HTV_Select_BestReg keeps the first of a sorted list of match regions and collects the others
 * that do not touch it. HTV_Bond_Location calls HTV_Loc_Match, unpacks its triples, reorders the
 * bonds, and builds one circle or ellipse per bond. Status is returned through an error code and
 * message rather than exceptions: -1 for failure, 0 for success and 1 for partial bond location.
 * HALCON exceptions are rethrown after local iconic objects are released.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Searches one model in the search region and returns every match found. Each input is
        /// checked in turn, and the first check that fails returns -1 with a message naming the
        /// parameter. Valid calls reach the matcher chosen by hv_i_ModelType. HALCON errors raised
        /// by the operators are not turned into error codes; they propagate to the caller.
        /// </summary>
        public static void HTV_Loc_Match_All(HObject ho_i_Image, HObject ho_i_SearchReg, HTuple hv_i_ModelType, 
          HTuple hv_i_ModelID, HTuple hv_i_MinScore, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, 
          HTuple hv_i_MatchNum, HTuple hv_i_MaxOverlap, out HTuple hv_o_LocPara, out HTuple 
          hv_o_Score, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local iconic variables 

            HObject ho_ImageReduced;

            // Local control variables 

            HTuple hv_RregNum = null, hv_MatchIdx = new HTuple();
            HTuple hv_Rows = new HTuple(), hv_Cols = new HTuple(), hv_Angles = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            // These are set before the try block, so every early return leaves the location and
            // score outputs as empty tuples.
            hv_o_LocPara = new HTuple();
            hv_o_Score = new HTuple();
            try
            {
                //This procedure is designed for searching model in given image
                //and search region, and return all matched location

                //input parameters:
                //ho_i_Image: input image to be searched
                //ho_i_SearchReg: input search region, must within image
                //hv_i_ModelType: input model type, please make sure the model type is correct,correspond to parameter hv_i_ModelID
                //                value: ncc, shape
                //hv_i_ModelID: input model id
                //hv_i_MinScore: input minimum acceptable score
                //hv_i_AngleStart: input matching angle start
                //hv_i_AngleExt: input matching angle extent
                //hv_i_MatchNum: input number of matches
                //hv_i_MaxOverlap: input maximum overlap
                //output parameters:
                //hv_o_LocPara: output matched location parameters: [hv_Row1,hv_Col1,hv_Angle1...]
                //hv_o_Score: output matched score
                //hv_o_ErrCode: output error code, 0 if success, otherwise -1 will be return
                //hv_o_ErrStr: output error strings, the reason for location failing

                hv_o_ErrCode = -2;
                // -2 only marks the checks in progress; each return below replaces it with -1 or
                // 0.
                hv_o_ErrStr = "initializing";
                // An image object tuple with no objects fails here. The search region below must
                // also hold at least one object.
                HOperatorSet.CountObj(ho_i_Image, out hv_RregNum);
                if ((int)(new HTuple(hv_RregNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is null";
                    ho_ImageReduced.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_SearchReg, out hv_RregNum);
                if ((int)(new HTuple(hv_RregNum.TupleLess(1))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "search region is empty";
                    ho_ImageReduced.Dispose();

                    return;
                }
                // Only presence is checked for the model type here; its value is tested after the
                // domain is reduced, where anything other than "ncc" or "shape" ends in the
                // unsupported branch.
                if ((int)(new HTuple(new HTuple(hv_i_ModelType.TupleLength()).TupleEqual(
                    0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ModelType is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }
                // The model ID must be present and not negative.
                if ((int)((new HTuple(new HTuple(hv_i_ModelID.TupleLength()).TupleEqual(
                    0))).TupleOr(new HTuple(hv_i_ModelID.TupleLess(0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ModelID is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }
                // The minimum score must lie in [0,1]. For example, 0.7 passes and 1.2 fails, and
                // the overlap check below uses the same range.
                if ((int)((((new HTuple(new HTuple(hv_i_MinScore.TupleLength()).TupleEqual(
                    0))).TupleOr(new HTuple(hv_i_MinScore.TupleLess(0))))).TupleOr(new HTuple(hv_i_MinScore.TupleGreater(
                    1)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_MinScore is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }
                if ((int)((((new HTuple(new HTuple(hv_i_MaxOverlap.TupleLength()).TupleEqual(
                    0))).TupleOr(new HTuple(hv_i_MaxOverlap.TupleLess(0))))).TupleOr(new HTuple(hv_i_MaxOverlap.TupleGreater(
                    1)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_MaxOverlap is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }
                // Both angle parameters are checked only for presence, so any value reaches the
                // matcher.
                if ((int)(new HTuple(new HTuple(hv_i_AngleStart.TupleLength()).TupleEqual(
                    0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_AngleStart is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }
                if ((int)(new HTuple(new HTuple(hv_i_AngleExt.TupleLength()).TupleEqual(
                    0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_AngleExt is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }
                // A match count of 0 passes this check, and HALCON's find operators read 0 as a
                // request for all matches.
                if ((int)((new HTuple(new HTuple(hv_i_MatchNum.TupleLength()).TupleEqual(
                    0))).TupleOr(new HTuple(hv_i_MatchNum.TupleLess(0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_MatchNum is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }
                ho_ImageReduced.Dispose();
                // Reducing the domain confines the search to the region, so the matcher only
                // considers positions inside ho_i_SearchReg.
                HOperatorSet.ReduceDomain(ho_i_Image, ho_i_SearchReg, out ho_ImageReduced);
                if ((int)(new HTuple(hv_i_ModelType.TupleEqual("ncc"))) != 0)
                {
                    // "true" requests subpixel positions, and NumLevels 0 tells HALCON to use the
                    // pyramid levels stored in the model.
                    HOperatorSet.FindNccModel(ho_ImageReduced, hv_i_ModelID, hv_i_AngleStart, hv_i_AngleExt,
                        hv_i_MinScore, hv_i_MatchNum, hv_i_MaxOverlap, "true", 0, out hv_Rows, out hv_Cols,
                        out hv_Angles, out hv_o_Score);
                }
                else if ((int)(new HTuple(hv_i_ModelType.TupleEqual("shape"))) != 0)
                {
                    // Shape matching refines positions by least squares and uses NumLevels 0 with
                    // greediness 0.9. In HALCON, a greediness near 1 searches faster but may miss
                    // matches.
                    HOperatorSet.FindShapeModel(ho_ImageReduced, hv_i_ModelID, hv_i_AngleStart, hv_i_AngleExt,
                        hv_i_MinScore, hv_i_MatchNum, hv_i_MaxOverlap, "least_squares", 0, 0.9, out hv_Rows,
                        out hv_Cols, out hv_Angles, out hv_o_Score);
                }
                else
                {
                    // The string compare is exact, so a value such as "NCC" lands here and returns
                    // -1.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "unsupported model type!";
                    ho_ImageReduced.Dispose();

                    return;
                }

                // The matcher's parallel tuples are packed into triples. For example, rows
                // [10,50], cols [20,60] and angles [0,0.1] become [10,20,0,50,60,0.1]. With no
                // match the loop is skipped, and the call still returns code 0 with empty score
                // and location tuples.
                for (hv_MatchIdx = 0; (int)hv_MatchIdx <= (int)((new HTuple(hv_o_Score.TupleLength()
                    )) - 1); hv_MatchIdx = (int)hv_MatchIdx + 1)
                {
                    if (hv_o_LocPara == null)
                        hv_o_LocPara = new HTuple();
                    hv_o_LocPara[(int)hv_MatchIdx * 3] = hv_Rows.TupleSelect(hv_MatchIdx);
                    if (hv_o_LocPara == null)
                        hv_o_LocPara = new HTuple();
                    hv_o_LocPara[(int)hv_MatchIdx * 3+1] = hv_Cols.TupleSelect(hv_MatchIdx);
                    if (hv_o_LocPara == null)
                        hv_o_LocPara = new HTuple();
                    hv_o_LocPara[(int)hv_MatchIdx * 3+2] = hv_Angles.TupleSelect(hv_MatchIdx);
                }
                // Success depends only on the matcher running, not on how many matches it found.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "model match successful";
                ho_ImageReduced.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // The reduced image is released before the HALCON error is rethrown.
                ho_ImageReduced.Dispose();

                throw HDevExpDefaultException;
            }
        }
        /// <summary>
        /// Splits regions sorted best-first into the first one and the others that share no pixel
        /// with it. The caller must keep hv_i_RegNum equal to the region count, with scores, rows,
        /// columns and angles index-aligned with the regions, and provide at least one entry. Both
        /// returned regions become the caller's to dispose.
        /// </summary>
        public static void HTV_Select_BestReg(HObject ho_i_SortRegs, out HObject ho_o_BestReg, 
    out HObject ho_o_OtherRegs, HTuple hv_i_RegNum, HTuple hv_i_Scores, HTuple hv_i_Rows, 
    HTuple hv_i_Cols, HTuple hv_i_Angles, out HTuple hv_o_BestLocPara, out HTuple hv_o_OtherScores, 
    out HTuple hv_o_OtherRows, out HTuple hv_o_OtherCols, out HTuple hv_o_OtherAngles)
        {



            // Local iconic variables 

            HObject ho_EmptyReg, ho_IthReg, ho_Intersection;

            // Local control variables 

            HTuple hv_i = null, hv_IsDisjointFlag = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_BestReg);
            HOperatorSet.GenEmptyObj(out ho_o_OtherRegs);
            HOperatorSet.GenEmptyObj(out ho_EmptyReg);
            HOperatorSet.GenEmptyObj(out ho_IthReg);
            HOperatorSet.GenEmptyObj(out ho_Intersection);
            try
            {
                //initialize output parameters
                hv_o_OtherScores = new HTuple();
                hv_o_OtherRows = new HTuple();
                hv_o_OtherCols = new HTuple();
                hv_o_OtherAngles = new HTuple();
                ho_o_OtherRegs.Dispose();
                // The others list starts empty, so only regions that pass the loop's test end up
                // in it.
                HOperatorSet.GenEmptyObj(out ho_o_OtherRegs);

                //generate empty region
                ho_EmptyReg.Dispose();
                // An empty region serves as the reference for the disjointness test in the loop.
                HOperatorSet.GenEmptyRegion(out ho_EmptyReg);

                //select best region
                ho_o_BestReg.Dispose();
                // SelectObj counts from 1, so index 1 is the first, best-sorted region, which
                // matches tuple index 0 below.
                HOperatorSet.SelectObj(ho_i_SortRegs, out ho_o_BestReg, 1);

                //extract output parameters for best region
                hv_o_BestLocPara = new HTuple();
                // The best location has the same [row, col, angle] layout as one triple from
                // HTV_Loc_Match_All.
                hv_o_BestLocPara = hv_o_BestLocPara.TupleConcat(hv_i_Rows.TupleSelect(0));
                hv_o_BestLocPara = hv_o_BestLocPara.TupleConcat(hv_i_Cols.TupleSelect(0));
                hv_o_BestLocPara = hv_o_BestLocPara.TupleConcat(hv_i_Angles.TupleSelect(0));

                //
                //check other matched regions, check if there's significantly
                //overlaps with best region, those significantly overlap ones
                //will be treated as a single one and will be ignored

                for (hv_i = 1; hv_i.Continue(hv_i_RegNum - 1, 1); hv_i = hv_i.TupleAdd(1))
                {
                    ho_IthReg.Dispose();
                    // SelectObj is 1-based and the tuples are 0-based, so pass i takes region i+1
                    // together with Scores[i], Rows[i], Cols[i] and Angles[i].
                    HOperatorSet.SelectObj(ho_i_SortRegs, out ho_IthReg, hv_i + 1);
                    ho_Intersection.Dispose();
                    HOperatorSet.Intersection(ho_o_BestReg, ho_IthReg, out ho_Intersection);
                    // The flag is 1 only when the intersection equals the empty region. A region
                    // sharing even one pixel with the best one is dropped. Candidates are compared
                    // with the best region only, so two kept regions may still overlap each other.
                    HOperatorSet.TestEqualObj(ho_Intersection, ho_EmptyReg, out hv_IsDisjointFlag);
                    if ((int)(new HTuple(hv_IsDisjointFlag.TupleEqual(1))) != 0)
                    {
                        // For example, with three regions where the second overlaps the best and
                        // the third does not, the outputs hold only Scores[2], Rows[2], Cols[2],
                        // Angles[2] and the third region.
                        hv_o_OtherScores = hv_o_OtherScores.TupleConcat(hv_i_Scores.TupleSelect(
                            hv_i));
                        hv_o_OtherRows = hv_o_OtherRows.TupleConcat(hv_i_Rows.TupleSelect(hv_i));
                        hv_o_OtherCols = hv_o_OtherCols.TupleConcat(hv_i_Cols.TupleSelect(hv_i));
                        hv_o_OtherAngles = hv_o_OtherAngles.TupleConcat(hv_i_Angles.TupleSelect(
                            hv_i));
                        {
                            HObject ExpTmpOutVar_0;
                            // ConcatObj returns a new object, so the old list is disposed and
                            // replaced to avoid leaking its handle.
                            HOperatorSet.ConcatObj(ho_o_OtherRegs, ho_IthReg, out ExpTmpOutVar_0
                                );
                            ho_o_OtherRegs.Dispose();
                            ho_o_OtherRegs = ExpTmpOutVar_0;
                        }
                    }
                }
                // Only the working objects are released; the best and other regions are handed
                // back to the caller.
                ho_EmptyReg.Dispose();
                ho_IthReg.Dispose();
                ho_Intersection.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_EmptyReg.Dispose();
                ho_IthReg.Dispose();
                ho_Intersection.Dispose();

                throw HDevExpDefaultException;
            }
        }
        /// <summary>
        /// Finds up to hv_i_BondNum bonds and returns their positions plus one region per bond. The
        /// matching is done by HTV_Loc_Match, and the sign of its error code selects the outcome. A
        /// negative code aborts with -1 and empty results. A positive code still returns every
        /// position found, but the final code is 1. A zero code gives 0.
        /// </summary>
        public static void HTV_Bond_Location(HObject ho_i_Image, HObject ho_i_BondInspectReg, 
            out HObject ho_o_BondContour, HTuple hv_i_BondNum, HTuple hv_i_ModelType, HTuple hv_i_ModelID, 
            HTuple hv_i_Score, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, HTuple hv_i_BondSize, 
            out HTuple hv_o_MatchScore, out HTuple hv_o_BondRows, out HTuple hv_o_BondCols, 
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {




            // Local iconic variables 

          HObject ho_EmptyReg, ho_BondReg;

          // Local control variables 

          HTuple hv_MatchLocPara = null, hv_MatchErrCode = null;
          HTuple hv_BondRows_T = null, hv_BondCols_T = null, hv_BondAngles_T = null;
          HTuple hv_BondAngles = null, hv_FailFlag = new HTuple();
          HTuple hv_i = new HTuple(), hv_Rows_T = new HTuple(), hv_Cols_T = new HTuple();
          HTuple hv_Angle_T = new HTuple(), hv_SortAngle = new HTuple();
          HTuple hv_HomMat2DIdentity = new HTuple(), hv_HomMat2DRotate = new HTuple();
          HTuple hv_TransRows = new HTuple(), hv_TransCols = new HTuple(), hv_SortIndx = new HTuple();
          HTuple hv_InverseSortIndx = new HTuple(), hv_Number = null, hv_i1 = null;
          HTuple hv_Bond_Radius = new HTuple(), hv_Bond_R1 = new HTuple(), hv_Bond_R2 = new HTuple();
          HTuple hv_Area = new HTuple(), hv_Row = new HTuple(), hv_Column = new HTuple();

          // Initialize local and output iconic variables 
          HOperatorSet.GenEmptyObj(out ho_o_BondContour);
          HOperatorSet.GenEmptyObj(out ho_EmptyReg);
          HOperatorSet.GenEmptyObj(out ho_BondReg);
          try
          {
            //This procedure is used to execute bond locating for all bonds 
            //in given image

            //input parameters:
            //ho_i_Image: input gray scale image for bond locating
            //ho_i_BondInspectReg: input inspection region for searching bond
            //hv_i_BondNum: input bond number for searching
            //hv_i_ModelType: input model type
            //hv_i_ModelID: input model id
            //hv_i_Score: input searching score threshold about one bond
            //hv_i_AngleStart: input searching angle start
            //hv_i_AngleExt: input searching angle extent
            //hv_i_BondSize: input bond size [radius] or [radius1,radius2]
            //output parameters:
            //hv_o_MatchScore: output searching score
            //hv_o_BondRows: bond location in row component
            //hv_o_BondCols: bond location in column component
            //hv_o_ErrCode: output error code, 0 if success, 1 if one or more bond is not located, -1 if matching fails
            //hv_o_ErrStr: failure cause, or a success message if location success
            ho_o_BondContour.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_BondContour);

            // Outputs start empty, so the -1 return below hands back empty rows, columns and
            // contour.
            hv_o_ErrCode = -2;
              hv_o_ErrStr = "initializing";
              hv_o_BondRows = new HTuple();
              hv_o_BondCols = new HTuple();
              hv_BondAngles = new HTuple();
              hv_o_MatchScore = new HTuple();
              // The bond count is passed as the number of matches to find. The returned location
              // tuple is read below as [row, col, angle] triples.
              HTV_Loc_Match(ho_i_Image, ho_i_BondInspectReg, hv_i_ModelType, hv_i_ModelID, hv_i_Score,
            hv_i_AngleStart, hv_i_AngleExt, hv_i_BondNum, out hv_MatchLocPara, out hv_o_MatchScore,
            out hv_MatchErrCode, out hv_o_ErrStr);
            // On failure the error string and score come straight from HTV_Loc_Match, and only the
            // code is changed to -1.
            if ((int)(new HTuple(hv_MatchErrCode.TupleLess(0))) != 0)
            {
              hv_o_ErrCode = -1;
              ho_EmptyReg.Dispose();
              ho_BondReg.Dispose();

              return;
            }
            hv_BondRows_T = new HTuple();
            hv_BondCols_T = new HTuple();
            hv_BondAngles_T = new HTuple();
            // A positive match code only sets FailFlag. The found bonds are still unpacked, sorted
            // and drawn, and the flag is turned into code 1 at the end.
            if ((int)(new HTuple(hv_MatchErrCode.TupleGreater(0))) != 0)
            {
              hv_FailFlag = 1;
              // The triples are split into three tuples. For example, [5,6,0.1,7,8,0.2] gives rows
              // [5,7], cols [6,8] and angles [0.1,0.2].
              for (hv_i = 0; (int)hv_i <= (int)((new HTuple(hv_MatchLocPara.TupleLength()
                  )) / 3 - 1); hv_i = (int)hv_i + 1)
              {
                hv_Rows_T = hv_MatchLocPara.TupleSelect(3 * hv_i);
                hv_Cols_T = hv_MatchLocPara.TupleSelect((3 * hv_i) + 1);
                hv_Angle_T = hv_MatchLocPara.TupleSelect((3 * hv_i) + 2);
                hv_BondRows_T = hv_BondRows_T.TupleConcat(hv_Rows_T);
                hv_BondCols_T = hv_BondCols_T.TupleConcat(hv_Cols_T);
                hv_BondAngles_T = hv_BondAngles_T.TupleConcat(hv_Angle_T);
              }
              // HTV_Arrange_Pos replaces rows and columns only. The angle tuple is not passed back
              // and keeps its value from the loop above.
              HTV_Arrange_Pos(hv_i_ModelID, hv_i_ModelType, hv_BondRows_T, hv_BondCols_T,
            hv_BondAngles_T, out hv_BondRows_T, out hv_BondCols_T);
              // A single bond needs no ordering, so sorting runs only for two or more.
              if ((int)(new HTuple(new HTuple(hv_BondRows_T.TupleLength()).TupleGreater(
                  1))) != 0)
              {
                  //according to the match angle start, sort the bonds, [0,0] point is up-left
                  hv_SortAngle = hv_i_AngleStart.Clone();
                  HOperatorSet.HomMat2dIdentity(out hv_HomMat2DIdentity);
                  // The points are rotated by -AngleStart about the image origin, so that sorting
                  // by row follows the searched orientation. TupleInverse reverses the ascending
                  // sort index, so bonds end up ordered from the largest rotated row down. For
                  // example, with AngleStart 0 and rows [10,30,20], the sort index is [0,2,1], the
                  // inverse is [1,2,0] and the rows become [30,20,10]. The angles are
                  // reordered the same way, so each keeps its bond.
                  HOperatorSet.HomMat2dRotate(hv_HomMat2DIdentity, -hv_SortAngle, 0, 0, out hv_HomMat2DRotate);
                  HOperatorSet.AffineTransPoint2d(hv_HomMat2DRotate, hv_BondRows_T, hv_BondCols_T,
                      out hv_TransRows, out hv_TransCols);
                  HOperatorSet.TupleSortIndex(hv_TransRows, out hv_SortIndx);
                  HOperatorSet.TupleInverse(hv_SortIndx, out hv_InverseSortIndx);
                  hv_BondRows_T = hv_BondRows_T.TupleSelect(hv_InverseSortIndx);
                  hv_BondCols_T = hv_BondCols_T.TupleSelect(hv_InverseSortIndx);
                  hv_BondAngles_T = hv_BondAngles_T.TupleSelect(hv_InverseSortIndx);
              }
              // The match scores are not reordered anywhere in this method, so hv_o_MatchScore
              // keeps the order returned by HTV_Loc_Match.
              hv_o_BondRows = hv_o_BondRows.TupleConcat(hv_BondRows_T);
              hv_o_BondCols = hv_o_BondCols.TupleConcat(hv_BondCols_T);
              hv_BondAngles = hv_BondAngles.TupleConcat(hv_BondAngles_T);
            }
            else
            {
              // This branch does the same unpacking and sorting as the one above; only FailFlag
              // differs.
              hv_FailFlag = 0;
              for (hv_i = 0; (int)hv_i <= (int)((new HTuple(hv_MatchLocPara.TupleLength()
                  )) / 3 - 1); hv_i = (int)hv_i + 1)
              {
                hv_Rows_T = hv_MatchLocPara.TupleSelect(3 * hv_i);
                hv_Cols_T = hv_MatchLocPara.TupleSelect((3 * hv_i) + 1);
                hv_Angle_T = hv_MatchLocPara.TupleSelect((3 * hv_i) + 2);
                hv_BondRows_T = hv_BondRows_T.TupleConcat(hv_Rows_T);
                hv_BondCols_T = hv_BondCols_T.TupleConcat(hv_Cols_T);
                hv_BondAngles_T = hv_BondAngles_T.TupleConcat(hv_Angle_T);
              }
              HTV_Arrange_Pos(hv_i_ModelID, hv_i_ModelType, hv_BondRows_T, hv_BondCols_T,
            hv_BondAngles_T, out hv_BondRows_T, out hv_BondCols_T);
              if ((int)(new HTuple(new HTuple(hv_BondRows_T.TupleLength()).TupleGreater(
                  1))) != 0)
              {
                  //according to the match angle start, sort the bonds, [0,0] point is up-left
                  hv_SortAngle = hv_i_AngleStart.Clone();
                  HOperatorSet.HomMat2dIdentity(out hv_HomMat2DIdentity);
                  // The rotation and reversed row sort follow the worked example in the branch
                  // above.
                  HOperatorSet.HomMat2dRotate(hv_HomMat2DIdentity, -hv_SortAngle, 0, 0, out hv_HomMat2DRotate);
                  HOperatorSet.AffineTransPoint2d(hv_HomMat2DRotate, hv_BondRows_T, hv_BondCols_T,
                      out hv_TransRows, out hv_TransCols);
                  HOperatorSet.TupleSortIndex(hv_TransRows, out hv_SortIndx);
                  HOperatorSet.TupleInverse(hv_SortIndx, out hv_InverseSortIndx);
                  hv_BondRows_T = hv_BondRows_T.TupleSelect(hv_InverseSortIndx);
                  hv_BondCols_T = hv_BondCols_T.TupleSelect(hv_InverseSortIndx);
                  hv_BondAngles_T = hv_BondAngles_T.TupleSelect(hv_InverseSortIndx);
              }
              hv_o_BondRows = hv_o_BondRows.TupleConcat(hv_BondRows_T);
              hv_o_BondCols = hv_o_BondCols.TupleConcat(hv_BondCols_T);
              hv_BondAngles = hv_BondAngles.TupleConcat(hv_BondAngles_T);
            }
            // One region is appended per position, so the i-th contour object always pairs with
            // the i-th row and column, even when its shape is empty.
            hv_Number = new HTuple(hv_o_BondRows.TupleLength());
            ho_EmptyReg.Dispose();
            HOperatorSet.GenEmptyRegion(out ho_EmptyReg);
            for (hv_i1 = 0; hv_i1.Continue(hv_Number - 1, 1); hv_i1 = hv_i1.TupleAdd(1))
            {
              hv_Row = hv_o_BondRows.TupleSelect(hv_i1);
              hv_Column = hv_o_BondCols.TupleSelect(hv_i1);

              // A size with fewer than two values draws a circle from the first value. Two or more
              // values draw an ellipse from the first two.
              if ((int)(new HTuple(new HTuple(hv_i_BondSize.TupleLength()).TupleLess(2))) != 0)
              {
                // A negative row or column sets the radius to 0 instead of drawing around that
                // position.
                if ((int)((new HTuple(hv_Row.TupleLess(0))).TupleOr(new HTuple(hv_Column.TupleLess(
                    0)))) != 0)
                {
                  hv_Bond_Radius = 0;
                }
                else
                {
                  hv_Bond_Radius = hv_i_BondSize[0];
                }
                ho_BondReg.Dispose();
                HOperatorSet.GenCircle(out ho_BondReg, hv_o_BondRows.TupleSelect(hv_i1),
                    hv_o_BondCols.TupleSelect(hv_i1), hv_Bond_Radius);
              }
              else
              {
                if ((int)((new HTuple(hv_Row.TupleLess(0))).TupleOr(new HTuple(hv_Column.TupleLess(
                    0)))) != 0)
                {
                  hv_Bond_R1 = 0;
                  hv_Bond_R2 = 0;
                }
                else
                {
                  // The larger value becomes R1, the first radius given to GenEllipse. For
                  // example, [5,8] gives R1 8 and R2 5, and equal values give the same result
                  // through the else branch.
                  if ((int)(new HTuple(((hv_i_BondSize.TupleSelect(0))).TupleGreater(hv_i_BondSize.TupleSelect(
                      1)))) != 0)
                  {
                    hv_Bond_R1 = hv_i_BondSize[0];
                    hv_Bond_R2 = hv_i_BondSize[1];
                  }
                  else
                  {
                    hv_Bond_R1 = hv_i_BondSize[1];
                    hv_Bond_R2 = hv_i_BondSize[0];
                  }
                }
                ho_BondReg.Dispose();
                // hv_BondAngles is indexed with the same index as the rows, as both were sorted
                // together.
                HOperatorSet.GenEllipse(out ho_BondReg, hv_o_BondRows.TupleSelect(hv_i1),
                    hv_o_BondCols.TupleSelect(hv_i1), hv_BondAngles.TupleSelect(hv_i1), hv_Bond_R1,
                    hv_Bond_R2);
              }
              // AreaCenter overwrites hv_Row and hv_Column, but the next pass reads them again
              // from the output tuples, so the returned positions are unaffected. A region with
              // area 0 is replaced by the empty region so that the index pairing still holds.
              HOperatorSet.AreaCenter(ho_BondReg, out hv_Area, out hv_Row, out hv_Column);
              if ((int)(new HTuple(hv_Area.TupleEqual(0))) != 0)
              {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_o_BondContour, ho_EmptyReg, out ExpTmpOutVar_0
                    );
                ho_o_BondContour.Dispose();
                ho_o_BondContour = ExpTmpOutVar_0;
              }
              else
              {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_o_BondContour, ho_BondReg, out ExpTmpOutVar_0
                    );
                ho_o_BondContour.Dispose();
                ho_o_BondContour = ExpTmpOutVar_0;
              }
            }
            // With code 1, the rows, columns and contours built above are still returned.
            if ((int)(new HTuple(hv_FailFlag.TupleGreater(0))) != 0)
            {
              hv_o_ErrCode = 1;
              hv_o_ErrStr = "Fail to Locate one or more bond";
              ho_EmptyReg.Dispose();
              ho_BondReg.Dispose();

              return;
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "Bond Location success";
            ho_EmptyReg.Dispose();
            ho_BondReg.Dispose();
            return;
          }
          catch (HalconException HDevExpDefaultException)
          {
            // HALCON errors are rethrown after the two working regions are released.
            ho_EmptyReg.Dispose();
            ho_BondReg.Dispose();

            throw HDevExpDefaultException;
          }
        }
    }
}
