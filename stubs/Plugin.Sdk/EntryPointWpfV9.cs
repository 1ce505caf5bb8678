// Stand-in for Plugin.Sdk, the plug-in maker's SDK (not served): the class the host creates. It
// builds the plug-in's container from the host's services, creates the [Precreation] handlers and
// runs the plug-in; disposing it stops the plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Models;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using Serilog;
using TerminalService.Sdk;
using TerminalService.Sdk.Interfaces;

namespace Plugin.Sdk;

public abstract class EntryPointWpfV9<TPlugin, TConstants> : IDisposable
    where TPlugin : IFrontPlugin, new()
    where TConstants : class, IGeneralConstantsService, new()
{
    private readonly TPlugin _plugin;
    private readonly IContainer _container;
    private readonly CompositeDisposable _subscription = new();

    protected EntryPointWpfV9()
    {
        var logger = GetLoggerConfiguration().WriteTo.Console().CreateLogger();
        var operations = PluginContext.Operations
                         ?? throw new InvalidOperationException("The host has not set PluginContext.Operations.");
        var constants = new TConstants();
        var assembly = typeof(TPlugin).Assembly;

        var builder = new ContainerBuilder();
        builder.RegisterInstance(logger).As<ILogger>();
        builder.RegisterInstance(constants).As<IGeneralConstantsService>();
        builder.RegisterInstance(operations).As<IOperationService>().ExternallyOwned();
        builder.RegisterInstance(PluginContext.Notifications).As<INotificationService>().ExternallyOwned();
        builder.RegisterInstance(operations.AuthenticateByPin(constants.IikoUserPin)).As<ICredentials>();
        builder.RegisterInstance(new TerminalServiceClient(TerminalServer.Current)).As<ITerminalService>();
        builder.RegisterInstance(new GeneralTerminalInfo(
            Path.Combine(Path.GetDirectoryName(assembly.Location) ?? string.Empty, "configs")));
        builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();

        PreBuild(builder, assembly);
        _plugin = new TPlugin();
        _plugin.Configuration(builder);
        _container = builder.Build();

        foreach (var handlerType in GetEventsHandlerTypes(assembly)
                     .Where(type => type.GetCustomAttribute<PrecreationAttribute>() != null))
            _container.Resolve(handlerType);

        _plugin.Run(_container, _subscription);
    }

    protected abstract LoggerConfiguration GetLoggerConfiguration();

    /// <summary>Registers the assembly's events handlers as single instances.</summary>
    public virtual ContainerBuilder PreBuild(ContainerBuilder builder, Assembly assembly)
    {
        builder.RegisterTypes(GetEventsHandlerTypes(assembly).ToArray()).AsSelf().As<IEventsHandler>().SingleInstance();
        return builder;
    }

    public void Dispose()
    {
        _plugin.Stop(_container);
        _subscription.Dispose();
        _container.Dispose();
    }

    /// <summary>
    /// Types that can't load (the WPF views, where WPF is missing) are skipped, not fatal.
    /// </summary>
    private static IEnumerable<Type> GetEventsHandlerTypes(Assembly assembly)
    {
        Type[] types;
        try
        {
            types = assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException exception)
        {
            types = exception.Types.Where(type => type != null).ToArray();
        }

        return types.Where(type => type.IsClass && !type.IsAbstract && typeof(IEventsHandler).IsAssignableFrom(type));
    }
}
