/*
 * Serves an ASP.NET site from a console process through HttpListener. On a background thread,
 * Program copies each request's method, path, query, headers and body into plain arrays for
 * SiteHost, which lives in the site's own application domain. There a WorkerRequest feeds them to
 * HttpRuntime and collects the status, headers and body sent back. Program then writes these to
 * the listener's response. Requests are handled one at a time, in arrival order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebExample
{
    /// <summary>Lives in the site's application domain (ApplicationHost) and runs one request at a time.</summary>
    public class SiteHost : MarshalByRefObject
    {
        public static SiteHost Create(string sitePath)
        {
            // The site is mounted at virtual path "/" on the full physical path; the returned
            // object is a proxy into the new domain.
            return (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", Path.GetFullPath(sitePath));
        }

        public override object InitializeLifetimeService()
        {
            // A null lease keeps the proxy alive for the whole process; otherwise remoting could
            // drop it after a quiet spell and later calls from Program would fail.
            return null;
        }

        /// <summary>The site's domain, for a caller that sets something up inside it.</summary>
        public AppDomain Domain
        {
            get { return AppDomain.CurrentDomain; }
        }

        /// <summary>
        /// Runs one request (headers as name/value pairs) and returns the response body. Only
        /// framework types cross the domain boundary, as the caller may load this assembly from
        /// another folder.
        /// </summary>
        public byte[] Process(string method, string page, string query, string[][] headers, byte[] body,
            out int status, out string[][] responseHeaders)
        {
            WorkerRequest wr = new WorkerRequest(method, page, query, headers, body);
            HttpRuntime.ProcessRequest(wr);
            // ProcessRequest may return before the page has finished, so this waits until
            // EndOfRequest sets Done; only then are Status, the headers and Output complete.
            wr.Done.WaitOne();
            status = wr.Status;
            responseHeaders = wr.ResponseHeaders.ToArray();
            return wr.Output.ToArray();
        }
    }

    /// <summary>SimpleWorkerRequest with the verb, headers and body of the request, keeping the response bytes.</summary>
    internal class WorkerRequest : SimpleWorkerRequest
    {
        private readonly string _method;
        private readonly string[][] _headers;
        private readonly byte[] _body;
        public int Status = 200;
        public readonly List<string[]> ResponseHeaders = new List<string[]>();
        public readonly MemoryStream Output = new MemoryStream();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(string method, string page, string query, string[][] headers, byte[] body)
            : base(page, query, TextWriter.Null)
        {
            _method = method;
            _headers = headers;
            // A null body becomes empty, so the length methods below report 0 instead of failing.
            _body = body ?? new byte[0];
        }

        public override string GetHttpVerbName() { return _method; }
        public override string GetRemoteAddress() { return "127.0.0.1"; }

        // Request.Url (and the URLs pages build from it) take the name and port of the Host header.
        private string HostHeader
        {
            get { return GetKnownRequestHeader(HeaderHost) ?? "127.0.0.1"; }
        }

        public override string GetServerName()
        {
            // The Host header is split at its last colon: "localhost:8090" gives server
            // "localhost" and port 8090, while "localhost" alone gives port 80.
            int colon = HostHeader.LastIndexOf(':');
            return colon < 0 ? HostHeader : HostHeader.Substring(0, colon);
        }

        public override int GetLocalPort()
        {
            int colon = HostHeader.LastIndexOf(':');
            return colon < 0 ? 80 : int.Parse(HostHeader.Substring(colon + 1));
        }
        public override byte[] GetPreloadedEntityBody() { return _body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int GetTotalEntityBodyLength() { return _body.Length; }
        public override int GetPreloadedEntityBodyLength() { return _body.Length; }

        public override string GetKnownRequestHeader(int index)
        {
            string name = GetKnownRequestHeaderName(index);
            // Content-Length comes from the actual body whenever there is one, overriding any
            // supplied value; other known headers are matched by name case-insensitively, the
            // first match wins, and null means absent.
            if (index == HeaderContentLength && _body.Length > 0)
                return _body.Length.ToString();
            foreach (string[] h in _headers)
                if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase))
                    return h[1];
            return null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> unknown = new List<string[]>();
            // Only headers without a known index are returned here, so none is reported both ways.
            foreach (string[] h in _headers)
                if (GetKnownRequestHeaderIndex(h[0]) < 0)
                    unknown.Add(h);
            return unknown.ToArray();
        }

        public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

        public override void SendKnownResponseHeader(int index, string value)
        {
            ResponseHeaders.Add(new[] { GetKnownResponseHeaderName(index), value });
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            ResponseHeaders.Add(new[] { name, value });
        }

        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream f = File.OpenRead(filename))
            {
                // A negative length means the rest of the file: for a 1000-byte file, offset 200
                // and length -1, 800 bytes are read. Only what a single Read returns is written.
                byte[] data = new byte[length < 0 ? f.Length - offset : length];
                f.Seek(offset, SeekOrigin.Begin);
                Output.Write(data, 0, f.Read(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Releases the wait in SiteHost.Process.
        /// </summary>
        public override void EndOfRequest() { Done.Set(); }
    }

    /// <summary>
    /// WebHost [prefix] [site folder]: serves the site on the HttpListener prefix (App.config
    /// "Prefix", http://127.0.0.1:8090/) until Enter or end of input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Prefix"];
            // Without a site argument the parent of the base directory is used; the trailing
            // separator is trimmed so that /app/bin/ yields /app rather than /app/bin.
            string site = args.Length > 1 ? args[1] : Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            SiteHost host = SiteHost.Create(site);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // A background thread does not keep the process alive once Main returns.
            new Thread(() => Serve(listener, host)) { IsBackground = true }.Start();
            Console.WriteLine("Serving " + site + " at " + prefix + " (Enter stops)");
            // Returns on Enter, or with null at end of input; either way the listener is then
            // stopped.
            Console.ReadLine();
            listener.Stop();
        }

        private static void Serve(HttpListener listener, SiteHost host)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    string page = context.Request.Url.AbsolutePath.TrimStart('/');
                    List<string[]> headers = new List<string[]>();
                    foreach (string name in context.Request.Headers.AllKeys)
                        headers.Add(new[] { name, context.Request.Headers[name] });
                    MemoryStream body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);

                    int status;
                    string[][] responseHeaders;
                    // An empty path, the site root, is served as Default.aspx; the query goes
                    // without its leading '?'.
                    byte[] output = host.Process(context.Request.HttpMethod, page == "" ? "Default.aspx" : page,
                        context.Request.Url.Query.TrimStart('?'), headers.ToArray(), body.ToArray(), out status, out responseHeaders);
                    context.Response.StatusCode = status;
                    foreach (string[] h in responseHeaders)
                        if (!h[0].Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                            context.Response.Headers.Add(h[0], h[1]);
                    context.Response.OutputStream.Write(output, 0, output.Length);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    // A failed request is logged and answered with status 500, and the loop goes
                    // on with the next one.
                    context.Response.StatusCode = 500;
                }
                // Closing sends the response and frees the connection, after success and failure
                // alike.
                context.Response.Close();
            }
        }
    }
}
