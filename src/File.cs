using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    /// <summary>
    /// Model files of the recipe. The model type is the editor's: 0 is an NCC model and 1 a shape
    /// model, which Model_Type.tup names "ncc" and "shape"; HTV_read_bond_model reads PosModel.dat
    /// with the reader of that type.
    /// </summary>
    public static class File
    {
        /// <summary>
        /// Any other type reads nothing and gives an empty tuple, as the bond reader does.
        /// </summary>
        public static HTuple ReadModel(string path, int modelType)
        {
            HTuple modelId = new HTuple();
            if (modelType == 0)
                HOperatorSet.ReadNccModel(path, out modelId);
            else if (modelType == 1)
                HOperatorSet.ReadShapeModel(path, out modelId);
            return modelId;
        }

        /// <summary>
        /// Writes the first model of modelId, the one a PosModel file holds. An empty tuple (no
        /// model created or loaded) or another type writes nothing.
        /// </summary>
        public static void SaveModel(string path, int modelType, HTuple modelId)
        {
            if (modelId.TupleLength().I == 0)
                return;
            if (modelType == 0)
                HOperatorSet.WriteNccModel(modelId.TupleSelect(0), path);
            else if (modelType == 1)
                HOperatorSet.WriteShapeModel(modelId.TupleSelect(0), path);
        }
    }
}
