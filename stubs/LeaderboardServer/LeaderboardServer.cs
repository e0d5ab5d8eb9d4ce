// Stand-in for the game's leaderboard server: HTTP on 127.0.0.1 at a free port, entries in memory.
// GET /top answers the top entries; GET /relative?score=N records N as a new entry and answers it
// with its neighbours, can_edit true on it. Positions are ranks, highest score first.
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

public class LeaderboardServer
{
    const int TopCount = 10, Neighbours = 2;
    readonly HttpListener listener = new();
    readonly List<int> scores = new();

    public string Address { get; }

    public LeaderboardServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
        probe.Stop();
        listener.Prefixes.Add(Address + "/");
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (true)
        {
            var context = await listener.GetContextAsync();
            int mine = -1, first = 0, count = TopCount;
            if (context.Request.Url.AbsolutePath == "/relative")
            {
                scores.Add(int.Parse(context.Request.QueryString["score"]));
                // Ranked after the entries with the same score.
                mine = scores.Count(s => s >= scores[^1]) - 1;
                first = Math.Max(0, mine - Neighbours);
                count = mine + Neighbours + 1 - first;
            }
            var ranked = scores.OrderByDescending(s => s).ToList();
            var entries = Enumerable.Range(first, Math.Min(count, ranked.Count - first)).Select(i => new
            {
                position = i + 1, name = "", score = ranked[i], organization = "", can_edit = i == mine
            });
            var body = JsonSerializer.SerializeToUtf8Bytes(new { scores = entries });
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }
}
