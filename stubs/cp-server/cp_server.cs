// Stand-in for the cross-promotion server, on 127.0.0.1: GET /get_campaign answers with campaign.json
// from its data folder, GET /get_image?image_id=N with N.png; 404 for anything else.
// Usage: cp-server PORT DATA_FOLDER. Each request it gets goes to its console.
using System.Net;

public static class cp_server
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("cp-server listening on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string data_folder)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                serve(context, data_folder);
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void serve(HttpListenerContext context, string data_folder)
    {
        HttpListenerRequest request = context.Request;
        Console.WriteLine("cp-server: " + request.HttpMethod + " " + request.Url.PathAndQuery);
        string file = request.HttpMethod != "GET" ? null
            : request.Url.AbsolutePath == "/get_campaign" ? "campaign.json"
            : request.Url.AbsolutePath == "/get_image" && int.TryParse(request.QueryString["image_id"], out int id) ? id + ".png"
            : null;
        string path = file == null ? null : Path.Combine(data_folder, file);
        if (path != null && File.Exists(path))
        {
            context.Response.Close(File.ReadAllBytes(path), false);
            return;
        }
        context.Response.StatusCode = 404;
        context.Response.Close();
    }
}
