using System.Diagnostics;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Office.AuditTrail.Objects;

namespace Zenvelia.SDK.Office.AuditTrail.Sender
{
    /// <summary>
    /// Audit trail sender over HTTP.
    /// </summary>
    public class HttpTrail : IAuditTrail
    {
        public HttpTrail() { }

        /// <summary>
        /// Posts the trail as JSON to the server app of the connected server; a refusal is traced.
        /// </summary>
        public void Send(MailTrailObject item)
        {
            var content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
            var result = HttpManager.Instance.PostAsync("index.php/apps/valvatec/api/1.0/audittrail", content).GetAwaiter().GetResult();
            Trace.WriteLine($"Audit Trail. Server replied {result.StatusCode}");
        }
    }
}
