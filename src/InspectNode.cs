using System.Collections.Generic;

namespace LFAOIRecipe
{
    /// <summary>
    /// Turns the error and defect codes of the inspection procedures (src/Algorithm) into short
    /// texts. A number can mean different things in different categories, so each text covers
    /// every use of its code.
    /// </summary>
    internal static class InspectNode
    {
        private static readonly Dictionary<int, string> dieErrorTexts = new Dictionary<int, string>
        {
            // Procedure status codes: -2 is the start value, -1 a bad parameter or a failed sub-step.
            { -2, "Not inspected (still initializing)" },
            { -1, "Inspection failed (bad parameter or step error)" },
            { 0, "OK" },
            // Defect type 1 (HTV_Ic_Inspect_GoldenModel); as a status or die code, 1 means NG.
            { 1, "IC missing (NG)" },
            // Defect type 2 is the row/column offset; die code 2 (SELBEMEX_AOI_Inspect) means the
            // fail regions, defect types and image indices of a search region differ in count.
            { 2, "IC position shift / die result inconsistent" },
            { 3, "IC angle shift" },
            { 4, "IC reversed (rotated 180 degrees)" },
            { 5, "IC not located (wrong IC)" },
            { 7, "IC surface defect (sub region)" },
            { 8, "IC surface defect" },
            { 9, "Epoxy insufficient or missing" },
            { 10, "Bond over/under size" },
            // Wire ends too far from the pads, broken or absent line, or no wire beside the ball.
            { 12, "Broken or missing wire" },
            { 13, "Curved wire" },
            // Bond model location failed, or no ball found in the around-ball check.
            { 14, "Bond not located / ball missing" },
            { 15, "Ball shift" },
            { 17, "PegRack surface dirty" },
            { 22, "Bond missing" },
            { 24, "Wire tail too long" },
            { 27, "Frame not found" },
            { 29, "Bridge surface dirty" },
            { 30, "Frame surface dirty" },
            { 31, "Surface dirty (rack surface / around ball)" },
            // An image index of -1 skips the step and reports its whole region as failed.
            { 32, "No image assigned (step skipped)" },
        };

        public static string DieErrorDescript(int code)
        {
            return dieErrorTexts.TryGetValue(code, out string text) ? text : "Unknown error code " + code;
        }
    }
}
