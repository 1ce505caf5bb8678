// The start: the host's part and no more. No registry serves the POS front, so this program loads
// a catalogue into the in-memory host stand-in, creates the plug-in's EntryPoint as the host does,
// raises one screen change and sends each task through the terminal service stand-in.
using System;
using System.IO;
using Plugin;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Host;
using TerminalService.Sdk;

namespace Example;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || args.Length % 2 == 0)
        {
            Console.Error.WriteLine("usage: <catalogue.json> [<method> <payload.json>]...  (method \"configuration\" pushes a configuration update)");
            return 2;
        }

        var host = new FrontHost(Catalogue.Load(args[0])).Install();
        var server = TerminalServer.Current;

        using (new EntryPoint())
        {
            host.ChangeScreen(new OrdersScreen());

            for (var i = 1; i < args.Length; i += 2)
            {
                var method = args[i];
                var json = File.ReadAllText(args[i + 1]);
                if (method == "configuration")
                {
                    server.PushConfiguration(json);
                    Console.WriteLine("configuration: pushed");
                    continue;
                }

                var completion = server.SendTask(method, json);
                Console.WriteLine(completion == null
                    ? $"{method}: no completion"
                    : $"{method}: {completion.Status} {completion.ResultJson}");
            }

            foreach (var attribute in server.Attributes)
                Console.WriteLine($"attribute {attribute.Key} = {attribute.Value}");
        }

        return 0;
    }

    private sealed class OrdersScreen : IScreen
    {
    }
}
