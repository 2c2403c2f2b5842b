/*
 * Holds the licensing table that pairs each Level with the Features it includes, one FeatureLevel
 * entry per pair. Each tier lists its features in full rather than inheriting from the tier below,
 * so Premium repeats all seven Feature values. Level.Free has no entries at all.
 */
using Zenvelia.SDK.Licensing.Model;
using System.Collections.Generic;

namespace Zenvelia.SDK.Licensing.Constants
{
    public static class FeatureLevelDefinition
    {
        /// <summary>
        /// Entries are grouped by tier by hand. Adding a feature to Basic does not add it to
        /// Professional or Premium; each tier needs its own pair.
        /// </summary>
        public static List<FeatureLevel> FeatureLevels = new List<FeatureLevel>()
        {
            new FeatureLevel() { Level = Level.Basic, Feature = Feature.ServerApp },
            new FeatureLevel() { Level = Level.Basic, Feature = Feature.InterceptMail },
            new FeatureLevel() { Level = Level.Basic, Feature = Feature.ActivityTracker },

            new FeatureLevel() { Level = Level.Professional, Feature = Feature.ServerApp },
            new FeatureLevel() { Level = Level.Professional, Feature = Feature.InterceptMail },
            new FeatureLevel() { Level = Level.Professional, Feature = Feature.ActivityTracker },
            new FeatureLevel() { Level = Level.Professional, Feature = Feature.Theming },

            new FeatureLevel() { Level = Level.Premium, Feature = Feature.ServerApp },
            new FeatureLevel() { Level = Level.Premium, Feature = Feature.InterceptMail },
            new FeatureLevel() { Level = Level.Premium, Feature = Feature.ActivityTracker },
            new FeatureLevel() { Level = Level.Premium, Feature = Feature.Theming },
            new FeatureLevel() { Level = Level.Premium, Feature = Feature.AdvancedTheming },
            new FeatureLevel() { Level = Level.Premium, Feature = Feature.GuestAccount },
            new FeatureLevel() { Level = Level.Premium, Feature = Feature.SecureMail }
        };
    }
}
