/*
 * Holds this code's own assembly and its version number, both read once when the class is first
 * used.
 */
using System.Reflection;

namespace Zenvelia
{
    public static class CoreAssembly
    {
        public static readonly Assembly Reference = typeof(CoreAssembly).Assembly;
        public static readonly System.Version Version = Reference.GetName().Version;
    }
}
