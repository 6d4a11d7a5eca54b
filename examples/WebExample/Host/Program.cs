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
    /// <summary>A request as the site sees it; crosses into the site's application domain.</summary>
    [Serializable]
    public class SiteRequest
    {
        public string Method = "GET";
        public string Page;             // path under the site root, e.g. "CustomerList.aspx"
        public string Query = "";       // without '?'
        public string[][] Headers = new string[0][];
        public byte[] Body = new byte[0];
    }

    [Serializable]
    public class SiteResponse
    {
        public int Status;
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body;

        public string Header(string name)
        {
            foreach (string[] h in Headers)
                if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase))
                    return h[1];
            return null;
        }
    }

    /// <summary>Lives in the site's application domain (ApplicationHost) and runs one request at a time.</summary>
    public class SiteHost : MarshalByRefObject
    {
        public static SiteHost Create(string sitePath)
        {
            return (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", Path.GetFullPath(sitePath));
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>The site's domain, for a caller that sets something up inside it.</summary>
        public AppDomain Domain
        {
            get { return AppDomain.CurrentDomain; }
        }

        public SiteResponse Process(SiteRequest request)
        {
            WorkerRequest wr = new WorkerRequest(request);
            HttpRuntime.ProcessRequest(wr);
            wr.Done.WaitOne();
            wr.Response.Body = wr.Output.ToArray();
            return wr.Response;
        }
    }

    /// <summary>SimpleWorkerRequest with the verb, headers and body of the request, keeping the response bytes.</summary>
    internal class WorkerRequest : SimpleWorkerRequest
    {
        private readonly SiteRequest _request;
        public readonly SiteResponse Response = new SiteResponse();
        public readonly MemoryStream Output = new MemoryStream();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(SiteRequest request)
            : base(request.Page, request.Query, TextWriter.Null)
        {
            _request = request;
        }

        public override string GetHttpVerbName() { return _request.Method; }
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override byte[] GetPreloadedEntityBody() { return _request.Body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int GetTotalEntityBodyLength() { return _request.Body.Length; }
        public override int GetPreloadedEntityBodyLength() { return _request.Body.Length; }

        public override string GetKnownRequestHeader(int index)
        {
            string name = GetKnownRequestHeaderName(index);
            if (index == HeaderContentLength && _request.Body.Length > 0)
                return _request.Body.Length.ToString();
            foreach (string[] h in _request.Headers)
                if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase))
                    return h[1];
            return null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> unknown = new List<string[]>();
            foreach (string[] h in _request.Headers)
                if (GetKnownRequestHeaderIndex(h[0]) < 0)
                    unknown.Add(h);
            return unknown.ToArray();
        }

        public override void SendStatus(int statusCode, string statusDescription) { Response.Status = statusCode; }

        public override void SendKnownResponseHeader(int index, string value)
        {
            Response.Headers.Add(new[] { GetKnownResponseHeaderName(index), value });
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            Response.Headers.Add(new[] { name, value });
        }

        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream f = File.OpenRead(filename))
            {
                byte[] data = new byte[length < 0 ? f.Length - offset : length];
                f.Seek(offset, SeekOrigin.Begin);
                Output.Write(data, 0, f.Read(data, 0, data.Length));
            }
        }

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
            string site = args.Length > 1 ? args[1] : Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            SiteHost host = SiteHost.Create(site);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => Serve(listener, host)) { IsBackground = true }.Start();
            Console.WriteLine("Serving " + site + " at " + prefix + " (Enter stops)");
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
                    SiteRequest request = new SiteRequest();
                    request.Method = context.Request.HttpMethod;
                    request.Page = context.Request.Url.AbsolutePath.TrimStart('/');
                    if (request.Page == "")
                        request.Page = "Default.aspx";
                    request.Query = context.Request.Url.Query.TrimStart('?');
                    List<string[]> headers = new List<string[]>();
                    foreach (string name in context.Request.Headers.AllKeys)
                        headers.Add(new[] { name, context.Request.Headers[name] });
                    request.Headers = headers.ToArray();
                    MemoryStream body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    request.Body = body.ToArray();

                    SiteResponse response = host.Process(request);
                    context.Response.StatusCode = response.Status;
                    foreach (string[] h in response.Headers)
                    {
                        if (h[0].Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                        context.Response.Headers.Add(h[0], h[1]);
                    }
                    context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }
    }
}
