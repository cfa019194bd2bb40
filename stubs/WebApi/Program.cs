// Stand-in for the game's web API on 127.0.0.1 (config download, analytics POSTs), for runs from the host:
// GET .../config/client.json answers with the config file given, any other request is printed and answered {}.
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
            Console.WriteLine(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " " + WebUtility.UrlDecode(body));
            using (var w = new StreamWriter(c.Response.OutputStream))
                w.Write(c.Request.Url.AbsolutePath.EndsWith("/config/client.json") ? File.ReadAllText(config) : "{}");
        }
    }
}
