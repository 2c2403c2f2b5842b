/*
 * Asks the server-side app whether it is reachable and what its licence status is, then checks the
 * licence key on this side. Ping, Status and LicenseStatus each GET one endpoint through
 * HttpManager.Instance and return null on a failed status or any exception. Status chains all
 * three: it pings first, then fetches the status, then the licence status. When both results come
 * back, it runs the licence key through LicenseValidator and overwrites the end date and level
 * from the validated licence, or returns null if validation gives none.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Zenvelia.SDK.Networking.Objects.Licensing;

namespace Zenvelia.SDK.Networking
{
    public static class ServerAppLicenseClient
    {
        //we are online
        public static async Task<PingResult> Ping()
        {
            try
            {
                var result =
                    await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/ping");
                if (result.IsSuccessStatusCode)
                {
                    System.Diagnostics.Trace.WriteLine("Result from ping: succesfully pinged serverapp");
                    // A JSON null body also yields null, which Status treats the same as a failed
                    // ping.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<PingResult>(await result.Content
                        .ReadAsStringAsync());
                }
                System.Diagnostics.Trace.WriteLine("Result from ping: error while pinging serverapp");
                System.Diagnostics.Trace.WriteLine(result.StatusCode);
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
            // null is the only failure signal; Status treats any null here as offline and makes no
            // further request.
            return null;
        }
        //license is valid?
        public static async Task<StatusResult> Status()
        {
            try
            {
                if (await ServerAppLicenseClient.Ping() != null)
                {
                    var result =
                    await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/status");
                    if (result.IsSuccessStatusCode)
                    {
                        System.Diagnostics.Trace.WriteLine("Result from statuscheck: succesfully received serverapp status");
                        var contentdata = await result.Content
                            .ReadAsStringAsync();
                        var objectresult = Newtonsoft.Json.JsonConvert.DeserializeObject<StatusResult>(contentdata);
                        // Requested only after the status fetch succeeded, so one Status call
                        // makes up to three requests in sequence.
                        var licensestatus = await ServerAppLicenseClient.LicenseStatus();
                        // If either result is missing, validation is skipped and the server's
                        // status is returned as sent.
                        if (objectresult != null && licensestatus != null)
                        {
                            //We need to check the license for sure...
                            Licensing.LicenseValidator licensevalidator = new Licensing.LicenseValidator();
                            Licensing.License license = licensevalidator.Valid(licensestatus.LicenseKey);
                            if (license != null)
                            {
                                // The date and level from the server are replaced by those in the
                                // validated licence.
                                objectresult.DateLicenseEnd = license.SubscriptionExpirationDate;
                                objectresult.Level = license.SubscriptionLevel.ToString();
                            }
                            //there is no license or its tampered with, who cares about the result!
                            else
                            {
                                return null;
                            }
                        }
                        return objectresult;
                    }
                    System.Diagnostics.Trace.WriteLine("Result from statuscheck: error while aquiring serverapp status");
                    System.Diagnostics.Trace.WriteLine(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
            return null;
        }
        //what is the license return
        public static async Task<LicenseStatusResult> LicenseStatus()
        {
            try
            {

                var result =
                await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/licensestatus");
                if (result.IsSuccessStatusCode)
                {
                    System.Diagnostics.Trace.WriteLine("Result from licensestatus check: succesfully received license status");
                    var contentdata = await result.Content
                        .ReadAsStringAsync();
                    // Any body containing "nolicense" gives an empty result instead of being
                    // parsed. Because that result is non-null, Status still runs the validator on
                    // its unset LicenseKey.
                    if (contentdata.Contains("nolicense"))
                    {
                        return new Objects.Licensing.LicenseStatusResult();
                    }
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<LicenseStatusResult>(contentdata);
                }
                System.Diagnostics.Trace.WriteLine("Result from licensestatus check: error while aquiring license status");
                System.Diagnostics.Trace.WriteLine(result.StatusCode);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
            return null;
        }
    }
}
