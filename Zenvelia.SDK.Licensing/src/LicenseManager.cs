/*
 * Decides which features the add-in may use by asking a licensing client for a status and mapping
 * the reported level onto a table of level/feature pairs. Callers use the shared Instance, call
 * Initialize with the add-in version, then read the flag properties. If there is no status, the
 * license is invalid or an error is thrown, Features falls back to the Free level's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenvelia.SDK.Licensing.Constants;
using Zenvelia.SDK.Licensing.Model;
using Zenvelia.SDK.Networking;

namespace Zenvelia.SDK.Licensing
{
    public class LicenseManager
    {
        private static LicenseManager _instance;
        /// <summary>
        /// Stays null until Initialize gets a status back; while it is null, the license properties
        /// below use level-based defaults.
        /// </summary>
        private Networking.Objects.Licensing.StatusResult _serverappStatus;

        public static LicenseManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LicenseManager();
                }

                return _instance;
            }
        }
        
        public List<Feature> Features { get; set; }

        /// <summary>
        /// Features is null until Initialize runs, so every Is...Enabled flag reads false before
        /// then.
        /// </summary>
        public bool IsActivityTrackerEnabled => Features != null && Features.Contains(Feature.ActivityTracker);

        public bool IsThemingEnabled => Features != null && Features.Contains(Feature.Theming);

        public bool IsAdvancedThemingEnabled => Features != null && Features.Contains(Feature.AdvancedTheming);

        public bool IsServerAppEnabled => Features != null && Features.Contains(Feature.ServerApp);

        public bool IsSecureMailEnabled => Features != null && Features.Contains(Feature.SecureMail);

        public bool IsInterceptMailEnabled => Features != null && Features.Contains(Feature.InterceptMail);

        public bool IsGuestAccountEnabled => Features != null && Features.Contains(Feature.GuestAccount);

        /// <summary>
        /// With no server status, validity follows the level: the default Free level counts as
        /// valid, and any other level does not.
        /// </summary>
        public bool IsLicenseValid => _serverappStatus == null ? _currentLevel == Level.Free : _serverappStatus.ValidLicense;

        public bool IsUserCountValid => _serverappStatus == null ? _currentLevel == Level.Free : _serverappStatus.UserCountValid;

        /// <summary>
        /// DateTime.MaxValue stands for no known end date, which holds whenever no server status is
        /// stored.
        /// </summary>
        public DateTime LicenseEndDate => _serverappStatus == null ? DateTime.MaxValue : _serverappStatus.DateLicenseEnd;

        public Level Level => _currentLevel;

        public string Version { get; set; }

        private Level _currentLevel = Level.Free;

        public LicenseManager()
        {
        }

        public void Initialize(string addinVersion)
        {
            try
            {
                Version = addinVersion;
                // Blocks the calling thread until the asynchronous request finishes; an exception
                // here goes to the catch below.
                _serverappStatus = ServerAppLicenseClient.Status().GetAwaiter().GetResult();

                if (_serverappStatus != null)
                {
                    if (IsLicenseValid)
                    {
                        // Enum.Parse matches the server's level text against Level member names
                        // and throws on an unknown name, which sends control to the catch.
                        _currentLevel = (Level)Enum.Parse(typeof(Level), _serverappStatus.Level);

                        // Keeps only pairs whose level equals the parsed one, so features listed
                        // under lower levels are included only if the table repeats them for this
                        // level.
                        Features = FeatureLevelDefinition.FeatureLevels
                            .Where(p => p.Level == _currentLevel)
                            .Select(p => p.Feature)
                            .ToList();
                    }
                    else
                    {
                        _currentLevel = Level.Free;

                        Features = FeatureLevelDefinition.FeatureLevels
                            .Where(p => p.Level == Level.Free)
                            .Select(p => p.Feature)
                            .ToList();
                    }
                }
                else
                {
                    Features = FeatureLevelDefinition.FeatureLevels
                        .Where(p => p.Level == Level.Free)
                        .Select(p => p.Feature)
                        .ToList();
                }
            }
            catch (Exception)
            {
                // Only Features is reset here; _currentLevel keeps the value it had before the
                // exception.
                Features = FeatureLevelDefinition.FeatureLevels
                    .Where(p => p.Level == Level.Free)
                    .Select(p => p.Feature)
                    .ToList();
            }
        }
    }
}
