// Stand-in for the sign-in server that BIT.Core.App.Auth.AuthHttpClient calls (GET login?..., refresh?...).
// It is not the real service and never grants anything: it listens on 127.0.0.1 only and answers
// every request with 401 Unauthorized, so every login and refresh is refused.
// Start: dotnet run --project stubs/AuthServer -- <port>
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class AuthServer
{
    public static void Main(string[] args)
    {
        using var listener = Start(int.Parse(args[0]));
        Console.WriteLine($"Stand-in auth server, refusing every login, on http://127.0.0.1:{args[0]}/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(() => Refuse(listener));
        return listener;
    }

    private static async Task Refuse(HttpListener listener)
    {
        var body = Encoding.UTF8.GetBytes("{\"result\":\"refused\"}");
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; } // the listener was stopped
            context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }
}
