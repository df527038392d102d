/*
 * Flattens nested HALCON vectors of one to four levels into one result. Object vectors are
 * concatenated into a single object, and tuple vectors are joined into a single tuple. The file
 * also builds a multichannel image from the image files of one FOV directory found on disk. Each
 * flattening method walks its vector depth first, outermost index first, so output order follows
 * index order at every level. Every method reports through an ErrCode/ErrStr pair: -2
 * "initializing" while it runs, 0 on success, and in the image builder -1 with a reason when input
 * is rejected.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
  public partial class Model_RegionAlg
    {

        /// <summary>
        /// Copies each element object of a one-level vector and concatenates it onto the output.
        /// For elements holding 1, 2 and 1 objects, the output holds 4 objects in that order. An
        /// empty vector gives an empty output object with ErrCode 0.
        /// </summary>
        public static void HTV_Vector_to_ObjectConcat_1d(HalconDotNet.HObjectVector hvec_i_Vector, out HalconDotNet.HObject ho_o_ObjConcat, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local iconic variables
          HalconDotNet.HObject ho_ResultObj = null;

          // Local control variables
          HalconDotNet.HTuple hv_Index = null;

          // Initialize local and output iconic variables
          HOperatorSet.GenEmptyObj(out ho_o_ObjConcat);
          HOperatorSet.GenEmptyObj(out ho_ResultObj);
          // ErrCode -2 means "not finished" and is replaced by 0 only after the whole loop
          // completes.
          hv_o_ErrCode = -2;
          hv_o_ErrStr = "initializing";

          // The output created just above is disposed and regenerated, so accumulation starts from
          // a fresh empty object.
          ho_o_ObjConcat.Dispose();
          HOperatorSet.GenEmptyObj(out ho_o_ObjConcat);
          // Continue treats the end value as inclusive, so the end is Length-1. A zero-length
          // vector yields -1 and the loop body never runs.
          HTuple hv_hvec_i_VectorLengthIndex = new HTuple(hvec_i_Vector.Length) - 1;
          HTuple hv_hvec_i_VectorLengthStep = 1;
          for (hv_Index = 0; hv_Index.Continue(hv_hvec_i_VectorLengthIndex, hv_hvec_i_VectorLengthStep); hv_Index = hv_Index.TupleAdd(hv_hvec_i_VectorLengthStep))
          {
            // The copy from the previous iteration is released before a new one is taken, so only
            // one copy is alive at a time.
            ho_ResultObj.Dispose();
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
              // CopyObj(1, -1) copies every object of the element starting at the first. Disposing
              // ho_ResultObj later therefore leaves the vector's own object alone.
              ho_ResultObj = hvec_i_Vector[hv_Index].O.CopyObj(1, -1);
            }
            //连接到现在的输出图像中去
            HObject temp;
            // ConcatObj writes to a new object. The old accumulator is disposed only after the
            // call, and the new one takes its place, so no handle is leaked or used after release.
            HOperatorSet.ConcatObj(ho_o_ObjConcat, ho_ResultObj, out temp);
            ho_o_ObjConcat.Dispose();
            ho_o_ObjConcat = temp;
          }
          hv_o_ErrCode = 0;
          hv_o_ErrStr = "Vertor translate success ";


          // Only the working copy is released here; the concatenated output belongs to the caller
          // from now on.
          ho_ResultObj.Dispose();

          return;
        }

        /// <summary>
        /// Same as the one-level version but for two levels. The inner bound is read from each
        /// outer element, so ragged vectors work: [[a,b],[c]] gives a,b,c, and an empty inner
        /// vector adds nothing.
        /// </summary>
        public static void HTV_Vector_to_ObjectConcat_2d(HalconDotNet.HObjectVector hvec_i_Vector, out HalconDotNet.HObject ho_o_ObjConcat, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local iconic variables
          HalconDotNet.HObject ho_ResultObj = null;

          // Local control variables
          HalconDotNet.HTuple hv_Index = null, hv_Index1 = new HalconDotNet.HTuple();

          // Initialize local and output iconic variables
          HOperatorSet.GenEmptyObj(out ho_o_ObjConcat);
          HOperatorSet.GenEmptyObj(out ho_ResultObj);
          hv_o_ErrCode = -2;
          hv_o_ErrStr = "initializing";

          ho_o_ObjConcat.Dispose();
          HOperatorSet.GenEmptyObj(out ho_o_ObjConcat);
          HTuple hv_hvec_i_VectorLengthIndex = new HTuple(hvec_i_Vector.Length) - 1;
          HTuple hv_hvec_i_VectorLengthStep = 1;
          for (hv_Index = 0; hv_Index.Continue(hv_hvec_i_VectorLengthIndex, hv_hvec_i_VectorLengthStep); hv_Index = hv_Index.TupleAdd(hv_hvec_i_VectorLengthStep))
          {
            // The inner end is recomputed per outer element because inner vectors may differ in
            // length.
            HTuple hv_Index1End = new HTuple(hvec_i_Vector[hv_Index].Length) - 1;
            HTuple hv_Index1Step = 1;
            for (hv_Index1 = 0; hv_Index1.Continue(hv_Index1End, hv_Index1Step); hv_Index1 = hv_Index1.TupleAdd(hv_Index1Step))
            {
              ho_ResultObj.Dispose();
              using (HDevDisposeHelper dh = new HDevDisposeHelper())
              {
                // Two indices select the leaf; it is copied so the vector keeps ownership of its
                // object.
                ho_ResultObj = hvec_i_Vector[hv_Index][hv_Index1].O.CopyObj(1, -1);
              }
              //连接到现在的输出图像中去
              HObject temp;
              HOperatorSet.ConcatObj(ho_o_ObjConcat, ho_ResultObj, out temp);
              ho_o_ObjConcat.Dispose();
              ho_o_ObjConcat = temp;
            }
          }
          // Reached only after every leaf has been appended; an all-empty vector still ends here
          // with an empty output.
          hv_o_ErrCode = 0;
          hv_o_ErrStr = "Vertor translate success ";


          ho_ResultObj.Dispose();

          return;
        }

        /// <summary>
        /// Three-level version of the same walk. It is wrapped in a try block so that on a
        /// HalconException the working copy is released before the exception is rethrown to the
        /// caller.
        /// </summary>
        public static void HTV_Vector_to_ObjectConcat_3d(HalconDotNet.HObjectVector hvec_i_Vector, out HalconDotNet.HObject ho_o_ObjConcat, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local iconic variables
          HalconDotNet.HObject ho_ResultObj = null;

          // Local control variables
          HalconDotNet.HTuple hv_Index = null, hv_Index1 = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_Index2 = new HalconDotNet.HTuple();

          // Initialize local and output iconic variables
          HOperatorSet.GenEmptyObj(out ho_o_ObjConcat);
          HOperatorSet.GenEmptyObj(out ho_ResultObj);
          try
          {
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            ho_o_ObjConcat.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_ObjConcat);
            HTuple hv_hvec_i_VectorLengthIndex = new HTuple(hvec_i_Vector.Length) - 1;
            HTuple hv_hvec_i_VectorLengthStep = 1;
            for (hv_Index = 0; hv_Index.Continue(hv_hvec_i_VectorLengthIndex, hv_hvec_i_VectorLengthStep); hv_Index = hv_Index.TupleAdd(hv_hvec_i_VectorLengthStep))
            {
              HTuple hv_Index1End = new HTuple(hvec_i_Vector[hv_Index].Length) - 1;
              HTuple hv_Index1Step = 1;
              for (hv_Index1 = 0; hv_Index1.Continue(hv_Index1End, hv_Index1Step); hv_Index1 = hv_Index1.TupleAdd(hv_Index1Step))
              {
                // The third-level bound depends on both outer indices, so each innermost vector is
                // measured on its own.
                HTuple hv_Index2End = new HTuple(hvec_i_Vector[hv_Index][hv_Index1].Length) - 1;
                HTuple hv_Index2Step = 1;
                for (hv_Index2 = 0; hv_Index2.Continue(hv_Index2End, hv_Index2Step); hv_Index2 = hv_Index2.TupleAdd(hv_Index2Step))
                {
                  ho_ResultObj.Dispose();
                  using (HDevDisposeHelper dh = new HDevDisposeHelper())
                  {
                    // Three indices select the leaf object, which is copied before being
                    // concatenated.
                    ho_ResultObj = hvec_i_Vector[hv_Index][hv_Index1][hv_Index2].O.CopyObj(1, -1);
                  }
                  //连接到现在的输出图像中去
                  HObject temp;
                  HOperatorSet.ConcatObj(ho_o_ObjConcat, ho_ResultObj, out temp);
                  ho_o_ObjConcat.Dispose();
                  ho_o_ObjConcat = temp;
                }
              }
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "Vertor translate success ";


            ho_ResultObj.Dispose();

            return;

          }
          catch (HalconException HDevExpDefaultException1)
          {
            // Releases the working copy on the error path. The partly built output is not disposed
            // here.
            ho_ResultObj.Dispose();

            throw HDevExpDefaultException1;
          }
        }

        /// <summary>
        /// Four-level version: four nested loops, each bound read from the vector at the current
        /// outer indices, with the same copy, concatenate and swap steps and the same exception
        /// cleanup.
        /// </summary>
        public static void HTV_Vector_to_ObjectConcat_4d(HalconDotNet.HObjectVector hvec_i_Vector, out HalconDotNet.HObject ho_o_ObjConcat, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local iconic variables
          HalconDotNet.HObject ho_ResultObj = null;

          // Local control variables
          HalconDotNet.HTuple hv_Index = null, hv_Index1 = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_Index2 = new HalconDotNet.HTuple(), hv_Index3 = new HalconDotNet.HTuple();

          // Initialize local and output iconic variables
          HOperatorSet.GenEmptyObj(out ho_o_ObjConcat);
          HOperatorSet.GenEmptyObj(out ho_ResultObj);
          try
          {
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            ho_o_ObjConcat.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_ObjConcat);
            HTuple hv_hvec_i_VectorLengthIndex = new HTuple(hvec_i_Vector.Length) - 1;
            HTuple hv_hvec_i_VectorLengthStep = 1;
            for (hv_Index = 0; hv_Index.Continue(hv_hvec_i_VectorLengthIndex, hv_hvec_i_VectorLengthStep); hv_Index = hv_Index.TupleAdd(hv_hvec_i_VectorLengthStep))
            {
              HTuple hv_Index1End = new HTuple(hvec_i_Vector[hv_Index].Length) - 1;
              HTuple hv_Index1Step = 1;
              for (hv_Index1 = 0; hv_Index1.Continue(hv_Index1End, hv_Index1Step); hv_Index1 = hv_Index1.TupleAdd(hv_Index1Step))
              {
                HTuple hv_Index2End = new HTuple(hvec_i_Vector[hv_Index][hv_Index1].Length) - 1;
                HTuple hv_Index2Step = 1;
                for (hv_Index2 = 0; hv_Index2.Continue(hv_Index2End, hv_Index2Step); hv_Index2 = hv_Index2.TupleAdd(hv_Index2Step))
                {
                  // The innermost bound is read per third-level element; an empty one skips
                  // straight to the next.
                  HTuple hv_Index3End = new HTuple(hvec_i_Vector[hv_Index][hv_Index1][hv_Index2].Length) - 1;
                  HTuple hv_Index3Step = 1;
                  for (hv_Index3 = 0; hv_Index3.Continue(hv_Index3End, hv_Index3Step); hv_Index3 = hv_Index3.TupleAdd(hv_Index3Step))
                  {
                    ho_ResultObj.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                      // Four indices select the leaf; its copy replaces the previous working copy
                      // released just above.
                      ho_ResultObj = hvec_i_Vector[hv_Index][hv_Index1][hv_Index2][hv_Index3].O.CopyObj(1, -1);
                    }
                    //连接到现在的输出图像中去
                    HObject temp;
                    HOperatorSet.ConcatObj(ho_o_ObjConcat, ho_ResultObj, out temp);
                    ho_o_ObjConcat.Dispose();
                    ho_o_ObjConcat = temp;
                  }
                }
              }
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "Vertor translate success ";


            ho_ResultObj.Dispose();

            return;

          }
          catch (HalconException HDevExpDefaultException1)
          {
            // The error path mirrors the three-level version: release the working copy, then
            // rethrow.
            ho_ResultObj.Dispose();

            throw HDevExpDefaultException1;
          }

        }

        /// <summary>
        /// Joins the tuple of each element of a one-level tuple vector into one flat tuple. Element
        /// tuples [1,2], [] and [3] yield [1,2,3]. An empty vector yields an empty tuple with
        /// ErrCode 0. No iconic objects are involved, so no disposal steps are needed.
        /// </summary>
        public static void HTV_Vector_to_Tuple_1d(HalconDotNet.HTupleVector hvec_i_Vector, out HalconDotNet.HTuple hv_o_Tuple, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local control variables
          HalconDotNet.HTuple hv_Index = null, hv_tupleTemp = new HalconDotNet.HTuple();

          hv_o_ErrCode = -2;
          hv_o_ErrStr = "initializing";
          //将HTuple型的向量类型转化为HTuple型的一维数组
          hv_o_Tuple = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_hvec_i_VectorLengthIndex = new HTuple(hvec_i_Vector.Length) - 1;
          HalconDotNet.HTuple hv_hvec_i_VectorLengthStep = 1;
          for (hv_Index = 0; hv_Index.Continue(hv_hvec_i_VectorLengthIndex, hv_hvec_i_VectorLengthStep); hv_Index = hv_Index.TupleAdd(hv_hvec_i_VectorLengthStep))
          {
            // The element tuple is cloned before joining, so the result does not share the
            // vector's tuple.
            hv_tupleTemp = hvec_i_Vector[hv_Index].T.Clone();
            // TupleConcat returns a new tuple, which replaces the accumulator, so values keep
            // element order.
            hv_o_Tuple = hv_o_Tuple.TupleConcat(hv_tupleTemp);
          }
          hv_o_ErrCode = 0;
          hv_o_ErrStr = "Vertor translate success ";

          return;
        }

        /// <summary>
        /// Two-level tuple flattening. For [[[1],[2,3]],[[4]]]-style nesting the inner tuples are
        /// joined in index order, giving [1,2,3,4]; empty inner vectors contribute nothing.
        /// </summary>
        public static void HTV_Vector_to_Tuple_2d(HalconDotNet.HTupleVector hvec_i_Vector, out HalconDotNet.HTuple hv_o_Tuple, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local control variables
          HalconDotNet.HTuple hv_Index = null, hv_Index1 = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_tupleTemp = new HalconDotNet.HTuple();

          hv_o_ErrCode = -2;
          hv_o_ErrStr = "initializing";
          //将HTuple型的向量类型转化为HTuple型的一维数组
          hv_o_Tuple = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_hvec_i_VectorLengthIndex = new HTuple(hvec_i_Vector.Length) - 1;
          HalconDotNet.HTuple hv_hvec_i_VectorLengthStep = 1;
          for (hv_Index = 0; hv_Index.Continue(hv_hvec_i_VectorLengthIndex, hv_hvec_i_VectorLengthStep); hv_Index = hv_Index.TupleAdd(hv_hvec_i_VectorLengthStep))
          {
            // The inner bound is taken per outer element, allowing inner vectors of differing
            // lengths.
            HTuple hv_Index1End = new HTuple(hvec_i_Vector[hv_Index].Length) - 1;
            HTuple hv_Index1Step = 1;
            for (hv_Index1 = 0; hv_Index1.Continue(hv_Index1End, hv_Index1Step); hv_Index1 = hv_Index1.TupleAdd(hv_Index1Step))
            {
              hv_tupleTemp = hvec_i_Vector[hv_Index][hv_Index1].T.Clone();
              hv_o_Tuple = hv_o_Tuple.TupleConcat(hv_tupleTemp);
            }
          }
          hv_o_ErrCode = 0;
          hv_o_ErrStr = "Vertor translate success ";
          return;
        }

        /// <summary>
        /// Three-level tuple flattening with the same clone-and-join step at the innermost loop.
        /// </summary>
        public static void HTV_Vector_to_Tuple_3d(HalconDotNet.HTupleVector hvec_i_Vector, out HalconDotNet.HTuple hv_o_Tuple, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local control variables
          HalconDotNet.HTuple hv_Index = null, hv_Index1 = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_Index2 = new HalconDotNet.HTuple(), hv_tupleTemp = new HalconDotNet.HTuple();

          hv_o_ErrCode = -2;
          hv_o_ErrStr = "initializing";
          //将HTuple型的向量类型转化为HTuple型的一维数组
          hv_o_Tuple = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_hvec_i_VectorLengthIndex = new HTuple(hvec_i_Vector.Length) - 1;
          HalconDotNet.HTuple hv_hvec_i_VectorLengthStep = 1;
          for (hv_Index = 0; hv_Index.Continue(hv_hvec_i_VectorLengthIndex, hv_hvec_i_VectorLengthStep); hv_Index = hv_Index.TupleAdd(hv_hvec_i_VectorLengthStep))
          {
            HTuple hv_Index1End = new HTuple(hvec_i_Vector[hv_Index].Length) - 1;
            HTuple hv_Index1Step = 1;
            for (hv_Index1 = 0; hv_Index1.Continue(hv_Index1End, hv_Index1Step); hv_Index1 = hv_Index1.TupleAdd(hv_Index1Step))
            {
              HTuple hv_Index2End = new HTuple(hvec_i_Vector[hv_Index][hv_Index1].Length) - 1;
              HTuple hv_Index2Step = 1;
              for (hv_Index2 = 0; hv_Index2.Continue(hv_Index2End, hv_Index2Step); hv_Index2 = hv_Index2.TupleAdd(hv_Index2Step))
              {
                // Leaf tuples are reached through three indices and appended in depth-first order.
                hv_tupleTemp = hvec_i_Vector[hv_Index][hv_Index1][hv_Index2].T.Clone();
                hv_o_Tuple = hv_o_Tuple.TupleConcat(hv_tupleTemp);
              }
            }
          }
          hv_o_ErrCode = 0;
          hv_o_ErrStr = "Vertor translate success ";

          return;
        }

        /// <summary>
        /// Four-level tuple flattening. Each loop bound is read from the vector at the current
        /// outer indices, and leaves are appended depth first.
        /// </summary>
        public static void HTV_Vector_to_Tuple_4d(HalconDotNet.HTupleVector hvec_i_Vector, out HalconDotNet.HTuple hv_o_Tuple, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local control variables
          HalconDotNet.HTuple hv_Index = null, hv_Index1 = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_Index2 = new HalconDotNet.HTuple(), hv_Index3 = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_tupleTemp = new HalconDotNet.HTuple();

          hv_o_ErrCode = -2;
          hv_o_ErrStr = "initializing";
          //将HTuple型的向量类型转化为HTuple型的一维数组
          hv_o_Tuple = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_hvec_i_VectorLengthIndex = new HTuple(hvec_i_Vector.Length) - 1;
          HalconDotNet.HTuple hv_hvec_i_VectorLengthStep = 1;
          for (hv_Index = 0; hv_Index.Continue(hv_hvec_i_VectorLengthIndex, hv_hvec_i_VectorLengthStep); hv_Index = hv_Index.TupleAdd(hv_hvec_i_VectorLengthStep))
          {
            HTuple hv_Index1End = new HTuple(hvec_i_Vector[hv_Index].Length) - 1;
            HTuple hv_Index1Step = 1;
            for (hv_Index1 = 0; hv_Index1.Continue(hv_Index1End, hv_Index1Step); hv_Index1 = hv_Index1.TupleAdd(hv_Index1Step))
            {
              HTuple hv_Index2End = new HTuple(hvec_i_Vector[hv_Index][hv_Index1].Length) - 1;
              HTuple hv_Index2Step = 1;
              for (hv_Index2 = 0; hv_Index2.Continue(hv_Index2End, hv_Index2Step); hv_Index2 = hv_Index2.TupleAdd(hv_Index2Step))
              {
                HTuple hv_Index3End = new HTuple(hvec_i_Vector[hv_Index][hv_Index1][hv_Index2].Length) - 1;
                HTuple hv_Index3Step = 1;
                for (hv_Index3 = 0; hv_Index3.Continue(hv_Index3End, hv_Index3Step); hv_Index3 = hv_Index3.TupleAdd(hv_Index3Step))
                {
                  // The innermost leaf tuple is cloned, then joined onto the running result.
                  hv_tupleTemp = hvec_i_Vector[hv_Index][hv_Index1][hv_Index2][hv_Index3].T.Clone();
                  hv_o_Tuple = hv_o_Tuple.TupleConcat(hv_tupleTemp);
                }
              }
            }
          }
          hv_o_ErrCode = 0;
          hv_o_ErrStr = "Vertor translate success ";

          return;
        }

        /// <summary>
        /// Lists the subdirectories of the given path and reduces them to FOV names. It picks the
        /// directories whose FOV name equals i_FovName and takes the one at position i_ImageIdx
        /// among them. Every image file under that directory, including subfolders, is read, and
        /// all of them are stacked as channels of one image. ImageVerifyNum reports how many
        /// directories share that FOV name, and ImageFiles lists the files that were read.
        /// </summary>
        public static void HTV_Create_Multichannel_Image(out HalconDotNet.HObject ho_o_MultiImage, HalconDotNet.HTuple hv_i_ImageFilesPath, HalconDotNet.HTuple hv_i_FovName, HalconDotNet.HTuple hv_i_ImageIdx, out HalconDotNet.HTuple hv_o_ImageVerifyNum, out HalconDotNet.HTuple hv_o_ImageFiles, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {

          // Local iconic variables
          HalconDotNet.HObject ho_MultiImageTemp = null;
          HalconDotNet.HObject ho_ImageTemp = null;

          // Local control variables
          HalconDotNet.HTuple hv_AllDirectory = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_FoundFiles = new HalconDotNet.HTuple(), hv_Strs = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_Substrings = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_StrsUni = new HalconDotNet.HTuple(), hv_i = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_FovIndex = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_FovName2 = new HalconDotNet.HTuple(), hv_imageDir = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_imageDirFilter = new HalconDotNet.HTuple(), hv_Index = new HalconDotNet.HTuple();
          HalconDotNet.HTuple hv_ImageObjNum = new HalconDotNet.HTuple();

          HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_MultiImage);
          HalconDotNet.HOperatorSet.GenEmptyObj(out ho_MultiImageTemp);
          HalconDotNet.HOperatorSet.GenEmptyObj(out ho_ImageTemp);
          //创建一幅多通道的图像，硬盘上一个文件夹里的图像为一"个"通道（包括该文件夹里的子目录里的图像）
          hv_o_ErrCode = -2;
          hv_o_ErrStr = "initializing";
          hv_o_ImageFiles = new HalconDotNet.HTuple();
          hv_o_ImageVerifyNum = 0;
          // The output is reset to an empty object, so every early return leaves the caller an
          // empty image.
          ho_o_MultiImage.Dispose();
          HOperatorSet.GenEmptyObj(out ho_o_MultiImage);
          // A negative index is rejected before any disk access.
          if ((int)(new HTuple(hv_i_ImageIdx.TupleLess(0))) != 0)
          {
            hv_o_ErrCode = -1;
            hv_o_ErrStr = "para i_ImageIdx is illegal";
            ho_MultiImageTemp.Dispose();
            ho_ImageTemp.Dispose();

            return;
          }
          // ListFiles with "directories" returns directory entries under the given path, not
          // files.
          HOperatorSet.ListFiles(hv_i_ImageFilesPath, "directories", out hv_AllDirectory);
          // The directory list is narrowed by the regular expression pattern before names are
          // extracted.
          HOperatorSet.TupleRegexpSelect(hv_AllDirectory, "-Fov_*", out hv_AllDirectory);
          // The captured group is the text after "Fov_" up to a backslash. The match position in
          // Substrings is later used as a position in AllDirectory.
          HOperatorSet.TupleRegexpMatch(hv_AllDirectory, "Fov_(.*)\\\\", out hv_Substrings);
          // No FOV name could be extracted, so the folder layout is rejected.
          if ((int)(new HTuple(new HTuple(hv_Substrings.TupleLength()).TupleEqual(0))) != 0)
          {
            hv_o_ErrCode = -1;
            hv_o_ErrStr = "imageFile format is error";
            ho_MultiImageTemp.Dispose();
            ho_ImageTemp.Dispose();

            return;
          }
          //按照现在的机型工程来解析文件，FOV的区分依靠FOV的命名来解析
          hv_StrsUni = new HTuple();
          hv_Strs = hv_Substrings.Clone();
          // Removes duplicate names. The loop can run at most once per extracted name and ends
          // early once none remain.
          for (hv_i = 0; (int)hv_i <= (int)((new HTuple(hv_Substrings.TupleLength())) - 1); hv_i = (int)hv_i + 1)
          {
            // Takes the first remaining name, records it, then removes it from the remaining list.
            // [A,B,A] gives A, then B, then stops with StrsUni = [A,B].
            hv_FovName2 = hv_Strs.TupleSelect(0);
            hv_StrsUni = hv_StrsUni.TupleConcat(hv_FovName2);
            HOperatorSet.TupleDifference(hv_Strs, hv_FovName2, out hv_Strs);
            // Comparing against an empty tuple checks whether every name has been consumed.
            if ((int)(new HTuple(hv_Strs.TupleEqual(new HTuple()))) != 0)
            {
              break;
            }
          }
          // TupleFind yields -1 when i_FovName is not among the unique names, which is caught just
          // below.
          HOperatorSet.TupleFind(hv_StrsUni, hv_i_FovName, out hv_FovIndex);
          if ((int)(new HTuple(hv_FovIndex.TupleLess(0))) != 0)
          {
            hv_o_ErrCode = -1;
            hv_o_ErrStr = "fovName is illegal";
            ho_MultiImageTemp.Dispose();
            ho_ImageTemp.Dispose();

            return;
          }
          // The unique name is mapped back to every position in Substrings holding it. Those
          // positions then select the matching directories.
          hv_FovName2 = hv_StrsUni.TupleSelect(hv_FovIndex);
          HOperatorSet.TupleFind(hv_Substrings, hv_FovName2, out hv_FovIndex);
          // imageDir may hold several directories with the same FOV name. Three of them make
          // indices 0 to 2 valid.
          HOperatorSet.TupleSelect(hv_AllDirectory, hv_FovIndex, out hv_imageDir);
          hv_imageDirFilter = hv_imageDir.Clone();
          // An index equal to or beyond the number of matching directories is rejected. With three
          // directories, index 3 fails here.
          if ((int)(new HTuple(hv_i_ImageIdx.TupleGreaterEqual(new HTuple(hv_imageDirFilter.TupleLength())))) != 0)
          {
            hv_o_ErrCode = -1;
            hv_o_ErrStr = "para i_ImageIdx is illegal";
            ho_MultiImageTemp.Dispose();
            ho_ImageTemp.Dispose();

            return;
          }
          // This count is set before files are read, so it is reported even when the image turns
          // out empty.
          hv_o_ImageVerifyNum = new HTuple(hv_imageDirFilter.TupleLength());
          // Files in these extensions are listed recursively, so images in subfolders of the
          // chosen directory count too.
          list_image_files(hv_imageDirFilter.TupleSelect(hv_i_ImageIdx), ((((((new HTuple(".bmp")).TupleConcat(".tiff")).TupleConcat(".tif")).TupleConcat(".jpg")).TupleConcat(
            ".jpeg")).TupleConcat(".png")), "recursive", out hv_FoundFiles);
          // The accumulator is reset before the read loop.
          ho_MultiImageTemp.Dispose();
          HOperatorSet.GenEmptyObj(out ho_MultiImageTemp);
          // Files are read in the order they were listed; each one becomes one or more channels of
          // the result.
          for (hv_Index = 0; (int)hv_Index <= (int)((new HTuple(hv_FoundFiles.TupleLength())) - 1); hv_Index = (int)hv_Index + 1)
          {
            ho_ImageTemp.Dispose();
            HOperatorSet.ReadImage(out ho_ImageTemp, hv_FoundFiles.TupleSelect(hv_Index));
            HObject temp;
            // The first file seeds the image, since there is nothing yet to append to. Later files
            // go through AppendChannel.
            if ((int)hv_Index == 0)
            {
              temp = ho_ImageTemp.CopyObj(1, -1);
            }
            else
            {
              // AppendChannel adds the channels of the new image after those already collected.
              HOperatorSet.AppendChannel(ho_MultiImageTemp, ho_ImageTemp, out temp);
            }
            ho_MultiImageTemp.Dispose();
            ho_MultiImageTemp = temp;
          }
          // With no files found, the accumulator is still the empty object from before the loop,
          // so the count is 0.
          HOperatorSet.CountObj(ho_MultiImageTemp, out hv_ImageObjNum);
          if ((int)(new HTuple(hv_ImageObjNum.TupleGreater(0))) != 0)
          {
            // File names are reported only on success, matching the channels that were stacked.
            hv_o_ImageFiles = hv_FoundFiles.Clone();
            ho_o_MultiImage.Dispose();
            // The result is copied out because the accumulator is disposed at the end of the
            // method.
            ho_o_MultiImage = ho_MultiImageTemp.CopyObj(1, -1);
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "create image Success";
          }
          else
          {
            // No images were found in the chosen directory; the output stays empty, but
            // ImageVerifyNum keeps its count.
            hv_o_ErrCode = -1;
            hv_o_ErrStr = "image file is empty";
          }

          // Local objects are released on the normal path; the output image is left to the caller.
          ho_MultiImageTemp.Dispose();
          ho_ImageTemp.Dispose();

          return;
        }

    }
}
