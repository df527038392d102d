using LFAOIRecipe;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// DeepCopyByReflection itself cannot run here: its catch block shows a WPF message box, so the
    /// runtime needs the WPF assemblies to compile it. Its array copying is DeepCopyValuesArray.
    /// </summary>
    public class WireLineGauseAlgoParaTests
    {
        [Fact]
        public void ArrayFieldsAreCopied_OtherValuesShared()
        {
            var source = new WireLineGauseAlgoPara();
            double[] selMin = source.SelMin;
            string[] selMetric = source.SelMetric;

            var minCopy = (double[])WireLineGauseAlgoPara.DeepCopyValuesArray(selMin);
            var metricCopy = (string[])WireLineGauseAlgoPara.DeepCopyValuesArray(selMetric);
            minCopy[0] = selMin[0] + 1;
            metricCopy[0] = "changed";

            Assert.Equal(selMin.Length, minCopy.Length);
            Assert.NotEqual(selMin[0], minCopy[0]);
            Assert.NotEqual("changed", selMetric[0]);
            var ints = new[] { 1, 2 };
            Assert.NotSame(ints, WireLineGauseAlgoPara.DeepCopyValuesArray(ints));
            Assert.Equal(ints, (int[])WireLineGauseAlgoPara.DeepCopyValuesArray(ints));
            object other = new System.Collections.Generic.List<double> { 1 };
            Assert.Same(other, WireLineGauseAlgoPara.DeepCopyValuesArray(other));
        }
    }
}
