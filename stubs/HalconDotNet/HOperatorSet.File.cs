// Stand-in for the vision engine's .NET interface (HalconDotNet): files.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using BitMiracle.LibTiff.Classic;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        private static readonly Dictionary<long, StreamReader> OpenFiles = new Dictionary<long, StreamReader>();
        private static long nextFileHandle;

        /// <summary>System parameters that SetSystem may change, with their defaults.</summary>
        internal static readonly Dictionary<string, string> SystemParams = new Dictionary<string, string>
        {
            ["clip_region"] = "true",
            ["image_dir"] = "",
        };

        /// <summary>
        /// The single string of a path argument, with '\' and '/' both turned into this
        /// system's separator.
        /// </summary>
        internal static string LocalPath(HTuple path)
        {
            if (path.Count != 1 || !(path.V[0] is string s)) throw new HalconException("Wrong file name: one string expected");
            return s.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        private static string ReadText(HTuple fileName)
        {
            string p = LocalPath(fileName);
            if (!File.Exists(p)) throw new HalconException(5200, "File not found: " + fileName.S);
            return OnFile(fileName, () => File.ReadAllText(p));
        }

        private static void WriteText(HTuple fileName, string text)
        {
            OnFile(fileName, () => { File.WriteAllText(LocalPath(fileName), text); return 0; });
        }

        /// <summary>Runs a file system access; its I/O errors become HalconException.</summary>
        private static T OnFile<T>(HTuple fileName, Func<T> access)
        {
            try { return access(); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new HalconException("Cannot access " + fileName.S + ": " + e.Message);
            }
        }

        public static void FileExists(HTuple fileName, out HTuple fileExists)
        {
            string p = LocalPath(fileName);
            fileExists = HTuple.Bool(File.Exists(p) || Directory.Exists(p));
        }

        /// <summary>
        /// Entries are the directory string as passed (a '\' added if it ends in no separator)
        /// plus the entry's name; directories end in '\'. Recursive entries join their
        /// subfolder names with '\'. Each folder is listed in ordinal name order.
        /// </summary>
        public static void ListFiles(HTuple directory, HTuple options, out HTuple files)
        {
            bool wantFiles = false, wantDirs = false, recursive = false;
            for (int i = 0; i < options.Count; i++)
            {
                switch (options.StrAt(i))
                {
                    case "files": wantFiles = true; break;
                    case "directories": wantDirs = true; break;
                    case "recursive": recursive = true; break;
                    // Any option besides these three throws in this stub; the library's ListFiles
                    // also takes options such as "follow_links" and "max_depth".
                    default: throw new HalconException("Wrong option in ListFiles: " + options.StrAt(i));
                }
            }
            string dir = LocalPath(directory);
            if (!Directory.Exists(dir)) throw new HalconException(5200, "Directory not found: " + directory.S);
            string prefix = directory.S;
            if (!prefix.EndsWith("\\") && !prefix.EndsWith("/")) prefix += "\\";
            var result = new List<string>();
            void Walk(string local, string shown)
            {
                foreach (string entry in Directory.GetFileSystemEntries(local).OrderBy(Path.GetFileName, StringComparer.Ordinal))
                {
                    string name = Path.GetFileName(entry);
                    if (!Directory.Exists(entry))
                    {
                        if (wantFiles) result.Add(shown + name);
                        continue;
                    }
                    if (wantDirs) result.Add(shown + name + "\\");
                    // Links to folders are listed but not entered, so a link loop cannot recur.
                    if (recursive && !File.GetAttributes(entry).HasFlag(FileAttributes.ReparsePoint))
                        Walk(entry, shown + name + "\\");
                }
            }
            OnFile(directory, () => { Walk(dir, prefix); return 0; });
            files = HTuple.Of(result);
        }

        public static void OpenFile(HTuple fileName, HTuple fileType, out HTuple fileHandle)
        {
            // Only "input" is accepted in this stub; the library's OpenFile also opens files for
            // output, appending and binary access.
            if (fileType.Count != 1 || fileType.S != "input") throw new HalconException("Wrong file type in OpenFile: " + fileType);
            string p = LocalPath(fileName);
            if (!File.Exists(p)) throw new HalconException(5200, "File not found: " + fileName.S);
            lock (OpenFiles)
            {
                OpenFiles[++nextFileHandle] = OnFile(fileName, () => new StreamReader(p, Encoding.UTF8, true));
                fileHandle = new HTuple(nextFileHandle);
            }
        }

        private static StreamReader FileOf(HTuple fileHandle)
        {
            lock (OpenFiles)
                return OpenFiles.TryGetValue(fileHandle.Count == 1 ? fileHandle.Lng(0) : -1, out var r) ? r
                    : throw new HalconException("Invalid file handle: " + fileHandle);
        }

        /// <summary>The next line with its '\n' (none on a last line without one); isEOF is 1 only when nothing was left.</summary>
        public static void FreadLine(HTuple fileHandle, out HTuple outLine, out HTuple isEOF)
        {
            StreamReader reader = FileOf(fileHandle);
            var line = new StringBuilder();
            int ch;
            while ((ch = reader.Read()) >= 0)
            {
                line.Append((char)ch);
                if (ch == '\n') break;
            }
            outLine = new HTuple(line.ToString());
            isEOF = HTuple.Bool(line.Length == 0);
        }

        public static void CloseFile(HTuple fileHandle)
        {
            StreamReader reader = FileOf(fileHandle);
            lock (OpenFiles) OpenFiles.Remove(fileHandle.Lng(0));
            reader.Dispose();
        }

        /// <summary>Plain text, one element a line: "i 5", "d 0.5" or "s text".</summary>
        public static void WriteTuple(HTuple tuple, HTuple fileName)
        {
            var text = new StringBuilder();
            foreach (object o in tuple.V)
            {
                if (o is string s && s.Contains('\n')) throw new HalconException("WriteTuple: a string holds a line break");
                text.Append(o is long ? "i " : o is double ? "d " : "s ").Append(HTuple.Str(o)).Append('\n');
            }
            WriteText(fileName, text.ToString());
        }

        public static void ReadTuple(HTuple fileName, out HTuple tuple)
        {
            string text = ReadText(fileName);
            tuple = new HTuple();
            string[] lines = text.Split('\n');
            foreach (string line in lines.Take(lines.Length - (lines[lines.Length - 1] == "" ? 1 : 0)))
            {
                string v = line.Length >= 2 && line[1] == ' ' ? line.Substring(2) : null;
                CultureInfo inv = CultureInfo.InvariantCulture;
                if (v != null && line[0] == 's') tuple.V.Add(v);
                else if (v != null && line[0] == 'i' && long.TryParse(v, NumberStyles.AllowLeadingSign, inv, out long l)) tuple.V.Add(l);
                else if (v != null && line[0] == 'd' && double.TryParse(v, NumberStyles.Float, inv, out double d)) tuple.V.Add(d);
                else throw new HalconException("Wrong tuple file format in " + fileName.S + ": " + line);
            }
        }

        /// <summary>Plain text: the number of regions, then per region its run count and its runs "row c1 c2".</summary>
        public static void WriteRegion(HObject region, HTuple fileName)
        {
            // Region files are plain text in this stub, unlike the library's binary region format,
            // so files written by the library cannot be read by ReadRegion here, and files written
            // here cannot be read by the library.
            var regions = region.Regions.ToList();
            var text = new StringBuilder().Append(regions.Count).Append('\n');
            foreach (RegionData r in regions)
            {
                text.Append(r.Runs.Length).Append('\n');
                foreach (Run x in r.Runs) text.Append(x.R).Append(' ').Append(x.C1).Append(' ').Append(x.C2).Append('\n');
            }
            WriteText(fileName, text.ToString());
        }

        public static void ReadRegion(out HObject region, HTuple fileName)
        {
            string text = ReadText(fileName);
            HalconException Bad() => new HalconException("Wrong region file format: " + fileName.S);
            var lines = text.Split('\n');
            int pos = 0;
            int[] Numbers(int count)
            {
                if (pos >= lines.Length) throw Bad();
                string[] parts = lines[pos++].Trim().Split(' ');
                if (parts.Length != count) throw Bad();
                return parts.Select(p => int.TryParse(p, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int n)
                    ? n : throw Bad()).ToArray();
            }
            int regionCount = Numbers(1)[0];
            var result = new List<IconicElement>();
            for (int k = 0; k < regionCount; k++)
            {
                int runCount = Numbers(1)[0];
                var runs = new Run[runCount];
                for (int i = 0; i < runCount; i++)
                {
                    int[] n = Numbers(3);
                    runs[i] = new Run(n[0], n[1], n[2]);
                }
                result.Add(new RegionData(runs));
            }
            region = new HObject(result);
        }

        /// <summary>
        /// TIFF only: 8-bit unsigned samples give "byte", 16-bit signed "int2", 32-bit float
        /// "real"; each sample of a pixel is a channel. The name may leave out .tif/.tiff.
        /// </summary>
        public static void ReadImage(out HObject image, HTuple fileName)
        {
            string p = LocalPath(fileName);
            // Only the name as given and the name with .tif or .tiff appended are tried, and
            // image_dir is not searched; the library reads many more formats, tries more
            // extensions and also looks under image_dir.
            string file = File.Exists(p) ? p : new[] { ".tif", ".tiff" }.Select(e => p + e).FirstOrDefault(File.Exists)
                ?? throw new HalconException(5200, "Image file not found: " + fileName.S);
            string ext = Path.GetExtension(file).TrimStart('.').ToLowerInvariant();
            if (ext != "" && ext != "tif" && ext != "tiff") throw new HalconException("Image format not supported: " + ext + " (TIFF only)");
            using (Tiff tif = Tiff.Open(file, "r") ?? throw new HalconException("Not a TIFF file: " + fileName.S))
            {
                if (tif.IsTiled()) throw new HalconException("Tiled TIFF not supported: " + fileName.S);
                int w = tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), h = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                int n = tif.GetFieldDefaulted(TiffTag.SAMPLESPERPIXEL)[0].ToInt();
                int bits = tif.GetFieldDefaulted(TiffTag.BITSPERSAMPLE)[0].ToInt();
                var format = (SampleFormat)tif.GetFieldDefaulted(TiffTag.SAMPLEFORMAT)[0].ToInt();
                bool separate = (PlanarConfig)tif.GetFieldDefaulted(TiffTag.PLANARCONFIG)[0].ToInt() == PlanarConfig.SEPARATE;
                string type = bits == 8 && format == SampleFormat.UINT ? "byte"
                    : bits == 16 && format == SampleFormat.INT ? "int2"
                    : bits == 32 && format == SampleFormat.IEEEFP ? "real"
                    : throw new HalconException("TIFF sample format not supported: " + bits + "-bit " + format);
                int size = bits / 8;
                var channels = Enumerable.Range(0, n).Select(_ => new double[w * h]).ToArray();
                var buf = new byte[tif.ScanlineSize()];
                for (int plane = 0; plane < (separate ? n : 1); plane++)
                    for (int r = 0; r < h; r++)
                    {
                        if (!tif.ReadScanline(buf, r, (short)plane)) throw new HalconException("Cannot read TIFF row " + r + " of " + fileName.S);
                        for (int c = 0; c < w; c++)
                            for (int ch = 0; ch < (separate ? 1 : n); ch++)
                            {
                                int at = (separate ? c : c * n + ch) * size;
                                channels[separate ? plane : ch][r * w + c] = type == "byte" ? buf[at]
                                    : type == "int2" ? BitConverter.ToInt16(buf, at) : BitConverter.ToSingle(buf, at);
                            }
                    }
                image = new HObject(new ImageData(w, h, type, channels));
            }
        }

        /// <summary>
        /// One image as TIFF (format "tiff" or "tif"); ".tif" is added to a name without
        /// .tif/.tiff. Pixels outside the domain are written as fillColor.
        /// </summary>
        public static void WriteImage(HObject image, HTuple format, HTuple fillColor, HTuple fileName)
        {
            // Only TIFF is written in this stub; the library's WriteImage also writes formats such
            // as PNG, BMP and JPEG.
            if (format.Count != 1 || (format.S != "tiff" && format.S != "tif"))
                throw new HalconException("Image format not supported: " + format + " (TIFF only)");
            if (image.Count != 1) throw new HalconException("WriteImage needs exactly one image, got " + image.Count);
            ImageData img = image.Images.First();
            int size = img.Type == "byte" ? 1 : img.Type == "int2" ? 2 : img.Type == "real" ? 4
                : throw new HalconException("Image type not supported for TIFF: " + img.Type);
            string p = LocalPath(fileName);
            string ext = Path.GetExtension(p).ToLowerInvariant();
            if (ext != ".tif" && ext != ".tiff") p += ".tif";
            double fill = ImageData.Clamp(img.Type, fillColor.D);
            RegionData domain = img.ClippedDomain;
            bool full = domain.Area == (long)img.Width * img.Height;
            int n = img.Channels.Length, w = img.Width;
            using (Tiff tif = Tiff.Open(p, "w") ?? throw new HalconException("Cannot write " + fileName.S))
            {
                tif.SetField(TiffTag.IMAGEWIDTH, w);
                tif.SetField(TiffTag.IMAGELENGTH, img.Height);
                tif.SetField(TiffTag.SAMPLESPERPIXEL, n);
                tif.SetField(TiffTag.BITSPERSAMPLE, size * 8);
                tif.SetField(TiffTag.SAMPLEFORMAT, size == 1 ? SampleFormat.UINT : size == 2 ? SampleFormat.INT : SampleFormat.IEEEFP);
                tif.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                bool rgb = n == 3 && size == 1;
                tif.SetField(TiffTag.PHOTOMETRIC, rgb ? Photometric.RGB : Photometric.MINISBLACK);
                if (!rgb && n > 1) tif.SetField(TiffTag.EXTRASAMPLES, n - 1, Enumerable.Repeat((short)ExtraSample.UNSPECIFIED, n - 1).ToArray());
                tif.SetField(TiffTag.ROWSPERSTRIP, img.Height);
                var buf = new byte[w * n * size];
                for (int r = 0; r < img.Height; r++)
                {
                    for (int c = 0; c < w; c++)
                        for (int ch = 0; ch < n; ch++)
                        {
                            double v = full || domain.Contains(r, c) ? img[ch, r, c] : fill;
                            int at = (c * n + ch) * size;
                            if (size == 1) buf[at] = (byte)v;
                            else if (size == 2) BitConverter.GetBytes((short)v).CopyTo(buf, at);
                            else BitConverter.GetBytes((float)v).CopyTo(buf, at);
                        }
                    if (!tif.WriteScanline(buf, r)) throw new HalconException("Cannot write TIFF row " + r + " of " + fileName.S);
                }
            }
        }

        /// <summary>
        /// "operating_system" names this system ("Windows ..." on Windows); other keys answer the
        /// value stored by SetSystem or its default ("image_dir": none, "").
        /// </summary>
        public static void GetSystem(HTuple query, out HTuple information)
        {
            string key = query.Count == 1 ? query.S : throw new HalconException("GetSystem needs one parameter name");
            if (key == "operating_system")
                information = new HTuple(RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    ? "Windows " + Environment.OSVersion.Version : RuntimeInformation.OSDescription);
            else
                lock (SystemParams)
                    information = new HTuple(SystemParams.TryGetValue(key, out string v) ? v
                        : throw new HalconException("Unknown system parameter: " + key));
        }

        public static void SetSystem(HTuple systemParameter, HTuple value)
        {
            string key = systemParameter.Count == 1 ? systemParameter.S : throw new HalconException("SetSystem needs one parameter name");
            string v = value.Count == 1 ? value.S : throw new HalconException("SetSystem needs one value for " + key);
            lock (SystemParams)
            {
                if (!SystemParams.ContainsKey(key)) throw new HalconException("Unknown system parameter: " + key);
                if (key == "clip_region" && v != "true" && v != "false") throw new HalconException("Wrong value for clip_region: " + v);
                SystemParams[key] = v;
            }
        }
    }
}
