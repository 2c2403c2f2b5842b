/*
 * A plain data holder for a file reference: its type, id, name, path and link, all strings with no
 * checks.
 */
using System;

namespace Zenvelia.SDK.Networking.Objects
{
    public class File
    {
        public string Type { get; set; }

        public string Id { get; set; }
        
        public string Name { get; set; }

        public string Path { get; set; }

        public string Link { get; set; }
    }
}
