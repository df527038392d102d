// Stand-in for the vision engine's .NET interface (HalconDotNet): metrology.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        public static void CreateMetrologyModel(out HTuple metrologyHandle)
        {
            metrologyHandle = MetrologyModel.Register(new MetrologyModel());
        }

        public static void AddMetrologyObjectCircleMeasure(HTuple metrologyHandle, HTuple row, HTuple column, HTuple radius,
            HTuple measureLength1, HTuple measureLength2, HTuple measureSigma, HTuple measureThreshold,
            HTuple genParamName, HTuple genParamValue, out HTuple index)
        {
            index = MetrologyModel.Get(metrologyHandle).AddObjects("circle", new[] { row, column, radius },
                new[] { measureLength1, measureLength2, measureSigma, measureThreshold }, genParamName, genParamValue);
        }

        public static void AddMetrologyObjectEllipseMeasure(HTuple metrologyHandle, HTuple row, HTuple column, HTuple phi,
            HTuple radius1, HTuple radius2, HTuple measureLength1, HTuple measureLength2, HTuple measureSigma,
            HTuple measureThreshold, HTuple genParamName, HTuple genParamValue, out HTuple index)
        {
            index = MetrologyModel.Get(metrologyHandle).AddObjects("ellipse", new[] { row, column, phi, radius1, radius2 },
                new[] { measureLength1, measureLength2, measureSigma, measureThreshold }, genParamName, genParamValue);
        }

        public static void AddMetrologyObjectLineMeasure(HTuple metrologyHandle, HTuple rowBegin, HTuple columnBegin,
            HTuple rowEnd, HTuple columnEnd, HTuple measureLength1, HTuple measureLength2, HTuple measureSigma,
            HTuple measureThreshold, HTuple genParamName, HTuple genParamValue, out HTuple index)
        {
            index = MetrologyModel.Get(metrologyHandle).AddObjects("line", new[] { rowBegin, columnBegin, rowEnd, columnEnd },
                new[] { measureLength1, measureLength2, measureSigma, measureThreshold }, genParamName, genParamValue);
        }

        public static void AddMetrologyObjectRectangle2Measure(HTuple metrologyHandle, HTuple row, HTuple column, HTuple phi,
            HTuple length1, HTuple length2, HTuple measureLength1, HTuple measureLength2, HTuple measureSigma,
            HTuple measureThreshold, HTuple genParamName, HTuple genParamValue, out HTuple index)
        {
            index = MetrologyModel.Get(metrologyHandle).AddObjects("rectangle2", new[] { row, column, phi, length1, length2 },
                new[] { measureLength1, measureLength2, measureSigma, measureThreshold }, genParamName, genParamValue);
        }

        /// <summary>Only "reference_system" (row, column, angle): the frame the object coordinates are given in.</summary>
        public static void SetMetrologyModelParam(HTuple metrologyHandle, HTuple genParamName, HTuple genParamValue)
        {
            MetrologyModel model = MetrologyModel.Get(metrologyHandle);
            if (genParamName.Count != 1 || genParamName.StrAt(0) != "reference_system")
                throw new HalconException("Unknown metrology model parameter: " + genParamName);
            model.Reference = MetrologyModel.Pose(genParamValue, "reference_system");
        }

        public static void SetMetrologyObjectParam(HTuple metrologyHandle, HTuple index, HTuple genParamName, HTuple genParamValue)
        {
            MetrologyModel model = MetrologyModel.Get(metrologyHandle);
            if (genParamName.Count != genParamValue.Count)
                throw new HalconException("Number of metrology parameter names and values differ");
            foreach (MetrologyObject o in model.Select(index))
                for (int k = 0; k < genParamName.Count; k++) o.SetParam(genParamName.StrAt(k), genParamValue.V[k]);
        }

        /// <summary>
        /// "object_params" or a shape parameter ("row", "radius", ...) gives the shape as set, moved by the
        /// alignment; any other name gives the stored measure parameter. Values of all selected objects are concatenated.
        /// </summary>
        public static void GetMetrologyObjectParam(HTuple metrologyHandle, HTuple index, HTuple genParamName, out HTuple genParamValue)
        {
            MetrologyModel model = MetrologyModel.Get(metrologyHandle);
            var values = new List<object>();
            foreach (MetrologyObject o in model.Select(index))
            {
                double[] shape = MetrologyObject.Place(o.Type, o.Shape, model.Alignment);
                for (int k = 0; k < genParamName.Count; k++)
                {
                    string name = genParamName.StrAt(k);
                    if (name == "object_params") values.AddRange(shape.Cast<object>());
                    else if (MetrologyObject.ShapeNames[o.Type].Contains(name)) values.Add(shape[o.ShapeIndex(name)]);
                    else if (o.Params.TryGetValue(name, out object v)) values.Add(v);
                    else throw new HalconException("Unknown metrology object parameter: " + name);
                }
            }
            genParamValue = new HTuple(values);
        }

        public static void GetMetrologyObjectIndices(HTuple metrologyHandle, out HTuple indices)
        {
            indices = HTuple.Of(MetrologyModel.Get(metrologyHandle).Objects.Keys.Select(i => (long)i));
        }

        /// <summary>Copies the selected objects (with their indices and results), the reference system and the alignment.</summary>
        public static void CopyMetrologyModel(HTuple metrologyHandle, HTuple index, out HTuple copiedMetrologyHandle)
        {
            MetrologyModel model = MetrologyModel.Get(metrologyHandle);
            var copy = new MetrologyModel { Reference = model.Reference, Alignment = model.Alignment };
            foreach (MetrologyObject o in model.Select(index)) copy.Objects[o.Index] = o.Copy();
            copiedMetrologyHandle = MetrologyModel.Register(copy);
        }

        /// <summary>Places every object at (row, column, angle): rotated by angle, then moved by (row, column).</summary>
        public static void AlignMetrologyModel(HTuple metrologyHandle, HTuple row, HTuple column, HTuple angle)
        {
            MetrologyModel model = MetrologyModel.Get(metrologyHandle);
            model.Alignment = MetrologyModel.Pose(row.TupleConcat(column).TupleConcat(angle), "alignment");
        }

        /// <summary>
        /// Measures every object in the first image (first channel, its domain). An ellipse that gets no
        /// edge point cannot be fitted: the call then throws error 9101 after all objects were measured;
        /// any other object without a fit simply has no result.
        /// </summary>
        public static void ApplyMetrologyModel(HObject image, HTuple metrologyHandle)
        {
            MetrologyModel model = MetrologyModel.Get(metrologyHandle);
            ImageData img = image.Images.FirstOrDefault() ?? throw new HalconException("No input image in ApplyMetrologyModel");
            foreach (MetrologyObject o in model.Objects.Values) o.Measure(img, model);
            MetrologyObject failed = model.Objects.Values.FirstOrDefault(o => o.Type == "ellipse" && o.Result == null);
            if (failed != null)
                throw new HalconException(9101, "Ellipse fitting failed: no edge points for metrology object " + failed.Index);
        }

        /// <summary>
        /// genParamName "result_type" with "all_param" (or one shape parameter name); objects without a
        /// result add nothing, so a failed fit gives a shorter (or empty) tuple.
        /// </summary>
        public static void GetMetrologyObjectResult(HTuple metrologyHandle, HTuple index, HTuple instance,
            HTuple genParamName, HTuple genParamValue, out HTuple parameter)
        {
            MetrologyModel model = MetrologyModel.Get(metrologyHandle);
            if (genParamName.Count != 1 || genParamName.StrAt(0) != "result_type" || genParamValue.Count != 1)
                throw new HalconException("GetMetrologyObjectResult expects result_type and one value");
            if (instance.Count != 1 || !(instance.StrAt(0) == "all" || instance.V[0] is long l && l == 0))
                throw new HalconException("Wrong metrology instance: " + instance);
            string what = genParamValue.StrAt(0);
            var values = new List<double>();
            foreach (MetrologyObject o in model.Select(index))
            {
                int k = what == "all_param" ? -1 : o.ShapeIndex(what);
                if (o.Result != null) values.AddRange(k < 0 ? o.Result : new[] { o.Result[k] });
            }
            parameter = HTuple.Of(values);
        }

        public static void ReadMetrologyModel(HTuple fileName, out HTuple metrologyHandle)
        {
            metrologyHandle = MetrologyModel.Register(MetrologyModel.Read(MetrologyModel.LocalPath(fileName)));
        }

        public static void WriteMetrologyModel(HTuple metrologyHandle, HTuple fileName)
        {
            MetrologyModel.Get(metrologyHandle).Write(MetrologyModel.LocalPath(fileName));
        }

        public static void ClearMetrologyModel(HTuple metrologyHandle)
        {
            for (int k = 0; k < metrologyHandle.Count; k++) MetrologyModel.Remove(metrologyHandle.Lng(k));
        }
    }

    /// <summary>A metrology model: its objects by index, the reference system and the alignment.</summary>
    internal sealed class MetrologyModel
    {
        private static readonly Dictionary<long, MetrologyModel> Table = new Dictionary<long, MetrologyModel>();
        private static long nextHandle;

        public readonly SortedDictionary<int, MetrologyObject> Objects = new SortedDictionary<int, MetrologyObject>();
        public double[] Reference = new double[3];   // row, column, angle
        public double[] Alignment = new double[3];   // row, column, angle

        public static HTuple Register(MetrologyModel model)
        {
            lock (Table)
            {
                Table[++nextHandle] = model;
                return new HTuple(nextHandle);
            }
        }

        public static MetrologyModel Get(HTuple handle)
        {
            if (handle.Count != 1) throw new HalconException("Wrong metrology handle: " + handle);
            lock (Table)
                return Table.TryGetValue(handle.Lng(0), out MetrologyModel m) ? m
                    : throw new HalconException("Invalid metrology handle: " + handle);
        }

        public static void Remove(long handle)
        {
            lock (Table)
                if (!Table.Remove(handle)) throw new HalconException("Invalid metrology handle: " + handle);
        }

        public static double[] Pose(HTuple value, string what)
        {
            if (value.Count != 3) throw new HalconException(what + " needs row, column and angle");
            return value.Dbls();
        }

        /// <summary>The objects named by index: "all" (in index order) or a list of existing indices.</summary>
        public List<MetrologyObject> Select(HTuple index)
        {
            if (index.Count == 1 && index.V[0] is string s)
                return s == "all" ? Objects.Values.ToList() : throw new HalconException("Wrong metrology object index: " + s);
            var list = new List<MetrologyObject>();
            for (int k = 0; k < index.Count; k++)
            {
                long i = index.Lng(k);
                if (i < 0 || i > int.MaxValue || !Objects.TryGetValue((int)i, out MetrologyObject o))
                    throw new HalconException("Metrology object index out of range: " + i);
                list.Add(o);
            }
            return list;
        }

        /// <summary>
        /// Adds one object per element of the shape tuples (a one-element tuple applies to all) and returns their indices.
        /// </summary>
        public HTuple AddObjects(string type, HTuple[] shape, HTuple[] measure, HTuple genParamName, HTuple genParamValue)
        {
            HTuple[] all = shape.Concat(measure).ToArray();
            int n = all.Max(t => t.Count);
            if (all.Any(t => t.Count == 0 || (t.Count != 1 && t.Count != n)))
                throw new HalconException("Metrology object parameters of different length");
            if (genParamName.Count != genParamValue.Count)
                throw new HalconException("Number of metrology parameter names and values differ");
            var indices = new List<long>();
            for (int k = 0; k < n; k++)
            {
                int index = Objects.Count == 0 ? 0 : Objects.Keys.Max() + 1;
                var o = new MetrologyObject
                {
                    Index = index,
                    Type = type,
                    Shape = shape.Select(t => HTuple.Num(t.V[t.Count == 1 ? 0 : k], "real")).ToArray(),
                };
                string[] names = { "measure_length1", "measure_length2", "measure_sigma", "measure_threshold" };
                for (int p = 0; p < names.Length; p++) o.SetParam(names[p], measure[p].V[measure[p].Count == 1 ? 0 : k]);
                for (int p = 0; p < genParamName.Count; p++) o.SetParam(genParamName.StrAt(p), genParamValue.V[p]);
                Objects[index] = o;
                indices.Add(index);
            }
            return HTuple.Of(indices);
        }

        /// <summary>Turns the callers' Windows paths into paths of this system.</summary>
        public static string LocalPath(HTuple fileName)
        {
            if (fileName.Count != 1) throw new HalconException("Wrong file name: " + fileName);
            return fileName.StrAt(0).Replace('\\', '/');
        }

        // File format, one item a line, fields separated by tabs:
        //   metrology_model
        //   reference_system  row  column  angle
        //   alignment         row  column  angle
        //   object  index  type  shape values...
        //   param   name  i|d|s  value            (belongs to the object above)
        public void Write(string path)
        {
            var sb = new StringBuilder("metrology_model\n");
            sb.Append("reference_system\t").Append(Join(Reference)).Append('\n');
            sb.Append("alignment\t").Append(Join(Alignment)).Append('\n');
            foreach (MetrologyObject o in Objects.Values)
            {
                sb.Append("object\t").Append(o.Index).Append('\t').Append(o.Type).Append('\t').Append(Join(o.Shape)).Append('\n');
                foreach (var p in o.Params)
                    sb.Append("param\t").Append(p.Key).Append('\t')
                      .Append(p.Value is long ? "i" : p.Value is double ? "d" : "s").Append('\t')
                      .Append(HTuple.Str(p.Value)).Append('\n');
            }
            try { File.WriteAllText(path, sb.ToString()); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new HalconException("Cannot write metrology model " + path + ": " + e.Message);
            }
        }

        public static MetrologyModel Read(string path)
        {
            if (!File.Exists(path)) throw new HalconException("File not found: " + path);
            string[] lines = File.ReadAllLines(path);
            if (lines.Length == 0 || lines[0].Trim() != "metrology_model")
                throw new HalconException("Not a metrology model file: " + path);
            var model = new MetrologyModel();
            MetrologyObject last = null;
            try
            {
                foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
                {
                    string[] f = line.Split('\t');
                    switch (f[0])
                    {
                        case "reference_system": model.Reference = Numbers(f, 1, 3); break;
                        case "alignment": model.Alignment = Numbers(f, 1, 3); break;
                        case "object":
                            last = new MetrologyObject { Index = int.Parse(f[1], CultureInfo.InvariantCulture), Type = f[2] };
                            if (!MetrologyObject.ShapeNames.ContainsKey(last.Type)) throw new FormatException("object type " + last.Type);
                            last.Shape = Numbers(f, 3, MetrologyObject.ShapeNames[last.Type].Length);
                            model.Objects[last.Index] = last;
                            break;
                        case "param":
                            object v = f[2] == "i" ? long.Parse(f[3], CultureInfo.InvariantCulture)
                                : f[2] == "d" ? double.Parse(f[3], CultureInfo.InvariantCulture) : (object)f[3];
                            (last ?? throw new FormatException("param before object")).SetParam(f[1], v);
                            break;
                        default: throw new FormatException("line " + f[0]);
                    }
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException || e is HalconException)
            {
                throw new HalconException("Not a valid metrology model file " + path + ": " + e.Message);
            }
            return model;
        }

        private static string Join(double[] values) => string.Join("\t", values.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));

        private static double[] Numbers(string[] f, int start, int count)
        {
            if (f.Length != start + count) throw new FormatException("wrong number of values");
            return f.Skip(start).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    /// <summary>One shape of a metrology model, its measure parameters and its last result.</summary>
    internal sealed class MetrologyObject
    {
        public static readonly Dictionary<string, string[]> ShapeNames = new Dictionary<string, string[]>
        {
            ["circle"] = new[] { "row", "column", "radius" },
            ["ellipse"] = new[] { "row", "column", "phi", "radius1", "radius2" },
            ["line"] = new[] { "row_begin", "column_begin", "row_end", "column_end" },
            ["rectangle2"] = new[] { "row", "column", "phi", "length1", "length2" },
        };

        private static readonly string[] NumericParams =
            { "measure_length1", "measure_length2", "measure_sigma", "measure_threshold", "measure_distance", "min_score", "distance_threshold" };

        public int Index;
        public string Type;
        public double[] Shape;      // as set, relative to the reference system
        public double[] Result;     // image coordinates; null when nothing was fitted
        public readonly Dictionary<string, object> Params = new Dictionary<string, object>
        {
            ["measure_transition"] = "all",
            ["measure_select"] = "all",
            ["measure_distance"] = 10.0,
            ["min_score"] = 0.7,
            ["distance_threshold"] = 3.5,
        };

        public MetrologyObject Copy()
        {
            var c = new MetrologyObject { Index = Index, Type = Type, Shape = (double[])Shape.Clone(), Result = (double[])Result?.Clone() };
            foreach (var p in Params) c.Params[p.Key] = p.Value;
            return c;
        }

        public int ShapeIndex(string name)
        {
            int k = Array.IndexOf(ShapeNames[Type], name);
            return k >= 0 ? k : throw new HalconException("Unknown parameter " + name + " for a metrology " + Type);
        }

        public void SetParam(string name, object value)
        {
            if (NumericParams.Contains(name))
            {
                double d = HTuple.Num(value, "real");
                if (name == "measure_distance" && !(d > 0)) throw new HalconException("measure_distance must be positive");
            }
            else if (!(name == "measure_transition" && new[] { "positive", "negative", "all" }.Contains(value as string))
                     && !(name == "measure_select" && new[] { "first", "last", "all" }.Contains(value as string)))
                throw new HalconException("Wrong metrology object parameter: " + name + " = " + HTuple.Str(value));
            Params[name] = value;
        }

        private double Num(string name) => HTuple.Num(Params[name], "real");

        /// <summary>The shape moved by a pose (row, column, angle): rotated by angle about the origin, then shifted.</summary>
        public static double[] Place(string type, double[] s, double[] pose)
        {
            double ca = Math.Cos(pose[2]), sa = Math.Sin(pose[2]);
            var t = (double[])s.Clone();
            for (int k = 0; k < (type == "line" ? 4 : 2); k += 2)
            {
                t[k] = ca * s[k] - sa * s[k + 1] + pose[0];
                t[k + 1] = sa * s[k] + ca * s[k + 1] + pose[1];
            }
            if (type == "ellipse" || type == "rectangle2") t[2] = s[2] + pose[2];
            return t;
        }

        /// <summary>An edge point and the outline point whose measure line found it.</summary>
        private struct Hit
        {
            public double R, C, BaseR, BaseC;
        }

        /// <summary>
        /// Lays measure lines (length 2 * measure_length1) across the outline every measure_distance pixels,
        /// takes one edge on each, fits the shape, drops points farther than distance_threshold and fits again.
        /// </summary>
        public void Measure(ImageData img, MetrologyModel model)
        {
            double[] shape = Place(Type, Place(Type, Shape, model.Alignment), model.Reference);
            var hits = new List<Hit>();
            foreach (var (r, c, nr, nc) in Outline(shape, Num("measure_distance")))
            {
                double? s = Edge(img, r, c, nr, nc);
                if (s.HasValue) hits.Add(new Hit { R = r + s.Value * nr, C = c + s.Value * nc, BaseR = r, BaseC = c });
            }
            Result = Fit(shape, hits);
            if (Result == null) return;
            double limit = Num("distance_threshold");
            double[] first = Result;
            Result = Fit(shape, hits.Where(h => Residual(shape, first, h) <= limit).ToList());
        }

        /// <summary>Points on the outline with their unit normals (outward; for a line, to its right seen from its begin).</summary>
        private List<(double r, double c, double nr, double nc)> Outline(double[] s, double distance)
        {
            var list = new List<(double, double, double, double)>();
            int Count(double length, int min) => Math.Max(min, (int)Math.Round(length / distance));
            if (Type == "line")
            {
                double dr = s[2] - s[0], dc = s[3] - s[1], len = Math.Sqrt(dr * dr + dc * dc);
                if (len == 0) return list;
                int n = Count(len, 4);
                for (int k = 0; k < n; k++)
                {
                    double f = (k + 0.5) / n;
                    list.Add((s[0] + f * dr, s[1] + f * dc, dc / len, -dr / len));
                }
                return list;
            }
            double phi = Type == "circle" ? 0 : s[2];
            // Axis 1 points along phi (counter-clockwise from the column axis), axis 2 is perpendicular to it.
            double d1r = -Math.Sin(phi), d1c = Math.Cos(phi), d2r = -d1c, d2c = d1r;
            if (Type == "rectangle2")
            {
                double l1 = Math.Abs(s[3]), l2 = Math.Abs(s[4]);
                for (int side = 0; side < 4; side++)
                {
                    // Normal of the side, the direction along it, its distance from the centre and its half length.
                    double sign = side < 2 ? 1 : -1;
                    bool first = side % 2 == 0;
                    double nr = sign * (first ? d1r : d2r), nc = sign * (first ? d1c : d2c);
                    double ar = first ? d2r : d1r, ac = first ? d2c : d1c;
                    double off = first ? l1 : l2, half = first ? l2 : l1;
                    int n = Count(2 * half, 2);
                    for (int k = 0; k < n; k++)
                    {
                        double t = -half + (k + 0.5) * 2 * half / n;
                        list.Add((s[0] + off * nr + t * ar, s[1] + off * nc + t * ac, nr, nc));
                    }
                }
                return list;
            }
            double a = Math.Abs(Type == "circle" ? s[2] : s[3]), b = Math.Abs(Type == "circle" ? s[2] : s[4]);
            int m = Count(Math.PI * (a + b), 8);
            for (int k = 0; k < m; k++)
            {
                double t = 2 * Math.PI * k / m, ct = Math.Cos(t), st = Math.Sin(t);
                double nr = b * ct * d1r + a * st * d2r, nc = b * ct * d1c + a * st * d2c, nl = Math.Sqrt(nr * nr + nc * nc);
                if (nl == 0) continue;
                list.Add((s[0] + a * ct * d1r + b * st * d2r, s[1] + a * ct * d1c + b * st * d2c, nr / nl, nc / nl));
            }
            return list;
        }

        /// <summary>
        /// The position (along the normal, from the outline point) of the chosen gray-value step on one
        /// measure line, or null. A step is the difference of two neighbouring samples (whole pixels, first
        /// channel, both in the domain) going outward; it counts if it has the wanted sign, reaches
        /// measure_threshold and is a local maximum; "first"/"last" take the innermost/outermost, "all" the strongest.
        /// </summary>
        private double? Edge(ImageData img, double r, double c, double nr, double nc)
        {
            double l1 = Math.Abs(Num("measure_length1")), threshold = Num("measure_threshold");
            string transition = (string)Params["measure_transition"], select = (string)Params["measure_select"];
            int n = (int)Math.Floor(2 * l1);
            var g = new double?[n + 1];
            for (int i = 0; i <= n; i++)
            {
                double s = -l1 + i;
                int pr = (int)Math.Floor(r + s * nr + 0.5), pc = (int)Math.Floor(c + s * nc + 0.5);
                if (img.Inside(pr, pc) && img.Domain.Contains(pr, pc)) g[i] = img[0, pr, pc];
            }
            var m = new double[n];
            for (int i = 0; i < n; i++)
            {
                if (g[i] == null || g[i + 1] == null) continue;
                double d = g[i + 1].Value - g[i].Value;
                m[i] = transition == "positive" ? Math.Max(d, 0) : transition == "negative" ? Math.Max(-d, 0) : Math.Abs(d);
            }
            int best = -1;
            for (int i = 0; i < n; i++)
            {
                bool edge = m[i] > 0 && m[i] >= threshold && (i == 0 || m[i] >= m[i - 1]) && (i == n - 1 || m[i] > m[i + 1]);
                if (!edge) continue;
                if (best < 0 || select == "last" || (select == "all" && m[i] > m[best])) best = i;
                if (select == "first") break;
            }
            return best < 0 ? (double?)null : -l1 + best + 0.5;
        }

        /// <summary>
        /// Circle: algebraic least squares (at least 3 points); line: orthogonal least squares, ends projected
        /// from the object's ends (at least 2); ellipse and rectangle2: own size and angle, moved by the mean
        /// offset of the points (at least 1). Null when there are too few points or they are degenerate.
        /// </summary>
        private double[] Fit(double[] s, List<Hit> hits)
        {
            int n = hits.Count;
            if (n == 0) return null;
            if (Type == "ellipse" || Type == "rectangle2")
            {
                var moved = (double[])s.Clone();
                moved[0] += hits.Average(h => h.R - h.BaseR);
                moved[1] += hits.Average(h => h.C - h.BaseC);
                return moved;
            }
            double mr = hits.Average(h => h.R), mc = hits.Average(h => h.C);
            double srr = 0, scc = 0, src = 0;
            foreach (Hit h in hits)
            {
                double x = h.R - mr, y = h.C - mc;
                srr += x * x; scc += y * y; src += x * y;
            }
            if (Type == "line")
            {
                if (n < 2 || srr + scc == 0) return null;
                double theta = 0.5 * Math.Atan2(2 * src, srr - scc), ur = Math.Cos(theta), uc = Math.Sin(theta);
                var line = new double[4];
                for (int k = 0; k < 4; k += 2)
                {
                    double t = (s[k] - mr) * ur + (s[k + 1] - mc) * uc;
                    line[k] = mr + t * ur;
                    line[k + 1] = mc + t * uc;
                }
                return line;
            }
            // Circle: x^2 + y^2 + D x + E y + F = 0 in coordinates centred on the mean point.
            if (n < 3) return null;
            double szr = 0, szc = 0, sz = 0;
            foreach (Hit h in hits)
            {
                double x = h.R - mr, y = h.C - mc, z = x * x + y * y;
                szr += z * x; szc += z * y; sz += z;
            }
            // With centred coordinates the sums of x and y vanish, so F = -sz / n and D, E solve a 2x2 system.
            double det = srr * scc - src * src;
            if (!(Math.Abs(det) > 1e-9 * (srr + scc) * (srr + scc))) return null;
            double dd = (-szr * scc + szc * src) / det, ee = (-szc * srr + szr * src) / det, ff = -sz / n;
            double r2 = (dd * dd + ee * ee) / 4 - ff;
            if (!(r2 > 0)) return null;
            return new[] { mr - dd / 2, mc - ee / 2, Math.Sqrt(r2) };
        }

        /// <summary>Distance of a point from the fitted shape.</summary>
        private double Residual(double[] s, double[] fit, Hit h)
        {
            switch (Type)
            {
                case "circle":
                    return Math.Abs(Math.Sqrt((h.R - fit[0]) * (h.R - fit[0]) + (h.C - fit[1]) * (h.C - fit[1])) - fit[2]);
                case "line":
                    double dr = fit[2] - fit[0], dc = fit[3] - fit[1], len = Math.Sqrt(dr * dr + dc * dc);
                    return len == 0 ? 0 : Math.Abs((h.R - fit[0]) * dc - (h.C - fit[1]) * dr) / len;
                default:
                    double er = h.R - (h.BaseR + fit[0] - s[0]), ec = h.C - (h.BaseC + fit[1] - s[1]);
                    return Math.Sqrt(er * er + ec * ec);
            }
        }
    }
}
