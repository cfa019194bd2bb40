// Stand-in for the game's web API on 127.0.0.1 (config download, analytics POSTs), for runs from the host:
// GET /api/1/config/client.json answers with the config file given, POST /api/1/analytics/events takes an
// event; each request is printed with its status, and any other is answered 404.
//   dotnet run --project stubs/WebApi -- [port (8089)] [config file (Resources/config.json)]
using System;
using System.IO;
using System.Net;

static class Program
{
    static void Main(string[] args)
    {
        string url = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8089") + "/";
        string config = args.Length > 1 ? args[1] : "Resources/config.json";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Console.WriteLine("WebApi on " + url);
        while (true)
        {
            var c = listener.GetContext();
            string body = new StreamReader(c.Request.InputStream).ReadToEnd();
            string request = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath;
            if (request != "GET /api/1/config/client.json" && request != "POST /api/1/analytics/events")
                c.Response.StatusCode = 404;
            Console.WriteLine(c.Response.StatusCode + " " + c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " " + WebUtility.UrlDecode(body));
            using (var w = new StreamWriter(c.Response.OutputStream))
                w.Write(request == "GET /api/1/config/client.json" ? File.ReadAllText(config) : "");
        }
    }
}
