// Stand-in for the experience's search server, which is not part of this project: it listens on
// 127.0.0.1 and answers GET .../search?name=NAME with plain text, the name on the first line, then
// one result a line (title, link and snippet separated by tabs), all built from the name given.
// Usage: SearchServer [port]   (default 8080)
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class SearchServer
{
    static readonly string[] kinds = { "Profil", "Photos", "Actualités", "Vidéos", "Articles", "Réseaux sociaux", "Images", "Contact", "Blog" };

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        Start(port);
        Console.WriteLine("Search server stand-in on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts answering on 127.0.0.1:port in the background.</summary>
    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                Answer(context);
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    /// <summary>The answer for a name: the name, then one line a result.</summary>
    public static string Results(string name)
    {
        StringBuilder text = new StringBuilder(name + "\n");
        string slug = name.ToLowerInvariant().Replace(' ', '-');
        foreach (string kind in kinds)
            text.Append(name + " - " + kind + "\thttp://www." + slug + ".example/" + kind.ToLowerInvariant().Replace(' ', '-') + "\t" + kind + " de " + name + ".\n");
        return text.ToString();
    }

    static void Answer(HttpListenerContext context)
    {
        string name = context.Request.QueryString["name"];
        bool found = context.Request.Url.AbsolutePath.EndsWith("/search") && !string.IsNullOrEmpty(name);
        byte[] body = Encoding.UTF8.GetBytes(found ? Results(name) : "name missing\n");
        context.Response.StatusCode = found ? 200 : 400;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
