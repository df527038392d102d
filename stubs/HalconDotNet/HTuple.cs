// Stand-in for the vision engine's .NET interface (HalconDotNet): the control tuple.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>
    /// An ordered list of values, each a long, a double or a string.
    /// </summary>
    public class HTuple
    {
        internal readonly List<object> V;

        public HTuple() { V = new List<object>(); }
        public HTuple(HTuple t) { V = t == null ? new List<object>() : new List<object>(t.V); }
        public HTuple(int i) : this() { V.Add((long)i); }
        public HTuple(long l) : this() { V.Add(l); }
        public HTuple(double d) : this() { V.Add(d); }
        public HTuple(string s) : this() { V.Add(s ?? ""); }
        public HTuple(params int[] values) : this() { foreach (int i in values) V.Add((long)i); }
        internal HTuple(IEnumerable<object> values) { V = new List<object>(values); }

        public static implicit operator HTuple(int i) => new HTuple(i);
        public static implicit operator HTuple(long l) => new HTuple(l);
        public static implicit operator HTuple(double d) => new HTuple(d);
        public static implicit operator HTuple(string s) => new HTuple(s);
        public static explicit operator int(HTuple t) => t.I;

        internal int Count => V.Count;
        internal static HTuple Of(IEnumerable<double> values) => new HTuple(values.Select(d => (object)d));
        internal static HTuple Of(IEnumerable<long> values) => new HTuple(values.Select(l => (object)l));
        internal static HTuple Of(IEnumerable<string> values) => new HTuple(values.Select(s => (object)s));
        internal static HTuple Bool(bool b) => new HTuple(b ? 1 : 0);

        /// <summary>Element 0 as an integer; a real is truncated.</summary>
        public int I
        {
            get
            {
                if (V.Count == 0) throw new HalconException("HTuple is empty");
                return (int)Num(V[0], "integer");
            }
        }

        /// <summary>Element 0 as a real (for classes that fill the project's gaps).</summary>
        public double D
        {
            get
            {
                if (V.Count == 0) throw new HalconException("HTuple is empty");
                return Num(V[0], "real");
            }
        }

        /// <summary>Element 0 as text (for classes that fill the project's gaps).</summary>
        public string S
        {
            get
            {
                if (V.Count == 0) throw new HalconException("HTuple is empty");
                return Str(V[0]);
            }
        }

        internal double Dbl(int i) => Num(V[i], "real");
        internal long Lng(int i) => V[i] is long l ? l : V[i] is double d ? (long)d : throw new HalconException("Wrong type of control parameter: string");
        internal double[] Dbls() => V.Select(o => Num(o, "real")).ToArray();
        internal string StrAt(int i) => Str(V[i]);

        internal static double Num(object o, string what)
        {
            if (o is long l) return l;
            if (o is double d) return d;
            throw new HalconException("Wrong type of control parameter: string where " + what + " expected");
        }

        internal static string Str(object o)
        {
            if (o is string s) return s;
            if (o is long l) return l.ToString(CultureInfo.InvariantCulture);
            double d = (double)o;
            string r = d.ToString("R", CultureInfo.InvariantCulture);
            if (r.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0) r += ".0";
            return r;
        }

        /// <summary>
        /// In this stub, reading by index returns a new one-element HTuple that holds a copy of the
        /// element, and writing past the end pads the gap with integer zeros before the value is
        /// stored. HalconDotNet's own indexer returns an HTupleElements object instead.
        /// </summary>
        public HTuple this[int index]
        {
            get
            {
                if (index < 0 || index >= V.Count) throw new HalconException("Index out of range: " + index);
                return new HTuple(new[] { V[index] });
            }
            set { SetAt(index, value); }
        }

        public HTuple this[HTuple index]
        {
            get
            {
                var r = new HTuple();
                for (int k = 0; k < index.Count; k++) r.V.Add(this[(int)index.Lng(k)].V[0]);
                return r;
            }
            set
            {
                for (int k = 0; k < index.Count; k++)
                    SetAt((int)index.Lng(k), value.Count == index.Count ? value[k] : value);
            }
        }

        private void SetAt(int index, HTuple value)
        {
            if (index < 0) throw new HalconException("Index out of range: " + index);
            if (value == null || value.Count == 0) throw new HalconException("Empty value for tuple element");
            while (V.Count <= index) V.Add(0L);
            V[index] = value.V[0];
        }

        public HTuple Clone() => new HTuple(this);
        public void Dispose() { }
        public override string ToString() => string.Join(",", V.Select(Str));

        /// <summary>Loop test of the engine's for loops.</summary>
        public bool Continue(HTuple end, HTuple step)
        {
            double v = D, e = end.D;
            return step.D > 0 ? v <= e : v >= e;
        }

        // ---- element-wise arithmetic ----
        private static HTuple Elementwise(HTuple a, HTuple b, Func<object, object, object> f)
        {
            if (a.Count == 0 || b.Count == 0) return new HTuple();
            if (a.Count != b.Count && a.Count != 1 && b.Count != 1)
                throw new HalconException("Tuples of different length: " + a.Count + " and " + b.Count);
            int n = Math.Max(a.Count, b.Count);
            var r = new HTuple();
            for (int i = 0; i < n; i++) r.V.Add(f(a.V[a.Count == 1 ? 0 : i], b.V[b.Count == 1 ? 0 : i]));
            return r;
        }

        private static HTuple Arith(HTuple a, HTuple b, Func<long, long, long> li, Func<double, double, double> di)
            => Elementwise(a, b, (x, y) => x is long lx && y is long ly ? (object)li(lx, ly) : di(Num(x, "number"), Num(y, "number")));

        private HTuple Map(Func<object, object> f) => new HTuple(V.Select(f));
        private HTuple MapD(Func<double, double> f) => new HTuple(V.Select(o => (object)f(Num(o, "number"))));

        public static HTuple operator +(HTuple a, HTuple b)
            => Elementwise(a, b, (x, y) => x is string || y is string ? Str(x) + Str(y)
                : x is long lx && y is long ly ? (object)(lx + ly) : Num(x, "") + Num(y, ""));
        public static HTuple operator -(HTuple a, HTuple b) => Arith(a, b, (x, y) => x - y, (x, y) => x - y);
        public static HTuple operator *(HTuple a, HTuple b) => Arith(a, b, (x, y) => x * y, (x, y) => x * y);
        public static HTuple operator /(HTuple a, HTuple b)
            => Arith(a, b, (x, y) => y == 0 ? throw new HalconException("Division by zero") : x / y, (x, y) => x / y);
        public static HTuple operator -(HTuple a) => a.Map(o => o is long l ? (object)(-l) : -Num(o, "number"));
        public static bool operator <(HTuple a, HTuple b) => Compare(a, b) < 0;
        public static bool operator >(HTuple a, HTuple b) => Compare(a, b) > 0;
        public static bool operator <=(HTuple a, HTuple b) => Compare(a, b) <= 0;
        public static bool operator >=(HTuple a, HTuple b) => Compare(a, b) >= 0;

        internal static int CompareElem(object x, object y)
        {
            if (x is string sx && y is string sy) return string.CompareOrdinal(sx, sy);
            if (x is string) return 1;
            if (y is string) return -1;
            return Num(x, "").CompareTo(Num(y, ""));
        }

        /// <summary>Whole-tuple order: element by element, then by length.</summary>
        private static int Compare(HTuple a, HTuple b)
        {
            for (int i = 0; i < Math.Min(a.Count, b.Count); i++)
            {
                int c = CompareElem(a.V[i], b.V[i]);
                if (c != 0) return c;
            }
            return a.Count.CompareTo(b.Count);
        }

        private static bool ElemEqual(object x, object y)
            => (x is string) == (y is string) && CompareElem(x, y) == 0;

        // ---- Tuple* methods ----
        public HTuple TupleAdd(HTuple b) => this + b;
        public HTuple TupleAbs() => Map(o => o is long l ? (object)Math.Abs(l) : Math.Abs(Num(o, "number")));
        public HTuple TupleNeg() => -this;
        public HTuple TupleFabs() => MapD(Math.Abs);
        public HTuple TupleCos() => MapD(Math.Cos);
        public HTuple TupleSin() => MapD(Math.Sin);
        public HTuple TupleExp() => MapD(Math.Exp);
        public HTuple TupleSqrt() => MapD(Math.Sqrt);
        public HTuple TupleRad() => MapD(d => d * Math.PI / 180.0);
        public HTuple TupleDeg() => MapD(d => d * 180.0 / Math.PI);
        public HTuple TupleInt() => Map(o => (object)(long)Num(o, "number"));
        public HTuple TuplePow(HTuple e) => Elementwise(this, e, (x, y) => Math.Pow(Num(x, "number"), Num(y, "number")));
        public HTuple TupleAnd(HTuple b) => Elementwise(this, b, (x, y) => (object)(Lg(x) != 0 && Lg(y) != 0 ? 1L : 0L));
        public HTuple TupleOr(HTuple b) => Elementwise(this, b, (x, y) => (object)(Lg(x) != 0 || Lg(y) != 0 ? 1L : 0L));
        public HTuple TupleNot() => Map(x => (object)(Lg(x) == 0 ? 1L : 0L));
        private static long Lg(object o) => o is long l ? l : o is double d ? (long)d : throw new HalconException("Wrong type of control parameter: string in a logical operation");

        public HTuple TupleConcat(HTuple b) => new HTuple(V.Concat(b.V));
        public HTuple TupleLength() => new HTuple(V.Count);
        public HTuple TupleEqual(HTuple b) => Bool(V.Count == b.Count && V.Zip(b.V, ElemEqual).All(x => x));
        public HTuple TupleNotEqual(HTuple b) => Bool(!(V.Count == b.Count && V.Zip(b.V, ElemEqual).All(x => x)));
        public HTuple TupleLess(HTuple b) => Bool(Compare(this, b) < 0);
        public HTuple TupleLessEqual(HTuple b) => Bool(Compare(this, b) <= 0);
        public HTuple TupleGreater(HTuple b) => Bool(Compare(this, b) > 0);
        public HTuple TupleGreaterEqual(HTuple b) => Bool(Compare(this, b) >= 0);
        public HTuple TupleIsNumber() => Map(o => (object)(o is string s ? (ParseNumber(s) != null ? 1L : 0L) : 1L));

        public HTuple TupleMax() => V.Count == 0 ? new HTuple() : new HTuple(new[] { V.Aggregate((a, b) => CompareElem(a, b) >= 0 ? a : b) });
        public HTuple TupleMin() => V.Count == 0 ? new HTuple() : new HTuple(new[] { V.Aggregate((a, b) => CompareElem(a, b) <= 0 ? a : b) });
        public HTuple TupleMax2(HTuple b) => Elementwise(this, b, (x, y) => CompareElem(x, y) >= 0 ? x : y);
        public HTuple TupleMin2(HTuple b) => Elementwise(this, b, (x, y) => CompareElem(x, y) <= 0 ? x : y);
        public HTuple TupleSum()
        {
            if (V.Count == 0) return new HTuple(0);
            if (V.All(o => o is long)) return new HTuple(V.Sum(o => (long)o));
            return new HTuple(V.Sum(o => Num(o, "number")));
        }

        /// <summary>Start indices of every occurrence of the sequence b; -1 if there is none.</summary>
        public HTuple TupleFind(HTuple b)
        {
            var r = new HTuple();
            if (b.Count > 0)
                for (int i = 0; i + b.Count <= V.Count; i++)
                {
                    bool ok = true;
                    for (int k = 0; k < b.Count && ok; k++) ok = ElemEqual(V[i + k], b.V[k]);
                    if (ok) r.V.Add((long)i);
                }
            if (r.Count == 0) r.V.Add(-1L);
            return r;
        }

        public HTuple TupleSelect(HTuple idx)
        {
            var r = new HTuple();
            for (int k = 0; k < idx.Count; k++)
            {
                long i = idx.Lng(k);
                if (i < 0 || i >= V.Count) throw new HalconException("Index out of range in TupleSelect: " + i);
                r.V.Add(V[(int)i]);
            }
            return r;
        }

        public HTuple TupleSelectRange(HTuple left, HTuple right)
        {
            int l = left.I, r = right.I;
            if (r == l - 1 && l >= 0 && l <= V.Count) return new HTuple();
            if (l < 0 || r >= V.Count || r < l) throw new HalconException("Wrong index range in TupleSelectRange");
            return new HTuple(V.Skip(l).Take(r - l + 1));
        }

        public HTuple TupleSortIndex()
            => Of(Enumerable.Range(0, V.Count).OrderBy(i => V[i], Comparer<object>.Create(CompareElem)).Select(i => (long)i));

        /// <summary>Splits each string at any of the separator characters; empty pieces are dropped.</summary>
        public HTuple TupleSplit(HTuple separators)
        {
            char[] sep = string.Concat(separators.V.Select(Str)).ToCharArray();
            var r = new HTuple();
            foreach (object o in V)
                foreach (string p in Str(o).Split(sep, StringSplitOptions.RemoveEmptyEntries)) r.V.Add(p);
            return r;
        }

        public HTuple TupleStrlen() => Map(o => (object)(long)Str(o).Length);

        /// <summary>Characters from position a to position b, both included.</summary>
        public HTuple TupleSubstr(HTuple from, HTuple to)
        {
            return Map(o =>
            {
                string s = Str(o);
                int a = Math.Max(0, from.I), b = Math.Min(s.Length - 1, to.I);
                return b < a ? "" : s.Substring(a, b - a + 1);
            });
        }

        public static HTuple TupleGenSequence(HTuple start, HTuple end, HTuple step)
        {
            var r = new HTuple();
            bool ints = start.V[0] is long && end.V[0] is long && step.V[0] is long;
            double s = start.D, e = end.D, st = step.D;
            if (st == 0) throw new HalconException("Step width 0 in TupleGenSequence");
            for (double x = s; st > 0 ? x <= e : x >= e; x += st) r.V.Add(ints ? (object)(long)x : x);
            return r;
        }

        /// <summary>A string that reads as a number becomes one (integer or real); null otherwise.</summary>
        internal static object ParseNumber(string s)
        {
            string t = s.Trim();
            if (t.Length == 0) return null;
            if (long.TryParse(t, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l)) return l;
            if (t.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                && long.TryParse(t.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long h)) return h;
            if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            return null;
        }
    }
}
