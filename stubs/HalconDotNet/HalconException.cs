// Stand-in for the vision engine's .NET interface (HalconDotNet): errors, disposal and threads.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;

namespace HalconDotNet
{
    /// <summary>An operator error; element 0 of ToHTuple is its numeric code.</summary>
    public class HalconException : Exception
    {
        internal int ErrorCode { get; }

        public HalconException(string message) : this(9000, message) { }
        public HalconException(HTuple message) : this(9000, message.ToString()) { }
        internal HalconException(int code, string message) : base(message) { ErrorCode = code; }

        public void ToHTuple(out HTuple exception)
        {
            exception = new HTuple(ErrorCode).TupleConcat(Message);
        }
    }

    /// <summary>Disposes the vectors added to it, except those handed on with Take.</summary>
    public class HDevDisposeHelper : IDisposable
    {
        private readonly List<HObjectVector> owned = new List<HObjectVector>();

        public HObjectVector Add(HObjectVector vector) { owned.Add(vector); return vector; }
        public HObjectVector Take(HObjectVector vector) { owned.Remove(vector); return vector; }

        public void Dispose()
        {
            foreach (HObjectVector v in owned) v.Dispose();
            owned.Clear();
        }
    }

    public class HDevThreadContext : IDisposable
    {
        public void Dispose() { }
    }

    /// <summary>
    /// A procedure call started "in parallel": here the callback runs at once on the calling
    /// thread, and ParJoin has nothing left to wait for.
    /// </summary>
    public class HDevThread
    {
        public delegate void ProcCallback(HDevThread devThread);

        private static long nextId;
        private readonly ProcCallback callback;
        private readonly Dictionary<int, HTuple> inputs = new Dictionary<int, HTuple>();
        private readonly Dictionary<int, (HObjectVector vector, HTuple index)> outputs = new Dictionary<int, (HObjectVector, HTuple)>();

        public HDevThread(HDevThreadContext context, ProcCallback proc, int numInputs, int numOutputs)
        {
            callback = proc;
        }

        public void SetInputCtrlParamTuple(int index, HTuple value) { inputs[index] = new HTuple(value); }
        public HTuple GetInputCtrlParamTuple(int index) => inputs[index];

        public void BindOutputIconicParamVector(int index, bool global, HObjectVector vector, HTuple vectorIndex)
        {
            outputs[index] = (vector, new HTuple(vectorIndex));
        }

        public void StoreOutputIconicParamObject(int index, HObject obj)
        {
            var (vector, at) = outputs[index];
            HVector v = vector;
            for (int k = 0; k < at.Count; k++)
            {
                int i = (int)at.Lng(k);
                if (k == at.Count - 1) v.SetChild(i, new HObjectVector(obj));
                else v = v.Child(i);
            }
        }

        public void ParStart(out HTuple threadId)
        {
            threadId = new HTuple(++nextId);
            callback(this);
        }

        public bool IsDirectCall() => true;
        public void Exit() { }
        public void Dispose() { }

        public static void ParJoin(HTuple threadIds) { }
    }
}
