// Stand-in for Plugin.Sdk, the plug-in maker's SDK (not served): a plug-in's configuration kept as
// a JSON file in the terminal's configs folder, cached, and replaced by the updates that the
// terminal service pushes.
using System;
using System.IO;
using LazyCache;
using Newtonsoft.Json;
using Plugin.Sdk.Models;
using Serilog;
using TerminalService.Sdk.Interfaces;

namespace Plugin.Sdk.Services;

public abstract class RemoteConfigurationService<T> where T : class
{
    private readonly GeneralTerminalInfo _terminalInfo;
    private readonly IAppCache _appCache;

    protected RemoteConfigurationService(
        ITerminalService terminalService,
        GeneralTerminalInfo terminalInfo,
        IAppCache appCache,
        ILogger logger)
    {
        _terminalInfo = terminalInfo;
        _appCache = appCache;
        Logger = logger;
        terminalService.SubscribeUpdateConfiguration<T>(config =>
        {
            if (config != null)
                Save(config);
        });
    }

    protected ILogger Logger { get; }

    protected abstract string ConfigFileName { get; }

    private string ConfigPath => Path.Combine(_terminalInfo.ConfigsDirectory, ConfigFileName);

    /// <summary>The stored configuration, or null when the file is missing or unreadable.</summary>
    public virtual T Load() => _appCache.GetOrAdd(ConfigPath, ReadFile);

    public virtual void Save(T config)
    {
        Directory.CreateDirectory(_terminalInfo.ConfigsDirectory);
        File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(config, Formatting.Indented));
        _appCache.Add(ConfigPath, config);
    }

    protected abstract T GetDefaultConfig();

    private T ReadFile()
    {
        if (!File.Exists(ConfigPath))
            return null;

        try
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(ConfigPath));
        }
        catch (Exception exception)
        {
            Logger?.Warning(exception, "Configuration file {Path} is unreadable", ConfigPath);
            return null;
        }
    }
}
