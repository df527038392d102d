/*
 * Builds a golden mean image and a standard-deviation image from a set of golden IC images.
 * HTV_get_goldenModel_TrainImages first selects training images and matched regions, using
 * per-image match scores, the image-transform matrices and a minimum score.
 * HTV_gen_mean_standard_image then turns those into the output mean and std images, subject to a
 * minimum training-set size and optional refinement. The outcome is reported through an error code
 * and message, and the intermediate objects are disposed on every exit.
 */
#pragma warning disable 1591

namespace LFAOIRecipe.Algorithm
{
	using HalconDotNet;

	public partial class Model_RegionAlg
	{

		/// <summary>
		/// On any early return, ho_o_MeanImage and ho_o_StdImage are the empty objects created
		/// below. The error code is -1 on failure and 0 on success.
		/// </summary>
		public static void HTV_CreateGoldenImage_Match_Recipe(HObject ho_i_GoldenIcImages,
		   HObject ho_i_InspectRegs, HObject ho_i_MeanImageAll, HObject ho_i_StdImageAll,
		   HObject ho_i_TarRegs, out HObject ho_o_MeanImage, out HObject ho_o_StdImage,
		   HTupleVector hvec_i_MatchScore, HTupleVector hvec_i_HomMat2DToImage, HTuple hv_i_MinScore,
		   HTuple hv_i_MinTrainSet, HTuple hv_i_IsRefine, HTuple hv_i_RefineThresh, out HTuple hv_o_ErrCode,
		   out HTuple hv_o_ErrString)
		{
			HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
			HOperatorSet.GenEmptyObj(out ho_o_StdImage);

			HOperatorSet.GenEmptyObj(out HObject ho_TrainImageVec);
			HOperatorSet.GenEmptyObj(out HObject ho_MeanImageVec);
			HOperatorSet.GenEmptyObj(out HObject ho_StdImageVec);
			HOperatorSet.GenEmptyObj(out HObject ho_MatchSelectedRegs);
			HTuple hv_TrainImageNums = null, hv_TrainNums = null;
			HTuple hv_GetModelTrainImagesState = null, hv_GetModelTrainImagesStatus = null;
			HTuple hv_GenMeanImageState = null, hv_GenMeanImageStatus = null;
			try
			{

				hv_o_ErrCode = -2;
				hv_o_ErrString = "initializing";


				//i_TrainImages,i_InspectRegs,i_MeanImage影像數目相等!!!!!!!
				HOperatorSet.CountObj(ho_i_GoldenIcImages, out hv_TrainImageNums);

				// TupleLessEqual gives 1 when the count is 0 or less, so a count of 0 takes this
				// branch.
				if ((int)(new HTuple(hv_TrainImageNums.TupleLessEqual(0))) != 0)
				{
					hv_o_ErrCode = -1;

					hv_o_ErrString = "i_TrainImages is empty";

					ho_TrainImageVec.Dispose();
					ho_MeanImageVec.Dispose();
					ho_StdImageVec.Dispose();
					ho_MatchSelectedRegs.Dispose();
					return;
				}

				// The empty placeholders are released here because the next call hands back new
				// objects through these out variables. Without this, the empty objects would lose
				// their last reference without being disposed.
				ho_TrainImageVec.Dispose();
				ho_MeanImageVec.Dispose();
				ho_StdImageVec.Dispose();
				ho_MatchSelectedRegs.Dispose();

				//vector版GetModelTrainImages（mark media版用的）,輸入影像只會有一張
				HTV_get_goldenModel_TrainImages(ho_i_GoldenIcImages, ho_i_MeanImageAll,
					ho_i_InspectRegs, out ho_TrainImageVec, out ho_MeanImageVec, out ho_StdImageVec,
					out ho_MatchSelectedRegs, hvec_i_MatchScore, hvec_i_HomMat2DToImage, hv_i_MinScore,
					out hv_TrainNums, out hv_GetModelTrainImagesState, out hv_GetModelTrainImagesStatus);

				// Any nonzero state from the helper is treated as failure, and the output images
				// are left empty.
				if ((int)(new HTuple(hv_GetModelTrainImagesState.TupleNotEqual(0))) != 0)
				{
					hv_o_ErrCode = -1;

					hv_o_ErrString = "HTV_get_goldenModel_TrainImages is error!";

					ho_TrainImageVec.Dispose();
					ho_MeanImageVec.Dispose();
					ho_StdImageVec.Dispose();
					ho_MatchSelectedRegs.Dispose();
					return;
				}

				// The empty output objects are released before the call replaces them through its
				// out parameters.
				ho_o_MeanImage.Dispose();
				ho_o_StdImage.Dispose();





				//vector版gen_mean_standard_image（mark media版用的）
				HTV_gen_mean_standard_image(ho_MatchSelectedRegs, ho_i_InspectRegs, ho_i_MeanImageAll,
					ho_i_StdImageAll, ho_TrainImageVec, ho_MeanImageVec, ho_StdImageVec, out ho_o_MeanImage,
					out ho_o_StdImage, hv_TrainNums, hv_i_MinTrainSet, hv_i_IsRefine, hv_i_RefineThresh,
					out hv_GenMeanImageState, out hv_GenMeanImageStatus);

				// A nonzero state here returns the error code -1. The output images are whatever
				// the helper assigned.
				if ((int)(new HTuple(hv_GenMeanImageState.TupleNotEqual(0))) != 0)
				{
					hv_o_ErrCode = -1;

					hv_o_ErrString = "HTV_gen_mean_standard_image is error!";

					ho_TrainImageVec.Dispose();
					ho_MeanImageVec.Dispose();
					ho_StdImageVec.Dispose();
					ho_MatchSelectedRegs.Dispose();
					return;
				}

				hv_o_ErrCode = 0;
				hv_o_ErrString = "Gen GoldenImage Success";


				ho_TrainImageVec.Dispose();
				ho_MeanImageVec.Dispose();
				ho_StdImageVec.Dispose();
				ho_MatchSelectedRegs.Dispose();
			}
			catch (HalconException HDevExpDefaultException)
			{
				// The temporaries are freed before the HALCON exception is passed on to the
				// caller.
				ho_TrainImageVec.Dispose();
				ho_MeanImageVec.Dispose();
				ho_StdImageVec.Dispose();
				ho_MatchSelectedRegs.Dispose();

				throw HDevExpDefaultException;
			}
		}

	}
}
#pragma warning restore 1591
