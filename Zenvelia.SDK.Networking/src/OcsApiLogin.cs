/*
 * Runs a browser-based login. Start asks the server for a login URL and a poll token, opens the
 * URL outside this process and starts a one-shot timer. Each timer tick polls with the stored
 * token until the server returns credentials or the attempt limit is reached. Every outcome
 * (success, time-out or failure) reaches callers only through the Login event, never as a return
 * value. Handlers raised from the poll may run on a timer or thread-pool thread rather than the
 * caller's.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Timers;

namespace Zenvelia.SDK.Networking
{
    public class OcsApiLogin
    {
        private readonly OcsApi ocsApi = new OcsApi();
        /// <summary>
        /// Shared by Start, which arms it once, and the poll handler, which rearms it after each
        /// poll that does not end the flow.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Poll token taken from the LoginV2 response; every poll request sends it.
        /// </summary>
        private string _token;
        /// <summary>
        /// Polls so far that did not end the flow, compared with 60 before the timer is rearmed.
        /// </summary>
        private int passed;
        public event LoginEventHandler Login;

        public OcsApiLogin()
        {
            
            _timer = new Timer();
            _timer.Elapsed += _timer_Elapsed;
            // Because the timer never repeats on its own, this is the gap between the end of one
            // poll and the start of the next.
            _timer.Interval = 2000;
            _timer.AutoReset = false;
        }

        /// <summary>
        /// async void, so results arrive only through the Login event; a network error or a
        /// malformed JSON body is reported there as NotValid.
        /// </summary>
        public async void Start()
        {
            Trace.WriteLine("Login start.");
            try
            {
                var response = await ocsApi.LoginV2();

                Trace.WriteLine($"Login result: {response.StatusCode}");

                if (response.IsSuccessStatusCode)
                {
                    var responseDataRaw = await response.Content.ReadAsStringAsync();
                    var responseData = JObject.Parse(responseDataRaw);
                    string loginUrl = (string)responseData["login"];
                    // If the body has no "poll" object, this indexing throws and the catch below
                    // reports NotValid.
                    _token = (string)responseData["poll"]["token"];
                    // Only an absolute http or https URL is passed on to Process.Start; any other
                    // value ends the flow with NotValid and no polling.
                    if (!Uri.TryCreate(loginUrl, UriKind.Absolute, out Uri loginUri)
                        || (loginUri.Scheme != Uri.UriSchemeHttp && loginUri.Scheme != Uri.UriSchemeHttps))
                    {
                        Trace.WriteLine("Login: Invalid login url: " + loginUrl);
                        Login?.Invoke(this, new LoginEventArgs(SuccesEnum.NotValid));
                        return;
                    }
                    Trace.WriteLine("Login: Attempting to launch url: " + loginUri.AbsoluteUri);
                    // The user completes the login in whatever handles the URL; this method
                    // returns once the timer is armed, and the result comes later from polling.
                    System.Diagnostics.Process.Start(loginUri.AbsoluteUri);
                    Trace.WriteLine("Login: Starting timer");
                    _timer.Start();
                }
                else
                {
                    Login?.Invoke(this, new LoginEventArgs(SuccesEnum.NotValid));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Login: start failed: " + ex.Message);
                Login?.Invoke(this, new LoginEventArgs(SuccesEnum.NotValid));
            }
        }

        /// <summary>
        /// Stops the timer and detaches the poll handler so no further poll runs once a final
        /// result has been reported.
        /// </summary>
        private void StopDamnTimer()
        {
            _timer.Enabled = false;
            _timer.Stop();
            _timer.Elapsed -= _timer_Elapsed;
        }

        /// <summary>
        /// The timer fires once and is started again after each poll, so polls never overlap. A
        /// failed poll is traced and counts as an attempt.
        /// </summary>
        private async void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                var response = await ocsApi.LoginV2Poll(_token);
                
                Trace.WriteLine($"Login result {response.IsSuccessStatusCode}, attempt ({passed})");
                // A non-success status is not treated as an error; it falls through to the attempt
                // check and another poll.
                if (response.IsSuccessStatusCode)
                {
                    var responseDataRaw = await response.Content.ReadAsStringAsync();
                    var responseData = JObject.Parse(responseDataRaw);
                    // A trailing slash is always appended, so a server value of "host" gives
                    // "host/".
                    string url = (string)responseData["server"] + "/";
                    string username = (string)responseData["loginName"];
                    string password = (string)responseData["appPassword"];
                    Trace.Write("Login: Succesful (" + username + ") " + url);
                    // Stopped before raising the event so no later tick polls again after success
                    // has been reported.
                    StopDamnTimer();
                    Login?.Invoke(this, new LoginEventArgs(url, username, password));
                    return;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Login: poll failed: " + ex.Message);
            }
            // With 2000 ms between polls, 61 polls span roughly two minutes.
            if(passed >= 60)
            {
                Trace.WriteLine("Login: Time-out!");
                Login?.Invoke(this, new LoginEventArgs(SuccesEnum.TimeOut));
                StopDamnTimer();
                return;
            }


            passed++;
            // Rearmed by hand because AutoReset is false; the next poll begins 2000 ms after this
            // one finished.
            _timer.Start();
        }
    }
}
