using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

// Test helper: starts the launcher as the player does (a fresh process's static state, the scene built,
// frames run), in a home folder of its own, against the web server stand-in on this machine.
public sealed class Launch : IDisposable
{
    public readonly string Home;
    public readonly string Content;
    public readonly int Port;
    WebStandIn _server;

    // The test runner holds pool threads for as long as a test runs, and the pool (minimum: one thread a core) adds
    // more only every half second or so; the server stand-in and the web requests' I/O need pool threads at once.
    static Launch()
    {
        System.Threading.ThreadPool.SetMinThreads(32, 32);
    }

    public Launch(bool serverUp = true)
    {
        Home = Path.Combine(Path.GetTempPath(), "launch-" + Guid.NewGuid().ToString("N"));
        Content = Path.Combine(Home, "content");
        Directory.CreateDirectory(Content);
        Port = FreePort();
        Environment.SetEnvironmentVariable("WEB_STANDIN_ROOT", "http://127.0.0.1:" + Port);
        Environment.SetEnvironmentVariable("FILE_DIALOG_PATHS", null);
        Engine.Reset();
        Engine.SetHome(Home);
        FreshStatics();
        if (serverUp)
        {
            ServerUp();
        }
    }

    public void ServerUp()
    {
        _server = new WebStandIn(Port, Content);
        _server.Start();
    }

    public void ServerDown()
    {
        if (_server != null)
        {
            _server.Dispose();
            _server = null;
        }
    }

    // Starts the player's scene and runs its first frame.
    public Launch Start()
    {
        LauncherScene.Build();
        Engine.RunFrame();
        return this;
    }

    // A second start of the player with the same home (PlayerPrefs, config and installs kept).
    public Launch Restart()
    {
        Engine.Reset();
        FreshStatics();
        return Start();
    }

    // Runs frames until done() or the budget ends. On a loaded or newly booted machine web replies, worker threads and
    // file writes can lag seconds behind fast frames, so the budget is maxFrames frames and, at the least, 25 ms of
    // real time a frame.
    public bool Until(Func<bool> done, int maxFrames = 600)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < maxFrames || clock.ElapsedMilliseconds < maxFrames * 25L; i++)
        {
            if (Engine.RunUntil(done, 1))
            {
                return true;
            }
        }
        return done();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // Writes a file into the server stand-in's content folder: <content>/<host>/<path>.
    public string Serve(string hostAndPath, string text)
    {
        string path = Path.Combine(Content, hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    // Registers a user with the sign-in stand-in, as the registration form would.
    public void AddUser(string name, string mail, string password)
    {
        using (WebClient client = new WebClient())
        {
            var form = new System.Collections.Specialized.NameValueCollection { { "username", name }, { "userpass", password }, { "useremail", mail }, { "key", "x" } };
            client.UploadValues("http://127.0.0.1:" + Port + "/launcher.example/wp-content/plugins/accounts/RegisterUser.php", form);
        }
    }

    public void Dispose()
    {
        Engine.Reset();
        ServerDown();
        Environment.SetEnvironmentVariable("WEB_STANDIN_ROOT", null);
        try
        {
            Directory.Delete(Home, true);
        }
        catch (Exception)
        {
            // a worker of this test may still hold a file; the folder is in the temp folder
        }
    }

    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // Every static field of the launcher's assembly back to what a new process starts with.
    static void FreshStatics()
    {
        foreach (Type t in typeof(LauncherScene).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            if (t.TypeInitializer != null)
            {
                t.TypeInitializer.Invoke(null, null);
            }
        }
    }
}
