using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Zenvelia.SDK.Office.AuditTrail.Objects;

namespace Zenvelia.SDK.Office.AuditTrail.Sender
{
    /// <summary>
    /// Writes an audit trail to a location given at construction.
    /// </summary>
    public class FileTrail : IAuditTrail
    {
        private string _exportPath;
        public FileTrail(string exportPath)
        {
            _exportPath = exportPath;
        }

        /// <summary>
        /// Writes the trail as one JSON file into the export folder; an empty export path means
        /// the add-in's own AuditTrail folder.
        /// </summary>
        public void Send(MailTrailObject item)
        {
            var folder = string.IsNullOrEmpty(_exportPath)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenvelia", "AuditTrail")
                : _exportPath;
            Directory.CreateDirectory(folder);

            var file = Path.Combine(folder, $"{item.Sent:yyyyMMddHHmmssfff}.json");
            File.WriteAllText(file, JsonConvert.SerializeObject(item, Formatting.Indented));
            Trace.WriteLine($"Audit Trail. Written to {file}");
        }
    }
}
