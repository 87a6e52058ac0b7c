// Stand-in for the game's score server (display.php, validuser.php, addscore.php) on 127.0.0.1.
// It starts from a file of "name score" lines; their names are the registered forum users.
// Usage: ScoreServer PORT SCORES_FILE SECRET
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public static class ScoreServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1], args[2]);
        Console.WriteLine("Score server on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string scoresFile, string secret)
    {
        List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();
        foreach (string line in File.ReadAllLines(scoresFile).Where(l => l.Trim() != ""))
            scores.Add(new KeyValuePair<string, int>(line.Substring(0, line.LastIndexOf(' ')), int.Parse(line.Substring(line.LastIndexOf(' ') + 1))));
        HashSet<string> users = new HashSet<string>(scores.Select(s => s.Key));

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                Dictionary<string, string> fields = Fields(context.Request.Url.Query.TrimStart('?') + "&" + body);
                string answer = "";
                lock (scores)
                {
                    switch (context.Request.Url.AbsolutePath)
                    {
                        case "/MahJong/display.php":
                            int rank = 0;
                            foreach (KeyValuePair<string, int> score in scores.OrderByDescending(s => s.Value).Take(100))
                                answer += ++rank + " " + score.Key + " " + score.Value + "\n";
                            break;
                        case "/forum/validuser.php":
                            answer = fields.TryGetValue("forum_user", out string user) && users.Contains(user) ? "EXISTS" : "CLEAR";
                            break;
                        case "/MahJong/addscore.php":
                            string name = fields.GetValueOrDefault("name", ""), points = fields.GetValueOrDefault("score", "");
                            string hash = BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes(name + points + secret))).Replace("-", "").ToLower();
                            if (fields.GetValueOrDefault("hash") != hash || !int.TryParse(points, out int value))
                            {
                                context.Response.StatusCode = 403;
                                answer = "Refused";
                                break;
                            }
                            scores.Add(new KeyValuePair<string, int>(name, value));
                            File.AppendAllText(scoresFile, name + " " + value + "\n");
                            answer = "Score added";
                            break;
                        default:
                            context.Response.StatusCode = 404;
                            break;
                    }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static Dictionary<string, string> Fields(string encoded)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in encoded.Split('&').Where(p => p.Contains('=')))
            fields[WebUtility.UrlDecode(pair.Substring(0, pair.IndexOf('=')))] = WebUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1));
        return fields;
    }
}
