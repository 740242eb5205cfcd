// Stand-in for the product's web servers: command line (serve <port> <contentFolder>, make-build, make-patch).
using System;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        string command = args.Length > 0 && !char.IsDigit(args[0][0]) ? args[0] : "serve";
        string[] rest = args.Length > 0 && args[0] == command ? Skip(args) : args;
        switch (command)
        {
            case "serve":
                int port = rest.Length > 0 ? int.Parse(rest[0]) : 8642;
                string content = rest.Length > 1 ? rest[1] : "content";
                WebStandIn server = new WebStandIn(port, content) { Verbose = true };
                server.Start();
                Console.WriteLine("WebStandIn on http://127.0.0.1:" + port + "/ serving " + content);
                Thread.Sleep(Timeout.Infinite);
                return 0;
            case "make-build":
                if (rest.Length != 2)
                {
                    break;
                }
                PatchMaker.MakeBuild(rest[0], rest[1]);
                return 0;
            case "make-patch":
                if (rest.Length != 6)
                {
                    break;
                }
                Console.WriteLine(PatchMaker.MakePatch(rest[0], rest[1], rest[2], rest[3], rest[4], rest[5]));
                return 0;
        }
        Console.Error.WriteLine("usage: WebStandIn.exe [serve] <port> <contentFolder>\n"
            + "       WebStandIn.exe make-build <buildFolder> <zipPath>\n"
            + "       WebStandIn.exe make-patch <oldFolder> <newFolder> <fromVersion> <toVersion> <patchesFolder> <versionsFile>");
        return 2;
    }

    private static string[] Skip(string[] args)
    {
        string[] rest = new string[args.Length - 1];
        Array.Copy(args, 1, rest, 0, rest.Length);
        return rest;
    }
}
