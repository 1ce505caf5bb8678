/*
 * Checks the plug-in's lifecycle on the in-memory terminal. Creating a Terminal starts the
 * plug-in, and disposing it must remove the menu button, the task handlers and the screen logging.
 * The last test first runs PluginConfigurationService on its own against a temp folder. It then
 * checks that a configuration pushed through the terminal server changes the enabled attribute and
 * the config file beside the plug-in's assembly.
 */
using System;
using System.IO;
using LazyCache;
using Newtonsoft.Json;
using Plugin.App.Models.Configs;
using Plugin.App.Services.SailPlay;
using Plugin.Sdk.Models;
using Resto.Front.Api.Data.Screens;
using Serilog;
using TerminalService.Sdk;
using Xunit;

namespace Plugin.Tests.EndToEnd
{
    public class PluginTests
    {
        [Fact]
        public void Start_creates_the_handlers_and_the_menu_button_and_stop_removes_them()
        {
            // Not in a using block, because Dispose is the step under test.
            var terminal = new Terminal();

            var button = Assert.Single(terminal.Host.PluginsMenuButtons);
            Assert.Equal("Настройки плагина", button.Caption);
            Assert.NotNull(terminal.Send("create_hall", Payloads.Hall()));

            terminal.Dispose();

            Assert.Empty(terminal.Host.PluginsMenuButtons);
            // With the handlers gone, no terminal is subscribed to create_hall, so sending it must
            // throw.
            Assert.Throws<InvalidOperationException>(() => terminal.Send("create_hall", Payloads.Hall()));
        }

        [Fact]
        public void Logs_each_screen_change_until_stopped()
        {
            // Console output is swapped for a StringWriter to capture the log, and restored in
            // finally even when the body throws.
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                var terminal = new Terminal();
                terminal.Host.ChangeScreen(new OrdersScreen());
                terminal.Dispose();
                // This change comes after Dispose, so its screen name must not appear in the log.
                terminal.Host.ChangeScreen(new ClosedScreen());
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("Current Screen: OrdersScreen", log.ToString());
            Assert.DoesNotContain(nameof(ClosedScreen), log.ToString());
        }

        [Fact]
        public void Settings_start_from_the_defaults_keep_what_is_saved_and_take_remote_updates()
        {
            // A fresh temp folder, so the first Load finds nothing saved and returns the defaults.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Each call builds a new service with its own server and its own cache, so the later
            // Load has only the folder to read the saved values from.
            PluginConfigurationService Service() => new(
                new TerminalServiceClient(new TerminalServer()), new GeneralTerminalInfo(folder), new CachingService(), new LoggerConfiguration().CreateLogger());

            var defaults = Service().Load();
            Service().Save(new PluginConfig { Server = "https://saved.local", ApiKey = "key" });
            var saved = Service().Load();

            Assert.Equal((true, "https://example.local"), (defaults.DarkMode, defaults.Server));
            Assert.Equal(("https://saved.local", "key"), (saved.Server, saved.ApiKey));
            Directory.Delete(folder, true);

            using var terminal = new Terminal();
            var configFile = Path.Combine(Path.GetDirectoryName(typeof(EntryPoint).Assembly.Location), "configs", "plugin_config.json");
            // Each push reaches the plug-in through the server's configuration subscribers. The
            // attribute and the file are read between the two pushes, because the second push
            // overwrites the attribute.
            terminal.Server.PushConfiguration("{\"PluginDisabled\": true, \"Server\": \"https://remote.local\"}");
            var disabled = terminal.Server.Attributes["Plugin.Configuration.Enabled"];
            var stored = JsonConvert.DeserializeObject<PluginConfig>(File.ReadAllText(configFile));
            terminal.Server.PushConfiguration("{\"PluginDisabled\": false}");
            // Deletes the config file beside the assembly so that later runs start without it.
            File.Delete(configFile);

            Assert.Equal("false", disabled);
            Assert.Equal("https://remote.local", stored.Server);
            Assert.Equal("true", terminal.Server.Attributes["Plugin.Configuration.Enabled"]);
        }

        private sealed class OrdersScreen : IScreen
        {
        }

        private sealed class ClosedScreen : IScreen
        {
        }
    }
}
