// Stand-in for the product's web servers: serves <content>/<host>/<path> and answers the scripts' POST endpoints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public sealed class WebStandIn : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    private readonly string _content;
    private readonly object _lock = new object();
    private Thread _thread;
    private int _uploads;

    public bool Verbose { get; set; }

    public WebStandIn(int port, string contentFolder)
    {
        _content = Path.GetFullPath(contentFolder);
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        Directory.CreateDirectory(_content);
        _listener.Start();
        _thread = new Thread(Listen) { IsBackground = true };
        _thread.Start();
    }

    public void Dispose()
    {
        if (_listener.IsListening)
        {
            _listener.Stop();
        }
        _listener.Close();
    }

    private void Listen()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        try
        {
            // <host>/<path>: the first path segment is the original host.
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            int slash = path.IndexOf('/');
            string host = slash < 0 ? path : path.Substring(0, slash);
            string hostPath = slash < 0 ? "/" : path.Substring(slash);

            if (request.HttpMethod == "POST")
            {
                string reply = Answer(host + hostPath, ReadForm(request));
                if (reply == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    Write(response, Encoding.UTF8.GetBytes(reply));
                }
            }
            else
            {
                ServeFile(request, response, host, Path.Combine(_content, path));
            }
            if (Verbose)
            {
                Console.WriteLine(request.HttpMethod + " " + path + " -> " + response.StatusCode);
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            try
            {
                response.StatusCode = 500;
            }
            catch (InvalidOperationException)
            {
                // The headers were sent (a client hung up during a download): the reply just ends.
            }
        }
        try
        {
            response.Close();
        }
        catch (Exception)
        {
        }
    }

    private static void Write(HttpListenerResponse response, byte[] body)
    {
        response.ContentType = "text/plain; charset=utf-8";
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
    }

    private static void ServeFile(HttpListenerRequest request, HttpListenerResponse response, string host, string file)
    {
        if (!File.Exists(file))
        {
            if (host == "google.com" && request.HttpMethod == "GET")
            {
                Write(response, Encoding.UTF8.GetBytes("OK"));
            }
            else
            {
                response.StatusCode = 404;
            }
            return;
        }

        using (FileStream stream = File.OpenRead(file))
        {
            long length = stream.Length;
            long start = 0;
            string range = request.Headers["Range"];
            response.AddHeader("Accept-Ranges", "bytes");
            if (request.HttpMethod == "GET" && range != null && range.StartsWith("bytes="))
            {
                string[] bounds = range.Substring(6).Split('-');
                start = long.Parse(bounds[0]);
                long end = bounds.Length > 1 && bounds[1].Length > 0 ? Math.Min(long.Parse(bounds[1]), length - 1) : length - 1;
                if (start >= length)
                {
                    response.StatusCode = 416;
                    response.AddHeader("Content-Range", "bytes */" + length);
                    return;
                }
                response.StatusCode = 206;
                response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + length);
                length = end + 1;
            }
            response.ContentLength64 = length - start;
            if (request.HttpMethod == "HEAD")
            {
                return;
            }
            stream.Position = start;
            byte[] buffer = new byte[81920];
            long left = length - start;
            int read;
            while (left > 0 && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
            {
                response.OutputStream.Write(buffer, 0, read);
                left -= read;
            }
        }
    }

    // The reply each endpoint gives, in the strings the scripts parse; null = no such endpoint.
    private string Answer(string endpoint, Dictionary<string, string> form)
    {
        switch (endpoint)
        {
            case "launcher.example/plugins/auth/software-auth.php":
                return SignIn(Field(form, "username"), Field(form, "userpass"));
            case "launcher.example/wp-content/plugins/accounts/RegisterUser.php":
                return Register(Field(form, "username"), Field(form, "userpass"), Field(form, "useremail"));
            case "store.example/wp-content/plugins/Quavobex/QuavobexProductCheckSecure.php":
                // The licence refuses: a known user owns nothing, and no trial is ever started.
                if (Field(form, "mode") == "starttrial" || FindUser(Field(form, "username"), Field(form, "userpass")) == null)
                {
                    return "NO USER";
                }
                return "";
            case "products.example/wp-content/plugins/Quavobex/QuavobexProductCheck.php":
                return FindUser(Field(form, "username"), null) == null ? "NO USER" : "";
            case "launcher.example/plugins/key-management/key-manager.php":
                return "NO KEY";
            case "launcher.example/wp-content/plugins/KeyService/RegisterKey.php":
            case "products.example/wp-content/plugins/Quavobex/QuavobexRegisterKey.php":
                return "E2";
            case "launcher.example/plugins/auth/feedback.php":
                return Append("feedback.log", form);
            case "www.products.example/wp-content/plugins/Quavobex/QuavobexAnalytics.php":
                return Append("analytics.log", form);
            case "errorlogs.example/upload-error-log.php":
                return Append("errorlogs.log", form);
        }
        return null;
    }

    private static string Field(Dictionary<string, string> form, string name)
    {
        string value;
        return form.TryGetValue(name, out value) ? value : "";
    }

    private string Append(string log, Dictionary<string, string> form)
    {
        string line = "time=" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") + " "
            + string.Join(" ", form.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
        lock (_lock)
        {
            File.AppendAllText(Path.Combine(_content, log), line + "\n");
        }
        return "OK";
    }

    // users.txt: one user a line, tab-separated: name, e-mail, <salt>:<sha256(salt + password)>, token.
    private List<string[]> ReadUsers()
    {
        string file = Path.Combine(_content, "users.txt");
        if (!File.Exists(file))
        {
            return new List<string[]>();
        }
        return File.ReadAllLines(file).Select(l => l.Split('\t')).Where(u => u.Length == 4).ToList();
    }

    private string[] FindUser(string name, string token)
    {
        lock (_lock)
        {
            return ReadUsers().FirstOrDefault(u => string.Equals(u[0], name, StringComparison.OrdinalIgnoreCase) && (token == null || u[3] == token));
        }
    }

    private static string Hash(string salt, string password)
    {
        using (SHA256 sha = SHA256.Create())
        {
            return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password))).Replace("-", "").ToLowerInvariant();
        }
    }

    private string SignIn(string name, string password)
    {
        string[] user = FindUser(name, null);
        if (user == null || name.Length == 0)
        {
            return "-2";
        }
        string salt = user[2].Split(':')[0];
        return user[2] == salt + ":" + Hash(salt, password) ? user[0] + "|" + user[3] : "-2";
    }

    private string Register(string name, string password, string email)
    {
        if (name.Length == 0 || password.Length == 0 || email.Length == 0 || (name + email).IndexOfAny(new[] { '\t', '\n', '\r', '|' }) >= 0)
        {
            return "0";
        }
        lock (_lock)
        {
            List<string[]> users = ReadUsers();
            if (users.Any(u => string.Equals(u[0], name, StringComparison.OrdinalIgnoreCase)))
            {
                return "Sorry, that username already exists!";
            }
            if (users.Any(u => string.Equals(u[1], email, StringComparison.OrdinalIgnoreCase)))
            {
                return "Sorry, that email address is already used!";
            }
            string salt = Guid.NewGuid().ToString("N").Substring(0, 16);
            string token = Guid.NewGuid().ToString("N");
            File.AppendAllText(Path.Combine(_content, "users.txt"), name + "\t" + email + "\t" + salt + ":" + Hash(salt, password) + "\t" + token + "\n");
            return name + "|" + token;
        }
    }

    // A form body, url-encoded or multipart; a file part becomes <name>=<saved file> and <name>.bytes=<count>.
    private Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        byte[] body;
        using (MemoryStream memory = new MemoryStream())
        {
            request.InputStream.CopyTo(memory);
            body = memory.ToArray();
        }
        Dictionary<string, string> form = new Dictionary<string, string>();
        string type = request.ContentType ?? "";
        int at = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
        if (!type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || at < 0)
        {
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&').Where(p => p.Length > 0))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                form[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : "";
            }
            return form;
        }

        byte[] boundary = Encoding.ASCII.GetBytes("--" + type.Substring(at + 9).Split(';')[0].Trim('"', ' '));
        int pos = IndexOf(body, boundary, 0);
        while (pos >= 0)
        {
            int headerStart = pos + boundary.Length + 2;
            int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headerStart);
            int next = headerEnd < 0 ? -1 : IndexOf(body, boundary, headerEnd);
            if (next < 0)
            {
                break;
            }
            string headers = Encoding.UTF8.GetString(body, headerStart, headerEnd - headerStart);
            int dataStart = headerEnd + 4;
            int dataLength = next - 2 - dataStart;
            string name = Attribute(headers, "name");
            string fileName = Attribute(headers, "filename");
            if (fileName == null && headers.IndexOf("application/octet-stream", StringComparison.OrdinalIgnoreCase) < 0)
            {
                form[name] = Encoding.UTF8.GetString(body, dataStart, dataLength);
            }
            else
            {
                string uploads = Path.Combine(_content, "uploads");
                Directory.CreateDirectory(uploads);
                string saved = DateTime.UtcNow.ToString("yyyyMMdd-HHmmss") + "-" + Interlocked.Increment(ref _uploads) + "-" + Path.GetFileName(fileName ?? name);
                using (FileStream file = File.Create(Path.Combine(uploads, saved)))
                {
                    file.Write(body, dataStart, dataLength);
                }
                form[name] = "uploads/" + saved;
                form[name + ".bytes"] = dataLength.ToString();
            }
            pos = next;
        }
        return form;
    }

    private static string Decode(string s)
    {
        return Uri.UnescapeDataString(s.Replace('+', ' '));
    }

    private static string Attribute(string headers, string name)
    {
        string key = " " + name + "=\"";
        int at = headers.IndexOf(key, StringComparison.OrdinalIgnoreCase);
        if (at < 0)
        {
            key = ";" + name + "=\"";
            at = headers.IndexOf(key, StringComparison.OrdinalIgnoreCase);
        }
        if (at < 0)
        {
            return null;
        }
        int start = at + key.Length;
        return headers.Substring(start, headers.IndexOf('"', start) - start);
    }

    private static int IndexOf(byte[] data, byte[] pattern, int from)
    {
        for (int i = from; i <= data.Length - pattern.Length; i++)
        {
            int j = 0;
            while (j < pattern.Length && data[i + j] == pattern[j])
            {
                j++;
            }
            if (j == pattern.Length)
            {
                return i;
            }
        }
        return -1;
    }
}
