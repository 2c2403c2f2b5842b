// Stand-in for the WebDav.Client package (namespace WebDav), which no registry here serves: only the
// members Zenvelia.SDK.Networking calls, sending real WebDAV requests over the HttpClient handed in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace WebDav
{
    public interface IWebDavClient
    {
        Task<PropfindResponse> Propfind(string requestUri, PropfindParameters parameters);

        Task<WebDavResponse> Mkcol(string requestUri);

        Task<WebDavResponse> PutFile(string requestUri, Stream stream);

        Task<WebDavResponse> Copy(string sourceUri, string destUri);

        Task<WebDavResponse> Delete(string requestUri);
    }

    /// <summary>
    /// Relative URIs are resolved against the BaseAddress of the client, whose default headers
    /// (credentials) go with every request.
    /// </summary>
    public class WebDavClient : IWebDavClient
    {
        private static readonly XNamespace Dav = "DAV:";
        private readonly HttpClient _httpClient;

        public WebDavClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Asks for the named properties of the resource and its children (Depth 1).
        /// </summary>
        public async Task<PropfindResponse> Propfind(string requestUri, PropfindParameters parameters)
        {
            var propfind = new XElement(Dav + "propfind", new XAttribute(XNamespace.Xmlns + "d", Dav.NamespaceName));
            foreach (var ns in parameters.Namespaces ?? new NamespaceAttr[0])
            {
                propfind.Add(new XAttribute(XNamespace.Xmlns + ns.Prefix, ns.Namespace));
            }
            // RequestType is never read here, so the body asks for allprop whenever no property is
            // named; the package builds the body from the request type instead.
            var properties = parameters.CustomProperties?.Distinct().ToList() ?? new List<XName>();
            if (properties.Count > 0)
            {
                propfind.Add(new XElement(Dav + "prop", properties.Select(p => new XElement(p))));
            }
            else
            {
                propfind.Add(new XElement(Dav + "allprop"));
            }

            var request = new HttpRequestMessage(new HttpMethod("PROPFIND"), requestUri)
            {
                Content = new StringContent(new XDocument(propfind).ToString(), Encoding.UTF8, "application/xml")
            };
            request.Headers.Add("Depth", "1");
            using (request)
            using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
            {
                var resources = new List<WebDavResource>();
                if ((int)response.StatusCode == 207)
                {
                    var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    resources.AddRange(XDocument.Parse(body).Root.Elements(Dav + "response").Select(ParseResource));
                }
                return new PropfindResponse((int)response.StatusCode, resources);
            }
        }

        public Task<WebDavResponse> Mkcol(string requestUri)
        {
            return Send(new HttpRequestMessage(new HttpMethod("MKCOL"), requestUri));
        }

        public Task<WebDavResponse> PutFile(string requestUri, Stream stream)
        {
            return Send(new HttpRequestMessage(HttpMethod.Put, requestUri) { Content = new StreamContent(stream) });
        }

        /// <summary>
        /// The Destination header must be absolute, so a relative destination is resolved against
        /// the client's BaseAddress.
        /// </summary>
        public Task<WebDavResponse> Copy(string sourceUri, string destUri)
        {
            var request = new HttpRequestMessage(new HttpMethod("COPY"), sourceUri);
            var destination = new Uri(destUri, UriKind.RelativeOrAbsolute);
            if (!destination.IsAbsoluteUri)
            {
                destination = new Uri(_httpClient.BaseAddress, destination);
            }
            request.Headers.Add("Destination", destination.AbsoluteUri);
            return Send(request);
        }

        public Task<WebDavResponse> Delete(string requestUri)
        {
            return Send(new HttpRequestMessage(HttpMethod.Delete, requestUri));
        }

        /// <summary>
        /// The request is disposed when sent, and with it a stream handed to PutFile.
        /// </summary>
        private async Task<WebDavResponse> Send(HttpRequestMessage request)
        {
            using (request)
            using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
            {
                return new WebDavResponse((int)response.StatusCode);
            }
        }

        /// <summary>
        /// Properties come from the propstat blocks with a 2xx status, in the order the server
        /// wrote them; the standard ones also fill the resource's own fields.
        /// </summary>
        private static WebDavResource ParseResource(XElement response)
        {
            var props = response.Elements(Dav + "propstat")
                .Where(p => IsSuccessStatus((string)p.Element(Dav + "status")))
                .SelectMany(p => p.Elements(Dav + "prop").Elements())
                .ToList();
            string Value(string localName) => props.FirstOrDefault(p => p.Name == Dav + localName)?.Value;

            var resource = new WebDavResource
            {
                Uri = Uri.UnescapeDataString((string)response.Element(Dav + "href") ?? ""),
                ETag = Value("getetag"),
                IsCollection = props.Any(p => p.Name == Dav + "resourcetype" && p.Element(Dav + "collection") != null),
                Properties = props.Select(p => new WebDavProperty(p.Name, p.Value)).ToList()
            };
            if (long.TryParse(Value("getcontentlength"), out long length))
            {
                resource.ContentLength = length;
            }
            if (DateTime.TryParse(Value("getlastmodified"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime modified))
            {
                resource.LastModifiedDate = modified;
            }
            return resource;
        }

        /// <summary>
        /// A propstat status reads "HTTP/1.1 200 OK"; the second word is the code.
        /// </summary>
        private static bool IsSuccessStatus(string status)
        {
            var parts = (status ?? "").Split(' ');
            return parts.Length > 1 && int.TryParse(parts[1], out int code) && code >= 200 && code < 300;
        }
    }

    public enum PropfindRequestType
    {
        NamedProperties
    }

    public class PropfindParameters
    {
        public PropfindRequestType RequestType { get; set; }

        public IReadOnlyCollection<XName> CustomProperties { get; set; }

        public IReadOnlyCollection<NamespaceAttr> Namespaces { get; set; }
    }

    public class NamespaceAttr
    {
        public NamespaceAttr(string prefix, string @namespace)
        {
            Prefix = prefix;
            Namespace = @namespace;
        }

        public string Prefix { get; }

        public string Namespace { get; }
    }

    public class WebDavResponse
    {
        public WebDavResponse(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        public bool IsSuccessful => StatusCode >= 200 && StatusCode < 300;
    }

    public class PropfindResponse : WebDavResponse
    {
        public PropfindResponse(int statusCode, IReadOnlyCollection<WebDavResource> resources)
            : base(statusCode)
        {
            Resources = resources;
        }

        public IReadOnlyCollection<WebDavResource> Resources { get; }
    }

    public class WebDavResource
    {
        public string Uri { get; set; }

        public string ETag { get; set; }

        public bool IsCollection { get; set; }

        public long? ContentLength { get; set; }

        public DateTime? LastModifiedDate { get; set; }

        public IReadOnlyCollection<WebDavProperty> Properties { get; set; }
    }

    public class WebDavProperty
    {
        public WebDavProperty(XName name, string value)
        {
            Name = name;
            Value = value;
        }

        public XName Name { get; }

        public string Value { get; }
    }
}
