/*
 * Holds one record per sent share mail, which is the shape stored in the activity JSON file, along
 * with two list helpers that merge a fresh batch into the stored list. mailEntryId is the key for
 * each merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Zenvelia.Data
{
    /// <summary>
    /// Represents one Activity object.
    /// </summary>
    public class ActivityObject
    {
        public string mailEntryId { get; set; }
        public string ShareId { get; set; }
        public string Type { get; set; }
        public int activityCount { get; set; }
        public string[] Email { get; set; }
        public string Subject { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime ModifyTime { get; set; }
    }

    // Helper Class for the ActivityObject, in order to simplify Merging / Creating / Deleting
    public static class ActivityHelpers
    {
        /// <summary>
        /// Appends batch items whose id is not stored yet and returns the same list, changed in
        /// place. If two batch items share a new id, both are appended.
        /// </summary>
        public static List<ActivityObject> NewItems(this List<ActivityObject> currentAO, List<ActivityObject> newAO)
        {
#pragma warning disable CS0252 // Possible unintended reference comparison; left hand side needs cast
            var newEntries = newAO.Select(x => x.mailEntryId).ToList()
                .Except(currentAO.Select(x => x.mailEntryId).ToList())
                .ToList();
#pragma warning restore CS0252 // Possible unintended reference comparison; left hand side needs cast

            currentAO.AddRange(newAO.Where(x => newEntries.Contains(x.mailEntryId)).ToList());

            return currentAO;
        }

        /// <summary>
        /// Uses the last batch item with the same id. It copies that item's ModifyTime and adds its
        /// count, and a stored item with no match is left unchanged.
        /// </summary>
        public static ActivityObject Update(this ActivityObject current, List<ActivityObject> newAO)
        {
            var match = newAO.Any(x => x.mailEntryId == current.mailEntryId)
                ? newAO.Last(x => x.mailEntryId == current.mailEntryId) 
                : null;

            if (match != null)
            {
                current.ModifyTime = match.ModifyTime;
                current.activityCount += match.activityCount;
            }

            return current;
        }
    }
}
