// Stand-in for the cloud bucket (S3) the app downloads paid content from: a small HTTP server on
// 127.0.0.1 answering GET /<bucket>/<key> with the file <folder>/<bucket>/<key>, 404 otherwise.
// Point the AWS SDK at it with AWS_ENDPOINT_URL_S3=<base URL>.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace StandIn
{
    public class BucketServer
    {
        private HttpListener listener;
        private string folder;

        // Serves the folder; port 0 takes a free port. Returns the base URL.
        public string Start(string folder, int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            this.folder = Path.GetFullPath(folder);
            string url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(Serve);
            return url.TrimEnd('/');
        }

        public void Stop()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            // No request signature is checked, whereas S3 refuses unsigned requests for private
            // objects.
            string key = Uri.UnescapeDataString(context.Request.RawUrl.Split('?')[0].TrimStart('/'));
            string path = Path.Combine(folder, key.Replace('/', Path.DirectorySeparatorChar));
            try
            {
                // Only GET is answered: HEAD, which S3 answers with the object's headers, gets 404
                // here, and a Range header, which S3 honours with a 206 partial reply, is ignored.
                if (context.Request.HttpMethod != "GET" || !File.Exists(path))
                {
                    response.StatusCode = 404;
                    return;
                }
                byte[] body = File.ReadAllBytes(path);
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = body.Length;
                response.Headers["ETag"] = "\"" + Convert.ToHexString(MD5.HashData(body)).ToLowerInvariant() + "\"";
                response.Headers["Last-Modified"] = File.GetLastWriteTimeUtc(path).ToString("R");
                response.OutputStream.Write(body, 0, body.Length);
            }
            finally
            {
                response.Close();
            }
        }

        // Manual use: BucketServer <folder> [port]; runs until the process is stopped.
        public static void Main(string[] args)
        {
            Console.WriteLine(new BucketServer().Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 0));
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
