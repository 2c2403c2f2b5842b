/*
 * Describes a file by its path, its source, whether it is visible and its size. The folder and the
 * file name are worked out by splitting the path on '/'.
 */
using System;
using System.IO;
using System.Linq;

namespace Zenvelia.SDK.Support.Objects
{
    public class DataObject
    {
        public DataObject(SourceType type, string path, bool visible, long size = 0)
        {
            Path = path;
            Source = type;
            IsVisible = visible;
            // Local files read their size from disk, so the path must name an existing file or
            // FileInfo.Length throws; server sources trust the size argument, which defaults to 0.
            if (type is SourceType.LocalFile)
            {
                Size = new FileInfo(path).Length;
            }
            else
            {
                Size = size;
            }
        }
        public string Path { get; set; }
        public bool IsVisible { get; set; }
        public long Size { get; set; }
        public string CleanPath
        {
            get
            {
                // A path with two segments sits directly under the root: "/a.txt" splits to ["",
                // "a.txt"] and gives "/". Otherwise the last segment is dropped: "/docs/a.txt"
                // gives "/docs". A path with no '/' gives "".
                var e = Path.Split('/').ToList();
                var result = "";
                if (e.Count() == 2)
                {
                    result = "/";
                }
                else
                {
                    e.RemoveAt(e.Count - 1);
                    result = string.Join("/", e.ToArray());
                }
                return result;
            }
        }
        public string CleanFileName
        {
            get
            {
                // Returns the text after the last '/'. A path ending in '/' gives "", and a path
                // that uses backslashes is returned whole.
                var e = Path.Split('/');
                return e.Last();
            }
        }
        public SourceType Source { get; set; }
    }
}
