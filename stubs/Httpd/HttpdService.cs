// Stand-in for the native local HTTP service behind libv5litehttpdwrapper.HttpdWrapper.
// It listens on 127.0.0.1 at the port given to HTTPDStart and hands each request to the event sink:
//   GET /alive                  -> IV5HttpdEventSinkCli.OnAliveResponse(); the answer body is the returned state
//   GET /joinConference?token=&portalURI=&entryMethod=&defaultDisplayName=&password=
//                               -> IV5HttpdEventSinkCli.OnRequestJoinConfernce(); the answer body is "true"/"false"
// Any other path answers 404.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace libv5litehttpdwrapper
{
    internal sealed class HttpdService : IDisposable
    {
        private readonly IV5HttpdEventSinkCli sink;
        private HttpListener listener;
        private Thread thread;

        internal HttpdService(IV5HttpdEventSinkCli sink)
        {
            this.sink = sink;
        }

        internal V5HTTPDStart Start(int port)
        {
            Stop();
            var l = new HttpListener();
            l.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            try
            {
                l.Start();
            }
            catch (Exception)
            {
                l.Close();
                return V5HTTPDStart.IPV4_ERROR;
            }
            listener = l;
            thread = new Thread(() => Serve(l)) { IsBackground = true, Name = "V5Httpd" };
            thread.Start();
            return V5HTTPDStart.OK;
        }

        internal void Stop()
        {
            var l = listener;
            listener = null;
            if (l != null)
            {
                l.Close();
            }
            thread = null;
        }

        private void Serve(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            var query = context.Request.QueryString;
            switch (context.Request.Url.AbsolutePath.TrimEnd('/'))
            {
                case "/alive":
                    body = sink.OnAliveResponse().ToString();
                    break;
                case "/joinConference":
                    var info = new JoinConferenceInfoCli
                    {
                        token = query["token"],
                        portalURI = query["portalURI"],
                        entryMethod = query["entryMethod"],
                        defaultDisplayName = query["defaultDisplayName"],
                        password = query["password"],
                    };
                    body = sink.OnRequestJoinConfernce(info) ? "true" : "false";
                    break;
                default:
                    context.Response.StatusCode = 404;
                    body = string.Empty;
                    break;
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
