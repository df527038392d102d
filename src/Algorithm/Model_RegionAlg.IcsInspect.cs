/*
 * Two static HALCON routines share this partial class. The first reads a text file line by line,
 * matches simple XML-like tags with regular expressions, and turns each recognised line into a
 * small tuple vector. The second runs a golden-model IC inspection for each of `ObjNum` objects.
 * For each object it resolves a transform from the object's `OnWhat` name, takes seven region
 * objects and nineteen parameter tuples from the inputs, and calls `HTV_Ic_Inspect_GoldenModel`.
 * All outputs are first filled with placeholder entries; each object's index is then overwritten
 * with its own results.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm {
  public partial class Model_RegionAlg {
    /// <summary>
    /// Returns an empty two-level vector, without raising an error, when the file does not exist.
    /// Otherwise each recognised line appends one element to `Elements`, in file order. An element
    /// holds one tuple (a bare tag name), or two tuples (a name and a value), or more when
    /// `&lt;para&gt;` lines are merged into it. An attribute line yields a `[name, ""]` element
    /// followed by one `[attribute, value]` element per quoted attribute.
    /// </summary>
    public static void fread_xml_to_vector (HTuple hv_FileName, out HTupleVector hvec_Elements) {
      // Local control variables 
      HTuple hv_FileExists = null;
      HTuple hv_Sep = new HTuple(), hv_Wsp = new HTuple();
      HTuple hv_NameStart = new HTuple(), hv_NameChar = new HTuple();
      HTuple hv_Name = new HTuple(), hv_OpenTag = new HTuple();
      HTuple hv_CloseStart = new HTuple(), hv_CloseTag = new HTuple();
      HTuple hv_AttrChar = new HTuple(), hv_AttrName = new HTuple();
      HTuple hv_AttrTag = new HTuple(), hv_FileHandle = new HTuple();
      HTuple hv_EOF = new HTuple(), hv_Line = new HTuple(), hv_Matches = new HTuple();
      HTuple hv_MatchID = new HTuple(), hv_Length = new HTuple();
      HTuple hv_MatchA = new HTuple(), hv_Length1 = new HTuple();
      HTuple hv_SplitStr = new HTuple(), hv_AttrMatches = new HTuple();
      HTuple hv_SplitPieces = new HTuple(), hv_MatchStr = new HTuple();
      HTuple hv_MatchStrV = new HTuple(), hv_Ptr = new HTuple();
      HTuple hv_Piece = new HTuple(), hv_Length2 = new HTuple();
      HTuple hv_Length3 = new HTuple(), hv_Found = new HTuple();
      HTuple hv_Count = new HTuple();
      HTupleVector hvec_Element = new HTupleVector(1);
      HTupleVector hvec_LastElement = new HTupleVector(1);
      // Initialize local and output iconic variables 
      hvec_Elements = new HTupleVector(2);
      HOperatorSet.FileExists(hv_FileName, out hv_FileExists);
      // Missing file: skip everything and leave `Elements` as the empty vector created above.
      if ((int)(hv_FileExists) != 0) {
        hv_Sep = "[^<>]+";
        hv_Wsp = "[ \\n\\t\\r]?";
        hv_NameStart = "[A-Za-z/]";
        hv_NameChar = "[A-Za-z0-9_:.-]";
        // A name starts with a letter or a slash and continues with letters, digits or `_:.-`. For
        // example, `item_1` and `/root` both match.
        hv_Name = "(?:" + hv_NameStart + ")(?:" + hv_NameChar + ")*";
        hv_OpenTag = "<" + hv_Name + ">";
        hv_CloseStart = "</";
        // A closing tag allows one optional whitespace character before one or more `>`. For
        // example, `</name >` matches.
        hv_CloseTag = hv_CloseStart + hv_Name + hv_Wsp + ">+";
        // Attribute tags also allow `=`, space, quote, slash and backslash after the first
        // character. This lets `<item id="5">` match as a whole.
        hv_AttrChar = "[A-Za-z0-9_:.\\-=/ \\\"\\\\]";
        hv_AttrName = "(?:" + hv_NameStart + ")(?:" + hv_AttrChar + ")*";
        hv_AttrTag = "<" + hv_AttrName + ">";
        HOperatorSet.OpenFile(hv_FileName, "input", out hv_FileHandle);
        hv_EOF = 0;
        hvec_Elements = new HTupleVector(2);
        hvec_Elements.Clear();
        // Lines are read until `FreadLine` sets `EOF`. The line returned together with `EOF` is
        // dropped by the break below.
        while ((int)(hv_EOF.TupleNot()) != 0) {
          HOperatorSet.FreadLine(hv_FileHandle, out hv_Line, out hv_EOF);
          if ((int)(hv_EOF) != 0) {
            break;
          }
          // The alternation defines five capture groups, and later steps pick them by position.
          // Groups 0 to 2 are the open tag, the content and the close tag of a one-line element.
          // Group 3 is a lone opening tag. Group 4 is a lone closing tag.
          HOperatorSet.TupleRegexpMatch(hv_Line, "(?:(" + hv_OpenTag + ")(.*)" + "(" + hv_CloseTag + "))|" + "(" + hv_OpenTag + ")|" + "(" + hv_CloseTag + ")", out hv_Matches);
          // A non-empty result means the line holds a tag containing `="`, that is, at least one
          // quoted attribute.
          HOperatorSet.TupleRegexpMatch(hv_Line, new HTuple(new HTuple("(<.*") + "=\"") + ".*>)", out hv_MatchID);
          HOperatorSet.TupleStrlen(hv_MatchID, out hv_Length);
          if ((int)(new HTuple(hv_Length.TupleGreater(0))) != 0) {
            HOperatorSet.TupleRegexpMatch(hv_Line, "(" + hv_AttrTag + ")", out hv_MatchA);
            HOperatorSet.TupleStrlen(hv_MatchA, out hv_Length1);
            if ((int)(new HTuple(hv_Length1.TupleGreater(0))) != 0) {
              hv_SplitStr = " ";
              // Splitting the matched tag on spaces gives the tag name first and one
              // `name="value"` piece per attribute. For example, `<item id="5">` gives `<item` and
              // `id="5">`.
              HOperatorSet.TupleSplit(hv_MatchA, hv_SplitStr, out hv_SplitPieces);
              // Strips the leading `<`, so `<item` becomes `item`. This becomes the first tuple of
              // an element whose second tuple is the empty string.
              HOperatorSet.TupleRegexpMatch(hv_SplitPieces.TupleSelect(0), new HTuple("<") + "(.*)", out hv_MatchStr);
              hv_MatchStrV = hv_MatchStr.Clone();
              hvec_Element = new HTupleVector(1).Insert(0, new HTupleVector(hv_MatchStrV
                  )).Insert(1, new HTupleVector(new HTuple("")));
              hvec_Elements.Insert(
                  (int)(new HTuple(((HVector)hvec_Elements).Length)), hvec_Element);
              // Pieces from index 1 onward are the attributes. When there is only the name piece,
              // the loop body never runs.
              for (hv_Ptr = 1; (int)hv_Ptr <= (int)((new HTuple(hv_SplitPieces.TupleLength()
                  )) - 1); hv_Ptr = (int)hv_Ptr + 1) {
                hv_Piece = hv_SplitPieces.TupleSelect(hv_Ptr);
                // Group 0 is the attribute name and group 2 is the text between the quotes. For
                // example, `id="5">` gives `id` and `5`, and the trailing `>` is ignored.
                HOperatorSet.TupleRegexpMatch(hv_Piece, "(.*)(=\\\")(.*)\\\"", out hv_AttrMatches);
                HOperatorSet.TupleStrlen(hv_AttrMatches, out hv_Length2);
                // Only pieces with a non-empty first group produce an element; the other pieces
                // are skipped.
                if ((int)(new HTuple(((hv_Length2.TupleSelect(0))).TupleGreater(0))) != 0) {
                  hvec_Element = new HTupleVector(1).Insert(
                      0, new HTupleVector(new HTuple(hv_AttrMatches.TupleSelect(0)))).Insert(1, new HTupleVector(
                      new HTuple(hv_AttrMatches.TupleSelect(2))));
                  hvec_Elements.Insert(
                      (int)(new HTuple(((HVector)hvec_Elements).Length)), hvec_Element);
                }
              }
            }
          }
          // The group lengths choose which case applies. A lone opening tag is tested first, then
          // a lone closing tag, then a one-line open/content/close element. This line-level tag
          // handling runs even after attribute elements were added for the same line.
          HOperatorSet.TupleStrlen(hv_Matches, out hv_Length3);
          if ((int)(new HTuple(((hv_Length3.TupleSelect(3))).TupleGreater(0))) != 0) {
            // The `[^<>]+` pattern strips the angle brackets. For example, `<root>` gives the
            // single-tuple element `root`.
            HOperatorSet.TupleRegexpMatch(hv_Matches.TupleSelect(3), hv_Sep, out hv_Found
                );
            hvec_Element = new HTupleVector(1).Insert(
                0, new HTupleVector(hv_Found));
            hvec_Elements.Insert(
                (int)(new HTuple(((HVector)hvec_Elements).Length)), hvec_Element);
          } else if ((int)(new HTuple(((hv_Length3.TupleSelect(4))).TupleGreater(0))) != 0) {
            // A lone closing tag keeps its slash. For example, `</root>` gives the element
            // `/root`.
            HOperatorSet.TupleRegexpMatch(hv_Matches.TupleSelect(4), hv_Sep, out hv_Found
                );
            hvec_Element = new HTupleVector(1).Insert(
                0, new HTupleVector(hv_Found));
            hvec_Elements.Insert(
                (int)(new HTuple(((HVector)hvec_Elements).Length)), hvec_Element);
          } else if ((int)(new HTuple(((hv_Length3.TupleSelect(0))).TupleGreater(0))) != 0) {
            // A `<para>` line does not start a new element. Its content is appended as an extra
            // tuple to the most recently added element. For example, `[desc, text]` followed by
            // `<para>more</para>` becomes `[desc, text, more]`.
            if ((int)(new HTuple(((hv_Matches.TupleSelect(0))).TupleEqual("<para>"))) != 0) {
              hv_Count = new HTuple(((HVector)hvec_Elements).Length);
              hvec_LastElement = hvec_Elements[(int)(hv_Count - 1)];
              hvec_LastElement.Insert(
                  (int)(new HTuple(((HVector)hvec_LastElement).Length)), new HTupleVector(
                  new HTuple(hv_Matches.TupleSelect(1))));
              // The extended element is removed from the end and inserted again at the end, so its
              // position in `Elements` is unchanged.
              hvec_Elements.Remove((int)(hv_Count - 1));
              hvec_Elements.Insert(
                  (int)(new HTuple(((HVector)hvec_Elements).Length)), hvec_LastElement);
            } else {
              // Any other one-line element becomes `[tag name, content]`. For example,
              // `<name>abc</name>` gives `name` and `abc`.
              HOperatorSet.TupleRegexpMatch(hv_Matches.TupleSelect(0), hv_Sep, out hv_Found
                  );
              hvec_Element = new HTupleVector(1).Insert(
                  0, new HTupleVector(hv_Found)).Insert(1, new HTupleVector(
                  new HTuple(hv_Matches.TupleSelect(1))));
              hvec_Elements.Insert(
                  (int)(new HTuple(((HVector)hvec_Elements).Length)), hvec_Element);
            }
          }
        }
        // Closed only on the path where the file existed and was opened.
        HOperatorSet.CloseFile(hv_FileHandle);
      }
      return;
    }

    /// <summary>
    /// Per-object layout of the inputs: `IcInspectParas[0][i]` holds `TaskEnable`, `ImageIndex` and
    /// the `OnWhat` tuple `(name, para1, para2)`. `IcInspectParas[1][i]` holds parameters 0 to 18,
    /// and `IcObjs[i]` holds seven objects. Every output is indexed by object. On success the error
    /// code is 0. If a transform lookup fails, the call returns at once with that helper's negative
    /// code and message. HALCON exceptions are rethrown after the local objects are released.
    /// </summary>
    public static void HTV_ics_inspect (HObject ho_i_Imgs, HObjectVector hvec_i_IcObjs, 
        out HObjectVector hvec_o_FailRegs, out HObjectVector hvec_o_Ics, HTuple hv_i_ObjNum, 
        HTupleVector hvec_i_ObjOnWhatName, HTupleVector hvec_i_RefHomMatMod2Img, HTupleVector hvec_i_refLocPara, 
        HTupleVector hvec_i_IcInspectParas, out HTupleVector hvec_o_HomMatMod2Img, out HTupleVector hvec_o_DefectTypes, 
        out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_DefectImgIdx, out HTupleVector hvec_o_RefValue, 
        out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr) {
      // Local iconic variables 
      HObject ho_EmptyObj;
      HObject ho_IcObj0 = null, ho_IcObj1 = null, ho_IcObj2 = null;
      HObject ho_IcObj3 = null, ho_IcObj4 = null, ho_IcObj5 = null;
      HObject ho_IcObj6 = null, ho_FailRegs = null, ho_Ics = null;
      HObjectVector hvec_IcObj = new HObjectVector(1);

      // Local control variables 
      HTuple hv_Index = null;
      HTuple hv_TaskEnable = new HTuple(), hv_ImageIndex = new HTuple();
      HTuple hv_OnWhat = new HTuple(), hv_OnWhatName = new HTuple();
      HTuple hv_HomMatIdentity = new HTuple(), hv_HomMat = new HTuple();
      HTuple hv_ObjOnWhatNames = new HTuple(), hv_ErrCode = new HTuple();
      HTuple hv_ErrStr = new HTuple(), hv_OnWhatPara1 = new HTuple();
      HTuple hv_OnWhatPara2 = new HTuple();
      HTuple hv_Para0 = new HTuple(), hv_Para1 = new HTuple(), hv_Para2 = new HTuple();
      HTuple hv_Para3 = new HTuple(), hv_Para4 = new HTuple(), hv_Para5 = new HTuple();
      HTuple hv_Para6 = new HTuple(), hv_Para7 = new HTuple(), hv_Para8 = new HTuple();
      HTuple hv_Para9 = new HTuple(), hv_Para10 = new HTuple(), hv_Para11 = new HTuple();
      HTuple hv_FrameMatch = new HTuple(), hv_FrameIdx = new HTuple();
      HTuple hv_RefLocPara = new HTuple();
      HTuple hv_Para12 = new HTuple(), hv_Para13 = new HTuple(), hv_Para14 = new HTuple();
      HTuple hv_Para15 = new HTuple(), hv_Para16 = new HTuple(), hv_Para17 = new HTuple();
      HTuple hv_Para18 = new HTuple();
      HTuple hv_LocPara = new HTuple(), hv_DefectTypes = new HTuple();
      HTuple hv_DefectImgIdx = new HTuple(), hv_IcErrCode = new HTuple();
      HTuple hv_IcErrStr = new HTuple();
      HTupleVector hvec_InitDefectValue = new HTupleVector(2);
      HTupleVector hvec_NoRefMats = new HTupleVector(1);
      HTupleVector hvec_Paras = new HTupleVector(1);
      HTupleVector hvec_RefValue = new HTupleVector(2);
      HTupleVector hvec_DefectValue = new HTupleVector(2);
      // Initialize local and output iconic variables 
      HOperatorSet.GenEmptyObj(out ho_EmptyObj);
      HOperatorSet.GenEmptyObj(out ho_IcObj0);
      HOperatorSet.GenEmptyObj(out ho_IcObj1);
      HOperatorSet.GenEmptyObj(out ho_IcObj2);
      HOperatorSet.GenEmptyObj(out ho_IcObj3);
      HOperatorSet.GenEmptyObj(out ho_IcObj4);
      HOperatorSet.GenEmptyObj(out ho_IcObj5);
      HOperatorSet.GenEmptyObj(out ho_IcObj6);
      HOperatorSet.GenEmptyObj(out ho_FailRegs);
      HOperatorSet.GenEmptyObj(out ho_Ics);
      hvec_o_FailRegs = new HObjectVector(2);
      hvec_o_Ics = new HObjectVector(1);
      try {
        // Each output starts with a single empty entry at index 0, nested to the depth that output
        // uses. This gives the per-object assignments below a valid structure to write into.
        hvec_o_DefectTypes = new HTupleVector(2).Insert(
            0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
        hvec_o_DefectImgIdx = new HTupleVector(2).Insert(
            0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
        hvec_o_HomMatMod2Img = new HTupleVector(1).Insert(
            0, new HTupleVector(new HTuple()));
        hvec_o_DefectValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(
            0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(
            new HTuple())))));
        hvec_o_RefValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(
            0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(
            new HTuple())))));
        // Regenerates the empty object that serves as the placeholder for failure regions and IC
        // objects.
        ho_EmptyObj.Dispose();
        HOperatorSet.GenEmptyObj(out ho_EmptyObj);

        using (HDevDisposeHelper dh = new HDevDisposeHelper())
        {
          hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(
              0, dh.Add(new HObjectVector(ho_EmptyObj)))));
        }

        using (HDevDisposeHelper dh = new HDevDisposeHelper())
        {
          hvec_o_Ics = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(
              ho_EmptyObj))));
        }

        // Pre-fills every object index, so outputs have `ObjNum` entries even when processing
        // stops early. Each index gets an empty failure region, an empty IC object and empty
        // defect tuples. It also gets six -2 values as its matrix, which is the length of a 2D
        // homogeneous matrix tuple. Defect values and reference values are not pre-filled here
        // beyond index 0.
        HTuple end_val48 = hv_i_ObjNum - 1;
        HTuple step_val48 = 1;
        hv_Index = 0;
        for (; hv_Index.Continue(end_val48, step_val48); hv_Index = hv_Index.TupleAdd(step_val48))
        {
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            hvec_o_FailRegs[(int)hv_Index] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(
                ho_EmptyObj))));
          }

          // A copy is stored so each index owns its own object, separate from the shared
          // `EmptyObj` disposed at the end.
          hvec_o_Ics[(int)hv_Index] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
          hvec_o_DefectTypes[(int)hv_Index] = new HTupleVector(1).Insert(0, new HTupleVector(
              new HTuple()));
          hvec_o_DefectImgIdx[(int)hv_Index] = new HTupleVector(1).Insert(
              0, new HTupleVector(new HTuple()));
          hvec_o_HomMatMod2Img[(int)hv_Index] = new HTupleVector(new HTuple(-2).TupleConcat(
              -2).TupleConcat(-2).TupleConcat(-2).TupleConcat(-2).TupleConcat(-2));
        }
        // Both values are overwritten on every return path shown: by the helper's code on early
        // return, or by 0 after the loop.
        hv_o_ErrCode = -2;
        hv_o_ErrStr = "initializing";
        // This is a placeholder defect-value vector built once and passed unchanged for
        // every object: -2 markers in slots 0 to 2 and zeros in slots 3 and 4.
        hvec_InitDefectValue = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(
            0, new HTupleVector(new HTuple(-2)))).Insert(1, new HTupleVector(1).Insert(0, new HTupleVector(
            new HTuple(-2).TupleConcat(-2)))).Insert(2, new HTupleVector(1).Insert(0, 
            new HTupleVector(new HTuple(-2)))).Insert(3, new HTupleVector(1).Insert(0, new HTupleVector(
            new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)))).Insert(
            4, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(
            new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0))));
        HTuple end_val73 = hv_i_ObjNum - 1;
        HTuple step_val73 = 1;
        hv_Index = 0;
        for (; hv_Index.Continue(end_val73, step_val73); hv_Index = hv_Index.TupleAdd(step_val73))
        {
          hv_TaskEnable = hvec_i_IcInspectParas[0][(int)hv_Index][0].T.Clone();
          hv_ImageIndex = hvec_i_IcInspectParas[0][(int)hv_Index][1].T.Clone();
          hv_OnWhat = hvec_i_IcInspectParas[0][(int)hv_Index][2].T.Clone();
          hv_OnWhatName = hv_OnWhat[0];
          // `Identity` skips the reference lookup and uses the identity matrix.
          if ((int)(new HTuple(hv_OnWhatName.TupleEqual("Identity"))) != 0)
          {
            HOperatorSet.HomMat2dIdentity(out hv_HomMatIdentity);
            hv_HomMat = hv_HomMatIdentity.Clone();
          }
          else
          {
            hvec_NoRefMats = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
            // The per-object `OnWhat` names are flattened into one tuple. Together with the
            // reference matrices, this lets the helper find the named reference object and derive
            // its transform.
            hv_ObjOnWhatNames = hvec_i_ObjOnWhatName.ConvertVectorToTuple();
            HTV_Gen_HomMat_onWhat(hv_OnWhatName, hv_ObjOnWhatNames, hvec_i_RefHomMatMod2Img, 
                hvec_NoRefMats, out hv_HomMat, out hv_ErrCode, out hv_ErrStr);
            // A negative code ends the whole call. Objects before this index keep their results,
            // and later indices keep their placeholders.
            if ((int)(new HTuple(hv_ErrCode.TupleLess(0))) != 0)
            {
              hv_o_ErrCode = hv_ErrCode.Clone();
              hv_o_ErrStr = hv_ErrStr.Clone();
              ho_EmptyObj.Dispose();
              ho_IcObj0.Dispose();
              ho_IcObj1.Dispose();
              ho_IcObj2.Dispose();
              ho_IcObj3.Dispose();
              ho_IcObj4.Dispose();
              ho_IcObj5.Dispose();
              ho_IcObj6.Dispose();
              ho_FailRegs.Dispose();
              ho_Ics.Dispose();
              hvec_IcObj.Dispose();
              return;
            }
          }
          // Elements 1 and 2 of `OnWhat` are passed to the inspection unchanged. This requires
          // `OnWhat` to hold at least three values, including for `Identity`.
          hv_OnWhatPara1 = hv_OnWhat[1];
          hv_OnWhatPara2 = hv_OnWhat[2];
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            // Takes a clone of this object's vector, which must hold at least seven objects
            // (indices 0 to 6).
            hvec_IcObj = hvec_i_IcObjs.At((int)hv_Index).Clone();
          }
          // Each working object is disposed before being replaced by a copy. This releases the
          // previous iteration's copy.
          ho_IcObj0.Dispose();
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            ho_IcObj0 = hvec_IcObj[0].O.CopyObj(1, -1);
          }
          ho_IcObj1.Dispose();
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            ho_IcObj1 = hvec_IcObj[1].O.CopyObj(1, -1);
          }
          ho_IcObj2.Dispose();
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            ho_IcObj2 = hvec_IcObj[2].O.CopyObj(1, -1);
          }
          ho_IcObj3.Dispose();
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            ho_IcObj3 = hvec_IcObj[3].O.CopyObj(1, -1);
          }
          ho_IcObj4.Dispose();
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            ho_IcObj4 = hvec_IcObj[4].O.CopyObj(1, -1);
          }
          ho_IcObj5.Dispose();
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            ho_IcObj5 = hvec_IcObj[5].O.CopyObj(1, -1);
          }
          ho_IcObj6.Dispose();
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            ho_IcObj6 = hvec_IcObj[6].O.CopyObj(1, -1);
          }
          // The parameter vector for this object must hold at least 19 entries, indices 0 to 18.
          hvec_Paras = hvec_i_IcInspectParas[1][(int)hv_Index];
          hv_Para0 = hvec_Paras[0].T.Clone();
          hv_Para1 = hvec_Paras[1].T.Clone();
          hv_Para2 = hvec_Paras[2].T.Clone();
          hv_Para3 = hvec_Paras[3].T.Clone();
          hv_Para4 = hvec_Paras[4].T.Clone();
          hv_Para5 = hvec_Paras[5].T.Clone();
          hv_Para6 = hvec_Paras[6].T.Clone();
          hv_Para7 = hvec_Paras[7].T.Clone();
          hv_Para8 = hvec_Paras[8].T.Clone();
          hv_Para9 = hvec_Paras[9].T.Clone();
          hv_Para10 = hvec_Paras[10].T.Clone();
          hv_Para11 = hvec_Paras[11].T.Clone();
          // Names containing `Frame` select a reference location by the number after it, counting
          // from 1. For example, `Frame2` captures `2`, becomes index 1, and reads
          // `refLocPara[1]`. Any other name, including `Identity`, captures an empty string and
          // uses `[0, 0, 0]` instead.
          HOperatorSet.TupleRegexpMatch(hv_OnWhatName, "Frame(.*)", out hv_FrameMatch);
          if ((int)(new HTuple(hv_FrameMatch.TupleNotEqual(""))) != 0)
          {
            HOperatorSet.TupleNumber(hv_FrameMatch, out hv_FrameIdx);
            hv_FrameIdx = hv_FrameIdx - 1;
            hv_RefLocPara = hvec_i_refLocPara[(int)hv_FrameIdx].T.Clone();
          }
          else
          {
            hv_RefLocPara = new HTuple();
            hv_RefLocPara[0] = 0;
            hv_RefLocPara[1] = 0;
            hv_RefLocPara[2] = 0;
          }
          hv_Para12 = hvec_Paras[12].T.Clone();
          hv_Para13 = hvec_Paras[13].T.Clone();
          hv_Para14 = hvec_Paras[14].T.Clone();
          hv_Para15 = hvec_Paras[15].T.Clone();
          hv_Para16 = hvec_Paras[16].T.Clone();
          hv_Para17 = hvec_Paras[17].T.Clone();
          hv_Para18 = hvec_Paras[18].T.Clone();
          // The reference values copy the thresholds in the layout of InitDefectValue: Para5; Para9
          // joined with Para10; Para11; then element 1 of Para15 and element 0 of Para15, each
          // followed by two zeros. Para15 must hold at least two values.
          hvec_RefValue = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(
              0, new HTupleVector(hv_Para5))).Insert(1, new HTupleVector(1).Insert(0, new HTupleVector(
              new HTuple(hv_Para9.TupleConcat(hv_Para10))))).Insert(2, new HTupleVector(1).Insert(
              0, new HTupleVector(hv_Para11))).Insert(3, new HTupleVector(1).Insert(0, new HTupleVector(
              new HTuple(hv_Para15.TupleSelect(1)))).Insert(1, new HTupleVector(new HTuple(0))).Insert(
              2, new HTupleVector(new HTuple(0)))).Insert(4, new HTupleVector(1).Insert(0, new HTupleVector(
              new HTuple(hv_Para15.TupleSelect(0)))).Insert(1, new HTupleVector(new HTuple(0))).Insert(
              2, new HTupleVector(new HTuple(0))));

          // The previous object's results are released before the call writes new objects into
          // these variables.
          ho_FailRegs.Dispose();
          ho_Ics.Dispose();
          // The IcObj arguments are passed in the order 4, 5, 6, 0, 1, 3, 2, and ImageIndex (slot
          // 1) comes before TaskEnable (slot 0). The inspection also returns HomMat, which replaces
          // the transform given to it, and that returned matrix is what gets stored as the object's
          // output.
          HTV_Ic_Inspect_GoldenModel(ho_i_Imgs, ho_IcObj4, ho_IcObj5, ho_IcObj6, ho_IcObj0, 
              ho_IcObj1, ho_IcObj3, ho_IcObj2, out ho_FailRegs, out ho_Ics, hv_ImageIndex, 
              hv_TaskEnable, hv_HomMat, hv_RefLocPara, hv_Para0, hv_Para1, hv_Para2, hv_Para3, 
              hv_Para4, hv_OnWhatPara1, hv_OnWhatPara2, hv_Para5, hv_Para6, hv_Para7, hv_Para8, 
              hv_Para9, hv_Para10, hv_Para11, hv_Para12, hv_Para13, hv_Para14, hv_Para15, 
              hv_Para16, hv_Para17, hv_Para18, hvec_InitDefectValue, out hv_LocPara, 
              out hv_HomMat, out hv_DefectTypes, out hvec_DefectValue, out hv_DefectImgIdx, 
              out hv_IcErrCode, out hv_IcErrStr);

          // The failure region is wrapped one level deeper than the IC object, matching the
          // two-level `FailRegs` output.
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            hvec_o_FailRegs[(int)hv_Index] = dh.Take(dh.Add(new HObjectVector(1)).Insert(
                0, dh.Add(new HObjectVector(ho_FailRegs))));
          }

          hvec_o_Ics[(int)hv_Index] = new HObjectVector(ho_Ics.CopyObj(1, -1));

          // The matrix stored here is the one returned by the inspection, so it replaces the `-2`
          // placeholder only for objects that were processed.
          hvec_o_HomMatMod2Img[(int)hv_Index] = new HTupleVector(hv_HomMat).Clone();
          hvec_o_DefectTypes[(int)hv_Index] = new HTupleVector(1).Insert(0, new HTupleVector(
              hv_DefectTypes));
          hvec_o_DefectImgIdx[(int)hv_Index] = new HTupleVector(1).Insert(
              0, new HTupleVector(hv_DefectImgIdx));
          // Defect and reference values are wrapped in a third level, giving the four-level
          // outputs created at the start.
          hvec_o_DefectValue[(int)hv_Index] = new HTupleVector(3).Insert(0, hvec_DefectValue);
          hvec_o_RefValue[(int)hv_Index] = new HTupleVector(3).Insert(0, hvec_RefValue);
        }
        // Reached only after every object was inspected without a lookup failure.
        hv_o_ErrCode = 0;
        hv_o_ErrStr = "ics inspect successful";
        ho_EmptyObj.Dispose();
        ho_IcObj0.Dispose();
        ho_IcObj1.Dispose();
        ho_IcObj2.Dispose();
        ho_IcObj3.Dispose();
        ho_IcObj4.Dispose();
        ho_IcObj5.Dispose();
        ho_IcObj6.Dispose();
        ho_FailRegs.Dispose();
        ho_Ics.Dispose();
        hvec_IcObj.Dispose();
        return;
      }
      catch (HalconException HDevExpDefaultException)
      {
        // On a HALCON exception the local objects are released and the exception is rethrown.
        // Output entries already written are left as they are.
        ho_EmptyObj.Dispose();
        ho_IcObj0.Dispose();
        ho_IcObj1.Dispose();
        ho_IcObj2.Dispose();
        ho_IcObj3.Dispose();
        ho_IcObj4.Dispose();
        ho_IcObj5.Dispose();
        ho_IcObj6.Dispose();
        ho_FailRegs.Dispose();
        ho_Ics.Dispose();
        hvec_IcObj.Dispose();
        throw HDevExpDefaultException;
      }
    }
  }
}
