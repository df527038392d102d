// Stand-in for the vision engine's .NET interface (HalconDotNet): tuple and object vectors.
// Written from the project's call sites; see README.md.
using System.Collections.Generic;

namespace HalconDotNet
{
    /// <summary>
    /// A tree of the given depth; leaves (depth 0) hold one value. Reading a missing child
    /// creates it, so callers can write into a fresh vector.
    /// </summary>
    public abstract class HVector
    {
        internal readonly int Depth;
        internal readonly List<HVector> Children = new List<HVector>();

        protected HVector(int depth) { Depth = depth; }

        public int Length => Children.Count;

        internal abstract HVector NewChild();
        internal abstract HVector Copy();

        internal HVector Child(int index)
        {
            if (Depth == 0 || index < 0) throw new HalconException("Invalid vector index " + index);
            while (Children.Count <= index) Children.Add(NewChild());
            return Children[index];
        }

        internal void SetChild(int index, HVector value)
        {
            Child(index);
            Children[index] = value.Copy();
        }

        internal void InsertChild(int index, HVector value)
        {
            if (Depth == 0 || index < 0) throw new HalconException("Invalid vector index " + index);
            while (Children.Count < index) Children.Add(NewChild());
            Children.Insert(index, value.Copy());
        }

        internal void CopyChildrenFrom(HVector source)
        {
            foreach (HVector c in source.Children) Children.Add(c.Copy());
        }

        public void Remove(int index)
        {
            if (index >= 0 && index < Children.Count) Children.RemoveAt(index);
        }

        public void Clear() => Children.Clear();

        /// <summary>
        /// Dispose only empties the child list and leaves the HObjects in the leaves undisposed,
        /// whereas HALCON's HObjectVector.Dispose also disposes the iconic objects it holds.
        /// </summary>
        public virtual void Dispose() => Children.Clear();
    }

    public class HTupleVector : HVector
    {
        private HTuple t = new HTuple();

        public HTupleVector(int dimension) : base(dimension) { }
        public HTupleVector(HTuple tuple) : base(0) { t = new HTuple(tuple); }

        public HTuple T
        {
            get { if (Depth != 0) throw new HalconException("Vector is not a leaf"); return t; }
            set { if (Depth != 0) throw new HalconException("Vector is not a leaf"); t = new HTuple(value); }
        }

        internal override HVector NewChild() => Depth == 1 ? new HTupleVector(new HTuple()) : new HTupleVector(Depth - 1);

        internal override HVector Copy()
        {
            if (Depth == 0) return new HTupleVector(t);
            var v = new HTupleVector(Depth);
            v.CopyChildrenFrom(this);
            return v;
        }

        public HTupleVector this[int index]
        {
            get => (HTupleVector)Child(index);
            set => SetChild(index, value);
        }

        public HTupleVector this[HTuple index]
        {
            get => this[index.I];
            set => this[index.I] = value;
        }

        public HTupleVector Insert(int index, HTupleVector vector) { InsertChild(index, vector); return this; }
        public HTupleVector Clone() => (HTupleVector)Copy();

        public HTupleVector Concat(HTupleVector vector)
        {
            var v = Clone();
            v.CopyChildrenFrom(vector);
            return v;
        }

        /// <summary>All leaf tuples, depth first, in one tuple.</summary>
        public HTuple ConvertVectorToTuple()
        {
            if (Depth == 0) return new HTuple(t);
            var r = new HTuple();
            foreach (HTupleVector c in Children) r = r.TupleConcat(c.ConvertVectorToTuple());
            return r;
        }
    }

    public class HObjectVector : HVector
    {
        private HObject o = new HObject();

        public HObjectVector(int dimension) : base(dimension) { }
        public HObjectVector(HTuple dimension) : base(dimension.I) { }
        public HObjectVector(HObject obj) : base(0) { o = new HObject(obj); }

        public HObject O
        {
            get { if (Depth != 0) throw new HalconException("Vector is not a leaf"); return o; }
            set { if (Depth != 0) throw new HalconException("Vector is not a leaf"); o = new HObject(value); }
        }

        internal override HVector NewChild() => Depth == 1 ? new HObjectVector(new HObject()) : new HObjectVector(Depth - 1);

        internal override HVector Copy()
        {
            if (Depth == 0) return new HObjectVector(o);
            var v = new HObjectVector(Depth);
            v.CopyChildrenFrom(this);
            return v;
        }

        public HObjectVector this[int index]
        {
            get => (HObjectVector)Child(index);
            set => SetChild(index, value);
        }

        public HObjectVector this[HTuple index]
        {
            get => this[index.I];
            set => this[index.I] = value;
        }

        public HObjectVector At(int index)
        {
            if (index < 0 || index >= Length) throw new HalconException("Vector index out of range: " + index);
            return this[index];
        }

        public HObjectVector At(HTuple index) => At(index.I);
        public HObjectVector Insert(int index, HObjectVector vector) { InsertChild(index, vector); return this; }
        public HObjectVector Clone() => (HObjectVector)Copy();

        public HObjectVector Concat(HObjectVector vector)
        {
            var v = Clone();
            v.CopyChildrenFrom(vector);
            return v;
        }
    }
}
