/*
 * Creates a guest recipient only when a user search by mail finds nobody. It returns false for an
 * existing match and otherwise whether the create request got a success status.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zenvelia.SDK.Networking
{
    public class RecipientGuest
    {
        private OcsApiFunctions _functions = new OcsApiFunctions();
        private OcsApi _ocsApi = new OcsApi(null);

        public async Task<bool> Create(string name, string mail)
        {
            if ((await _functions.SearchUsersAsync(mail)).Count > 0)
            {
                //Already exists user
                return false;
            }
            else
            {
                var httpresult = await _ocsApi.CreateGuest(name, mail, "");

                return httpresult.IsSuccessStatusCode;
            }
        }
    }
}
