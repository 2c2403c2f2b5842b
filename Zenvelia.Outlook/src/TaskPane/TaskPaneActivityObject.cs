using System;
using System.Collections.Generic;
using Zenvelia.SDK.Networking.Objects;

namespace Zenvelia.Outlook.TaskPane
{
    /// <summary>
    /// What the activity pane shows of a shared mail: the share, its expiry and the last public
    /// download.
    /// </summary>
    public class TaskPaneActivityObject
    {
        public bool IsCurrentConnection { get; set; }
        public DateTime? AvailableUntil { get; set; }
        public string ShareId { get; set; }
        public string Path { get; set; }
        public List<Activity> Activity { get; set; }
        public DateTime LastActivity { get; set; }
        public bool IsOnlyCreated { get; set; }
    }
}
