/*
 * Stores this plug-in's PluginConfig through the SDK's remote configuration base, using the file
 * name plugin_config.json. On construction it subscribes to configuration updates. On each update
 * it reports an enabled attribute to the terminal service. Load replaces a null result from the
 * base with defaults, so callers always get a config object.
 */
using System;
using System.Collections.Generic;
using Plugin.App.Models.Configs;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using System.Reactive.Linq;
using LazyCache;
using Serilog;
using TerminalService.Sdk.Interfaces;

namespace Plugin.App.Services.SailPlay;

public sealed class PluginConfigurationService : RemoteConfigurationService<PluginConfig>
{
	private readonly ITerminalService _terminalService;

	public PluginConfigurationService(
		ITerminalService terminalService, 
		GeneralTerminalInfo terminalInfo,
		IAppCache appCache,
		ILogger logger) : base(terminalService, terminalInfo, appCache, logger)
	{
		_terminalService = terminalService;
		// Every configuration update pushed by the terminal service triggers the marker below.
		terminalService.SubscribeUpdateConfiguration<PluginConfig>(SendConfigurationMarker);
	}

	/// <summary>
	/// The attribute is "false" only when PluginDisabled is true; a null config or PluginDisabled
	/// false both give "true".
	/// </summary>
	private void SendConfigurationMarker(PluginConfig? config)
	{
		try
		{
			var attributes = new List<KeyValuePair<string, string>> { new("Plugin.Configuration.Enabled", config?.PluginDisabled == true ? "false" : "true") };
			// Blocks until the update finishes. Any failure is caught and logged, so it never
			// reaches the subscription.
			_terminalService.UpdateAttributesAsync(attributes).Wait();
		}
		catch (Exception ex)
		{
			Logger?.Error("Не удалось отправить атрибут Plugin.Configuration.Enabled. Ошибка: " + ex.Message);
		}
	}
	
	protected override string ConfigFileName => "plugin_config.json";

	public override PluginConfig Load()
	{
		var config = base.Load();

		if (config == null)
			config = GetDefaultConfig();

		return config;
	}

	/// <summary>
	/// Used when the base load returns null. It turns dark mode on and sets a placeholder server,
	/// leaving the other properties at their defaults.
	/// </summary>
	protected override PluginConfig GetDefaultConfig()
	{
		return new PluginConfig
		{
			DarkMode = true,
			Server = "https://example.local"
		};
	}
}
