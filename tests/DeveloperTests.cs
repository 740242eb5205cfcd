/*
 * Exercises developer tool components by adding each to a new GameObject inside a Launch, setting
 * its public fields, pressing keys and checking the log lines and files it leaves behind. Logs
 * subscribes to Application.logMessageReceived so a test can read back what a component printed.
 * Press feeds keys through Input.PressKey and then runs a frame. Tests that touch the tools' fixed
 * Windows paths run inside InDir, which moves the working directory into a folder under the launch
 * home. Network tests serve files from the launch's content folder, or route requests through
 * Relay, which records each one before forwarding it to the launch's port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The developer components (J75-J83): dropped onto an object, inspector fields set, key pressed.
public class DeveloperTests
{
    /// <summary>
    /// Host and path of the product-ownership endpoint as Relay records it: the request's RawUrl is
    /// "/" followed by this string.
    /// </summary>
    const string ProductCheck = "products.example/wp-content/plugins/Quavobex/QuavobexProductCheck.php";
    /// <summary>
    /// Folders the tested tools use; every test that touches them runs inside InDir, so they are
    /// created under its temporary working directory.
    /// </summary>
    const string PackImages = "E:\\QUAVOBEX_PATCH\\_PACK IMAGES\\Square";
    const string DeepSpace = @"E:\Games\Quavobex\QuavobexData\Packs\Deep Space\Media\Cartographer\Space\Objects\Planets\Animated";

    /// <summary>
    /// The handler is added on each call and stays attached, so the list keeps collecting every
    /// later message. Plain Log entries are stored as the bare message; any other type is prefixed,
    /// e.g. "Warning: text".
    /// </summary>
    static List<string> Logs()
    {
        List<string> logs = new List<string>();
        Application.logMessageReceived += (message, stack, type) => logs.Add(type == LogType.Log ? message : type + ": " + message);
        return logs;
    }

    /// <summary>
    /// Unity runs Awake inside AddComponent, so a component that acts on Awake has already done so
    /// when this returns; the prefs test depends on that.
    /// </summary>
    static T Add<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    /// <summary>
    /// Every key is pressed before the single frame runs, so a combination such as LeftControl and
    /// Space is seen as held together in the same Update.
    /// </summary>
    static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode k in keys)
        {
            Input.PressKey(k);
        }
        Engine.RunFrame();
    }

    // The fixed paths in these tools are Windows paths: on Linux they are relative to the current directory,
    // so the test runs in a folder of its own and removes it afterwards.
    static void InDir(Launch l, Action body)
    {
        // The old directory is restored in finally even when the body throws, and the folder is
        // then deleted recursively, together with everything the tools wrote into it.
        string old = Directory.GetCurrentDirectory();
        string dir = Path.Combine(l.Home, "cwd");
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
        try
        {
            body();
        }
        finally
        {
            Directory.SetCurrentDirectory(old);
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// The red channel alternates with the pixel index, e.g. 6x4 gives 24 pixels of 0,1,0,1..., so
    /// the image is not one flat colour. Tests compare the decoded width and height, and the PNG's
    /// byte length is used as an expected download size.
    /// </summary>
    static byte[] Png(int w, int h)
    {
        Texture2D t = new Texture2D(w, h);
        t.SetPixels(Enumerable.Range(0, w * h).Select(i => new Color(i % 2, 0.5f, 0.25f, 1f)).ToArray());
        return t.EncodeToPNG();
    }

    /// <summary>
    /// Checks that the file starts with the JPEG start-of-image marker FF D8, then decodes it.
    /// LoadImage resizes the 1x1 texture to the stored image's size, so the caller can compare
    /// dimensions.
    /// </summary>
    static Texture2D Jpg(string path)
    {
        byte[] data = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, data.Take(2));
        Texture2D t = new Texture2D(1, 1);
        Assert.True(t.LoadImage(data));
        return t;
    }

    /// <summary>
    /// Creates the parent folders first, then writes the object with BinaryFormatter and returns
    /// the same path so a call can be used inline.
    /// </summary>
    static string Write(string path, object o)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (FileStream f = File.Create(path))
        {
            new BinaryFormatter().Serialize(f, o);
        }
        return path;
    }

    /// <summary>
    /// With a null image the pack's image is left untouched; the metas built this way are used to
    /// check that no image file is written.
    /// </summary>
    static DrasavoPackMeta Meta(string name, byte[] image)
    {
        DrasavoPack p = new DrasavoPack(name, "dev");
        if (image != null)
        {
            p.Image.SetTexRAW(image, -1, -1);
        }
        return new DrasavoPackMeta(p);
    }

    [Fact]
    public void DownloadAllPackImagesSavesEveryUrlAsNumberedJpg()
    {
        using (Launch l = new Launch())
        {
            List<string> logs = Logs();
            byte[] forest = Png(6, 4);
            Directory.CreateDirectory(Path.Combine(l.Content, "cdn.example/packs"));
            File.WriteAllBytes(Path.Combine(l.Content, "cdn.example/packs/forest.png"), forest);
            File.WriteAllBytes(Path.Combine(l.Content, "cdn.example/packs/cave.png"), Png(3, 5));
            InDir(l, () =>
            {
                Directory.CreateDirectory(PackImages);
                DownloadAllPackImages d = Add<DownloadAllPackImages>();
                // The middle line names a file the server lacks: its error is logged and no number is used up.
                d.files = new TextAsset("https://cdn.example/packs/forest.png\nhttps://cdn.example/packs/gone.png\nhttps://cdn.example/packs/cave.png");
                // Three frames without a key press must log nothing.
                Engine.RunFrames(3);
                Assert.Empty(logs);

                Press(KeyCode.Space);
                Assert.True(l.Until(() => logs.Contains("All downloads complete! :D")));
                Assert.Contains("Downloading content: https://cdn.example/packs/forest.png", logs);
                // For the forest file the received and total byte counts both equal its PNG
                // length, followed by the trailing counter exactly as logged.
                Assert.Contains("Download state: " + forest.Length + "/" + forest.Length + " -- 1", logs);
                Assert.Contains("404 Not Found", logs);
                Assert.Equal(2, logs.Count(m => m == "Download complete!"));
                // Only the two files that were served get numbers: forest becomes 0.jpg and cave
                // becomes 1.jpg, and the missing middle link leaves no gap. GetFiles returns full
                // paths, so only the names are compared, after sorting.
                Assert.Equal(new[] { "0.jpg", "1.jpg" }, Directory.GetFiles(PackImages).Select(Path.GetFileName).OrderBy(n => n));
                string cwd = Directory.GetCurrentDirectory();
                Texture2D first = Jpg(Path.Combine(cwd, PackImages, "0.jpg"));
                Texture2D second = Jpg(Path.Combine(cwd, PackImages, "1.jpg"));
                // Forest was 6x4 and cave 3x5, so these sizes confirm which URL went to which
                // number.
                Assert.Equal(new[] { 6, 4, 3, 5 }, new[] { first.width, first.height, second.width, second.height });
            });
        }
    }

    [Fact]
    public void RipPackMetaImagesWritesThePackImageBesideEachSingleMeta()
    {
        using (Launch l = new Launch())
        {
            List<string> logs = Logs();
            string root = Path.Combine(l.Home, "Packs");
            Write(Path.Combine(root, "Forest/Forest.rwmeta"), Meta("Forest Pack", Png(8, 2)));
            Write(Path.Combine(root, "Group/Cave/Cave.rwmeta"), Meta("Cave", Png(2, 3)));
            Write(Path.Combine(root, "Blank/Blank.rwmeta"), Meta("Blank", null));
            Write(Path.Combine(root, "Twin/A.rwmeta"), Meta("A", Png(2, 2)));
            Write(Path.Combine(root, "Twin/B.rwmeta"), Meta("B", Png(2, 2)));
            RipPackMetaImages r = Add<RipPackMetaImages>();
            r.path = root;

            Press(KeyCode.Space);
            // Space on its own must not start ripping; the next press adds LeftControl.
            Assert.DoesNotContain("Ripping", logs);

            Press(KeyCode.LeftControl, KeyCode.Space);
            // Four entries: the start line, one line for each of the two metas that have an image
            // and sit alone in their folder, and the end line.
            Assert.Equal(4, logs.Count);
            Assert.Equal(new[] { "Ripping", "Complete!" }, new[] { logs[0], logs[3] });
            Assert.Contains("Pack image ripped! Forest Pack", logs);
            Assert.Contains("Pack image ripped! Cave", logs);
            // The JPEG is named after the pack's name ("Forest Pack"), not after the meta file or
            // its folder. The nested Group/Cave entry shows that subfolders are searched.
            Texture2D forest = Jpg(Path.Combine(root, "Forest/Forest Pack.jpg"));
            Assert.Equal(new[] { 8, 2 }, new[] { forest.width, forest.height });
            Assert.Equal(2, Jpg(Path.Combine(root, "Group/Cave/Cave.jpg")).width);
            // A meta without an image, and a folder with two metas, give no image.
            Assert.Single(Directory.GetFiles(Path.Combine(root, "Blank")));
            Assert.Equal(2, Directory.GetFiles(Path.Combine(root, "Twin")).Length);
        }
    }

    [Fact]
    public void FixDeepSpaceVideosLogsTheOriginalPathOfEachVideoTile()
    {
        using (Launch l = new Launch())
        {
            List<string> logs = Logs();
            InDir(l, () =>
            {
                // The tile's content is set through the private instance field "_content".
                FieldInfo content = typeof(DrasavoTileUpgrade).GetField("_content", BindingFlags.NonPublic | BindingFlags.Instance);
                List<string> sources = new List<string>();
                foreach (string planet in new[] { "Saturn", "Jupiter" })
                {
                    string source = Path.Combine(l.Home, "Videos", planet + ".mp4");
                    Directory.CreateDirectory(Path.GetDirectoryName(source));
                    File.WriteAllBytes(source, Encoding.UTF8.GetBytes("video of " + planet));
                    DrasavoVideo video = new DrasavoVideo();
                    video.SetVideo(source);
                    // The tile's content has no setter: the old tool that wrote these files set the field.
                    DrasavoTileUpgrade tile = new DrasavoTileUpgrade(planet, "Deep Space", "dev", DrasavoTileUpgrade.TileCategory.Video);
                    content.SetValue(tile, video);
                    Write(Path.Combine(DeepSpace, planet + ".rwfile"), tile);
                    sources.Add(source);
                }
                // Only .rwfile files are read; a meta beside them is left alone.
                File.WriteAllText(Path.Combine(DeepSpace, "Saturn.rwmeta"), "not a tile");
                Add<FixDeepSpaceVideos>();
                // Anything logged while the component was added is dropped, so the count below
                // starts at zero.
                logs.Clear();

                Press(KeyCode.Space);
                Assert.True(l.Until(() => logs.Count == 2, 10));
                // Both sides are sorted, so the order in which the tiles are processed does not
                // matter.
                Assert.Equal(sources.OrderBy(s => s), logs.OrderBy(s => s));
                // Three more frames with no new line show that each path is logged only once.
                Engine.RunFrames(3);
                Assert.Equal(2, logs.Count);
            });
        }
    }

    [Fact]
    public void NewDownloadTestAppendsTheRangeFromItsOffset()
    {
        using (Launch l = new Launch())
        {
            List<string> logs = Logs();
            byte[] tail = Encoding.ASCII.GetBytes("tail of the build");
            string served = Path.Combine(l.Content, "files.example/builds/Full.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(served));
            using (FileStream f = File.Create(served))
            {
                // The file becomes 321087000 + 17 = 321087017 bytes long, and the 17 ASCII bytes
                // of the tail are the only bytes written after offset 321087000.
                f.SetLength(321087000);
                f.Position = 321087000;
                f.Write(tail, 0, tail.Length);
            }
            InDir(l, () =>
            {
                Directory.CreateDirectory("E:/Temp2");
                File.WriteAllText("E:/Temp2/Test.obj", "old|");

                // A link to a file the server lacks: the codes are logged and nothing is appended.
                Add<NewDownloadTest>().productLink = "https://files.example/builds/Missing.zip";
                Assert.True(l.Until(() => logs.Contains("Download complete!")));
                Assert.Contains("Response code: 404", logs);
                Assert.Equal("old|", File.ReadAllText("E:/Temp2/Test.obj"));

                logs.Clear();
                Add<NewDownloadTest>().productLink = "https://files.example/builds/Full.zip";
                Assert.True(l.Until(() => logs.Contains("Download complete!")));
                Assert.Equal(new[] { "Starting download test!", "File size: " + (321087000 + tail.Length), "Accepts range:bytes", "Response code: 200", "Download complete!" }, logs);
                // On Linux "E:/Temp2" splits at the forward slash into a folder "E:" holding
                // Temp2, both under the working directory. The earlier "old|" text is kept and the
                // 17 tail bytes follow it.
                Assert.Equal("old|tail of the build", File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), "E:", "Temp2", "Test.obj")));
            });
            // The served file is deleted straight away because of its size.
            File.Delete(served);
        }
    }

    [Fact]
    public void DeleteFileDeletesItsPathOnSpace()
    {
        using (Launch l = new Launch())
        {
            List<string> logs = Logs();
            string path = Path.Combine(l.Home, "scratch.txt");
            File.WriteAllText(path, "x");
            DeleteFile d = Add<DeleteFile>();
            d.path = path;

            // Return must leave the file in place; only Space deletes it.
            Press(KeyCode.Return);
            Assert.True(File.Exists(path));
            Press(KeyCode.Space);
            Assert.False(File.Exists(path));
            // Pressed again: the file is gone and nothing complains.
            Press(KeyCode.Space);
            Assert.Empty(logs);
        }
    }

    [Fact]
    public void CheckProductsOwnedLogsTheReplyOnly()
    {
        using (Launch l = new Launch())
        using (Relay relay = new Relay(l))
        {
            List<string> logs = Logs();
            l.AddUser("mapmaker", "maps@mail.example", "pw1");
            Add<CheckProductsOwned>().userName = "mapmaker";
            // No key is pressed: the request starts on its own once the component is added, and
            // the empty reply is logged after the prefix.
            Assert.True(l.Until(() => logs.Contains("OWNED PRODUCTS: ")));
            Assert.Equal("POST /" + ProductCheck + " username=mapmaker&key=YOUR_API_KEY", relay.Requests.Single());
            Assert.Equal(new[] { "Getting products", "OWNED PRODUCTS: " }, logs);
            // The reply is only logged; PackAuthManager does not record the products.
            Assert.False(PackAuthManager.ProductsKnown());

            l.ServerDown();
            relay.Dispose();
            Add<CheckProductsOwned>().userName = "mapmaker";
            // The second component logs "Getting products" again, then the connection error, so
            // the error is the fourth entry.
            Assert.True(l.Until(() => logs.Count == 4));
            Assert.Equal("Cannot connect to destination host", logs[3]);
        }
    }

    [Fact]
    public void TestProductAuthLogsTheReplyAndAlertsOnError()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            // Waiting for the startup connection test before subscribing keeps its log lines out
            // of the list.
            Assert.True(l.Until(() => NetworkTest._testedConnection));
            List<string> logs = Logs();
            l.AddUser("mapmaker", "maps@mail.example", "pw1");
            TestProductAuth t = Add<TestProductAuth>();
            t.userName = "mapmaker";
            Func<bool> alerted = () => UnityEngine.Object.FindObjectsOfType<AlertPrompt>().Any(a => a.promptText.text.StartsWith("An error occurred authenticating your allowed content."));

            // Two frames without Space must not start a request.
            Engine.RunFrames(2);
            Assert.DoesNotContain("Getting products", logs);
            Press(KeyCode.Space);
            Assert.True(l.Until(() => logs.Contains("Product list: ")));
            Assert.False(alerted());
            Assert.Empty(PackAuthManager.GetAllowedProducts());

            l.ServerDown();
            Press(KeyCode.Space);
            // With the server down an AlertPrompt opens and the error is logged, and the allowed
            // product list stays empty.
            Assert.True(l.Until(alerted));
            Assert.Contains("Error: Cannot connect to destination host", logs);
            Assert.Empty(PackAuthManager.GetAllowedProducts());
        }
    }

    [Fact]
    public void TestKeyRegistrationPostsTheKeyOnCtrlSpace()
    {
        using (Launch l = new Launch())
        using (Relay relay = new Relay(l))
        {
            List<string> logs = Logs();
            TestKeyRegistration t = Add<TestKeyRegistration>();
            t.userName = "mapmaker";
            t.key = "ABCD-1234";

            Press(KeyCode.Space);
            // Space alone must send nothing, even after several more frames.
            Engine.RunFrames(5);
            Assert.Empty(relay.Requests);

            // RightControl works here and LeftControl is used later, so either control key
            // together with Space sends the key.
            Press(KeyCode.RightControl, KeyCode.Space);
            Assert.True(l.Until(() => logs.Count > 0));
            // The server's reply body is logged after "Response: " exactly as received.
            Assert.Equal(new[] { "Response: E2" }, logs);
            Assert.Equal("POST /products.example/wp-content/plugins/Quavobex/QuavobexRegisterKey.php username=mapmaker&softwarekey=ABCD-1234&key=YOUR_API_KEY", relay.Requests.Single());

            relay.Dispose();
            l.ServerDown();
            Press(KeyCode.LeftControl, KeyCode.Space);
            Assert.True(l.Until(() => logs.Count == 2));
            Assert.Equal("Error: Cannot connect to destination host", logs[1]);
        }
    }

    [Fact]
    public void ClearPrefsComponentsDeleteEveryPrefOnAwake()
    {
        // Each of the two components runs in its own Launch, so prefs cleared by the first cannot
        // hide a failure in the second.
        foreach (Type tool in new[] { typeof(CLearPrefs), typeof(DeletePlayerPRefs) })
        {
            using (Launch l = new Launch())
            {
                PlayerPrefs.SetString("mapmakerVerification", "token");
                PlayerPrefs.SetInt("LastTab", 2);
                new GameObject("Tools").AddComponent(tool);
                Assert.False(PlayerPrefs.HasKey("LastTab"));
                Assert.False(PlayerPrefs.HasKey("mapmakerVerification"));
            }
        }
    }

    // A relay in front of the server stand-in that keeps each request ("METHOD /host/path body") and passes it on.
    sealed class Relay : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _root;
        public readonly List<string> Requests = new List<string>();

        public Relay(Launch l)
        {
            // Binding port 0 lets the system choose a free port, which is read and released so the
            // HttpListener can take it.
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The previous value is saved so Dispose can put it back.
            _root = Environment.GetEnvironmentVariable("WEB_STANDIN_ROOT");
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            // Pointing the variable at the relay is what makes the components' traffic pass
            // through it, as the Requests checks show.
            Environment.SetEnvironmentVariable("WEB_STANDIN_ROOT", "http://127.0.0.1:" + port);
            // A background thread does not keep the process alive once the tests finish.
            new Thread(() => Serve("http://127.0.0.1:" + l.Port)) { IsBackground = true }.Start();
        }

        void Serve(string target)
        {
            while (_listener.IsListening)
            {
                HttpListenerContext c;
                try
                {
                    // GetContext throws once Stop has been called, and the thread then exits.
                    c = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                // The test thread reads Requests while this thread adds to it, so additions are
                // locked.
                lock (Requests)
                {
                    Requests.Add(c.Request.HttpMethod + " " + c.Request.RawUrl + " " + body);
                }
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.Headers[HttpRequestHeader.ContentType] = c.Request.ContentType;
                        // The request is forwarded with the same method, content type and body,
                        // and the target's reply is copied back.
                        byte[] reply = client.UploadData(target + c.Request.RawUrl, c.Request.HttpMethod, Encoding.UTF8.GetBytes(body));
                        c.Response.OutputStream.Write(reply, 0, reply.Length);
                    }
                }
                catch (WebException)
                {
                    // Any WebException, including an error status from the target or a refused
                    // connection, is answered with 502 and an empty body.
                    c.Response.StatusCode = 502;
                }
                c.Response.Close();
            }
        }

        public void Dispose()
        {
            // The check makes a second Dispose harmless, as when a test disposes the relay itself
            // and the using block disposes it again.
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            Environment.SetEnvironmentVariable("WEB_STANDIN_ROOT", _root);
        }
    }
}
