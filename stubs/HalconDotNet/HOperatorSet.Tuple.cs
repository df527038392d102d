// Stand-in for the vision engine's .NET interface (HalconDotNet): tuple and object operators.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        // ---- objects ----
        public static void GenEmptyObj(out HObject emptyObject) { emptyObject = new HObject(); }

        public static void ConcatObj(HObject objects1, HObject objects2, out HObject objectsConcat)
        {
            objectsConcat = new HObject(objects1.Elements.Concat(objects2.Elements));
        }

        public static void SelectObj(HObject objects, out HObject objectSelected, HTuple index)
        {
            var list = objects.Elements;
            var r = new List<IconicElement>();
            for (int k = 0; k < index.Count; k++)
            {
                long i = index.Lng(k);
                if (i < 1 || i > list.Count) throw new HalconException(1401, "Wrong index in SelectObj: " + i + " of " + list.Count);
                r.Add(list[(int)i - 1]);
            }
            objectSelected = new HObject(r);
        }

        public static void CountObj(HObject objects, out HTuple number) { number = new HTuple(objects.Count); }

        public static void CopyObj(HObject objects, out HObject objectsSelected, HTuple index, HTuple numObj)
        {
            objectsSelected = objects.CopyObj(index.I, numObj.I);
        }

        public static void TestEqualObj(HObject objects1, HObject objects2, out HTuple isEqual)
        {
            isEqual = new HTuple(objects1.TestEqualObj(objects2));
        }

        // ---- tuples ----
        public static void TupleCos(HTuple t, out HTuple cos) { cos = t.TupleCos(); }
        public static void TupleSin(HTuple t, out HTuple sin) { sin = t.TupleSin(); }
        public static void TupleLength(HTuple t, out HTuple length) { length = t.TupleLength(); }
        public static void TupleMax(HTuple t, out HTuple max) { max = t.TupleMax(); }
        public static void TupleMin(HTuple t, out HTuple min) { min = t.TupleMin(); }
        public static void TupleMin2(HTuple t1, HTuple t2, out HTuple min) { min = t1.TupleMin2(t2); }
        public static void TupleSum(HTuple t, out HTuple sum) { sum = t.TupleSum(); }
        public static void TupleSelect(HTuple t, HTuple index, out HTuple selected) { selected = t.TupleSelect(index); }
        public static void TupleSortIndex(HTuple t, out HTuple indices) { indices = t.TupleSortIndex(); }
        public static void TupleSplit(HTuple t, HTuple separator, out HTuple substrings) { substrings = t.TupleSplit(separator); }
        public static void TupleStrlen(HTuple t, out HTuple length) { length = t.TupleStrlen(); }
        public static void TupleFind(HTuple t, HTuple toFind, out HTuple index) { index = t.TupleFind(toFind); }
        public static void TupleInverse(HTuple t, out HTuple inverted) { inverted = new HTuple(Enumerable.Reverse(t.V)); }

        public static void TupleMean(HTuple t, out HTuple mean)
        {
            if (t.Count == 0) throw new HalconException("Empty tuple in TupleMean");
            mean = new HTuple(t.Dbls().Average());
        }

        public static void TupleDiv(HTuple t1, HTuple t2, out HTuple quot) { quot = t1 / t2; }

        public static void TupleFindFirst(HTuple t, HTuple toFind, out HTuple index)
        {
            index = new HTuple(t.TupleFind(toFind).I);
        }

        public static void TupleGenConst(HTuple length, HTuple value, out HTuple newTuple)
        {
            int n = length.I;
            if (n < 0) throw new HalconException("Negative length in TupleGenConst");
            newTuple = new HTuple(Enumerable.Repeat(value.V[0], n));
        }

        private static HTuple ElemCompare(HTuple t1, HTuple t2, Func<int, bool> test)
        {
            if (t1.Count == 0 || t2.Count == 0) return new HTuple();
            if (t1.Count != t2.Count && t2.Count != 1 && t1.Count != 1)
                throw new HalconException("Tuples of different length in an element-wise comparison");
            int n = Math.Max(t1.Count, t2.Count);
            var r = new HTuple();
            for (int i = 0; i < n; i++)
                r.V.Add(test(HTuple.CompareElem(t1.V[t1.Count == 1 ? 0 : i], t2.V[t2.Count == 1 ? 0 : i])) ? 1L : 0L);
            return r;
        }

        public static void TupleGreaterElem(HTuple t1, HTuple t2, out HTuple greater) { greater = ElemCompare(t1, t2, c => c > 0); }
        public static void TupleGreaterEqualElem(HTuple t1, HTuple t2, out HTuple greatereq) { greatereq = ElemCompare(t1, t2, c => c >= 0); }
        public static void TupleLessElem(HTuple t1, HTuple t2, out HTuple less) { less = ElemCompare(t1, t2, c => c < 0); }

        /// <summary>1 when every element is a string (and the tuple is not empty), else 0.</summary>
        public static void TupleIsString(HTuple t, out HTuple isString)
        {
            isString = HTuple.Bool(t.Count > 0 && t.V.All(o => o is string));
        }

        /// <summary>Numeric strings become numbers; other values stay as they are.</summary>
        public static void TupleNumber(HTuple t, out HTuple number)
        {
            number = new HTuple(t.V.Select(o => o is string s ? HTuple.ParseNumber(s) ?? s : o));
        }

        /// <summary>The elements of t1 that do not occur in t2.</summary>
        public static void TupleDifference(HTuple set1, HTuple set2, out HTuple difference)
        {
            difference = new HTuple(set1.V.Where(x => !set2.V.Any(y => (x is string) == (y is string) && HTuple.CompareElem(x, y) == 0)));
        }

        public static void TupleRemove(HTuple t, HTuple index, out HTuple reduced)
        {
            var drop = new HashSet<long>(Enumerable.Range(0, index.Count).Select(index.Lng));
            reduced = new HTuple(t.V.Where((o, i) => !drop.Contains(i)));
        }

        /// <summary>The first n + 1 characters of each string.</summary>
        public static void TupleStrFirstN(HTuple t, HTuple position, out HTuple substring)
        {
            int n = position.I;
            substring = HTuple.Of(t.V.Select(o => { string s = HTuple.Str(o); return s.Substring(0, Math.Min(s.Length, n + 1)); }));
        }

        /// <summary>Position of the first occurrence of the text in each string, -1 if absent.</summary>
        public static void TupleStrstr(HTuple t, HTuple toFind, out HTuple position)
        {
            string f = toFind.S;
            position = HTuple.Of(t.V.Select(o => (long)HTuple.Str(o).IndexOf(f, StringComparison.Ordinal)));
        }

        // ---- regular expressions: the expression is a pattern, optionally followed by options ----
        private static Regex Pattern(HTuple expression, out HashSet<string> options)
        {
            if (expression.Count == 0) throw new HalconException("Empty regular expression");
            options = new HashSet<string>(expression.V.Skip(1).Select(HTuple.Str));
            var o = RegexOptions.None;
            if (options.Contains("ignore_case")) o |= RegexOptions.IgnoreCase;
            if (options.Contains("multiline")) o |= RegexOptions.Multiline;
            if (options.Contains("dot_matches_all")) o |= RegexOptions.Singleline;
            try { return new Regex(expression.StrAt(0), o); }
            catch (ArgumentException e) { throw new HalconException(1302, "Invalid regular expression: " + e.Message); }
        }

        /// <summary>
        /// The match of each string, or its first capture group. For a single string every
        /// capture group is returned, an empty string for a group that took no part.
        /// </summary>
        public static void TupleRegexpMatch(HTuple data, HTuple expression, out HTuple matches)
        {
            Regex re = Pattern(expression, out _);
            int groups = re.GetGroupNumbers().Length - 1;
            matches = new HTuple();
            foreach (object o in data.V)
            {
                Match m = re.Match(HTuple.Str(o));
                if (data.Count == 1 && groups > 1)
                    for (int g = 1; g <= groups; g++) matches.V.Add(m.Success ? m.Groups[g].Value : "");
                else
                    matches.V.Add(!m.Success ? "" : groups > 0 ? m.Groups[1].Value : m.Value);
            }
        }

        /// <summary>
        /// Without "replace_all" only the first match that is not empty is replaced: the callers
        /// strip a leading and then a trailing '\' with two calls of the pattern "\\*" (SELBEMEX_AOI_read_all_model).
        /// </summary>
        public static void TupleRegexpReplace(HTuple data, HTuple expression, HTuple replace, out HTuple result)
        {
            Regex re = Pattern(expression, out var options);
            string with = replace.S;
            bool all = options.Contains("replace_all");
            string First(string s)
            {
                Match m = re.Match(s);
                while (m.Success && m.Length == 0) m = m.NextMatch();
                return m.Success ? s.Substring(0, m.Index) + m.Result(with) + s.Substring(m.Index + m.Length) : s;
            }
            result = HTuple.Of(data.V.Select(o => all ? re.Replace(HTuple.Str(o), with) : First(HTuple.Str(o))));
        }

        public static void TupleRegexpSelect(HTuple data, HTuple expression, out HTuple selection)
        {
            Regex re = Pattern(expression, out var options);
            bool invert = options.Contains("invert_match");
            selection = new HTuple(data.V.Where(o => re.IsMatch(HTuple.Str(o)) != invert));
        }

        public static void TupleRegexpTest(HTuple data, HTuple expression, out HTuple numMatches)
        {
            Regex re = Pattern(expression, out _);
            numMatches = new HTuple(data.V.Count(o => re.IsMatch(HTuple.Str(o))));
        }
    }
}
