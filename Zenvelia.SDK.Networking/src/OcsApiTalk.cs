/*
 * Creates a conversation room and configures it. CreateRoom sends the creation request, parses
 * ocs.data into an OcsTalk, then uses the room token from that response to set a password and
 * invite guests. The token has to come back from creation before either follow-up request can be
 * made, so the steps run strictly in that order. A failed creation or password update returns
 * null, while a failed invitation is only traced and the room is still returned.
 */
using Newtonsoft.Json.Linq;
using Zenvelia.SDK.Networking.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zenvelia.SDK.Networking
{
    public class OcsApiTalk
    {
        private OcsApi _ocsApi;

        public OcsApiTalk(Objects.Version version)
        {
            _ocsApi = new OcsApi(version);
        }

        /// <summary>
        /// Requests are awaited one after another: create, then password, then each guest in list
        /// order.
        /// </summary>
        public async Task<OcsTalk> CreateRoom(string name, string password = null, List<string> guests = null)
        {
            HttpResponseMessage ocsResponse = await _ocsApi.CreateRoom(name, 3);
            if (ocsResponse.IsSuccessStatusCode)
            {
                JObject temp = JObject.Parse(ocsResponse.Content.ReadAsStringAsync().Result);
                OcsTalk talkObj = ParseJObject(temp);
                if (talkObj == null)
                {
                    return null;
                }
                // A null or empty password skips the password request entirely.
                if (!string.IsNullOrEmpty(password))
                {
                    HttpResponseMessage passwordResponse = await _ocsApi.AddRoomPassword(talkObj.Token, password);
                    if (!passwordResponse.IsSuccessStatusCode)
                    {
                        Trace.WriteLine($"OcsApiTalk: Error while attempting to update conversation password ({talkObj.Token}). ({passwordResponse.StatusCode}) - {await passwordResponse.Content.ReadAsStringAsync()}.");
                        // Returning here also skips all guest invitations.
                        return null;
                    }
                }
                if (guests != null)
                {
                    // Each guest gets its own request; a failed invite is traced and the loop
                    // moves on to the next guest.
                    foreach (string guest in guests)
                    {
                        HttpResponseMessage guestResponse = await _ocsApi.AddRoomParticipant(talkObj.Token, guest);
                        if (!guestResponse.IsSuccessStatusCode)
                        {
                            Trace.WriteLine($"OcsApiTalk: Error while attempting to invite guest ({talkObj.Token}). ({guestResponse.StatusCode}) - {await guestResponse.Content.ReadAsStringAsync()}.");
                        }
                    }
                }
                return talkObj;
            }
            Trace.WriteLine($"OcsApiTalk: Error while attempting to create share ({ocsResponse.StatusCode}) - {await ocsResponse.Content.ReadAsStringAsync()}.");
            return null;
        }

        /// <summary>
        /// Maps ocs.data onto OcsTalk. The int and bool casts throw when a field is missing or
        /// null, so an incomplete response fails here rather than yielding a partly filled object,
        /// while string fields that are missing become null.
        /// </summary>
        private OcsTalk ParseJObject(JObject temp)
        {
            OcsTalk tempOcsItem = new OcsTalk();

            JToken intermediate = temp["ocs"]["data"];
            tempOcsItem.Id = (int)intermediate["id"];
            tempOcsItem.Token = (string)intermediate["token"];
            tempOcsItem.Type = (int)intermediate["type"];
            tempOcsItem.Name = (string)intermediate["name"];
            tempOcsItem.DisplayName = (string)intermediate["displayName"];
            tempOcsItem.ObjectType = (string)intermediate["ObjectType"];
            tempOcsItem.ObjectId = (string)intermediate["ObjectId"];
            tempOcsItem.participantType = (int)intermediate["participantType"];
            tempOcsItem.participantFlags = (int)intermediate["participantFlags"];
            tempOcsItem.ReadOnly = (int)intermediate["readOnly"];
            tempOcsItem.HasPassword = (bool)intermediate["hasPassword"];
            tempOcsItem.HasCall = (bool)intermediate["hasCall"];
            tempOcsItem.CanStartCall = (bool)intermediate["canStartCall"];
            tempOcsItem.LastActivity = (int)intermediate["lastActivity"];
            tempOcsItem.LastReadMessage = (int)intermediate["lastReadMessage"];
            return tempOcsItem;
        }
    }
}
