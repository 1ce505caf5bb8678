// Stand-in for Plugin.Sdk, the plug-in maker's SDK (not served): the contracts a plug-in
// implements and the small helpers it calls. Written from the plug-in's calls.
using System;
using System.Reactive.Disposables;
using Autofac;
using Serilog;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>The plug-in's own part, created and driven by EntryPointWpfV9.</summary>
    public interface IFrontPlugin
    {
        void Configuration(ContainerBuilder builder);
        void Run(IContainer container, CompositeDisposable subscription);
        void Stop(IContainer container);
    }

    public interface IGeneralConstantsService
    {
        string IikoUserPin { get; }
    }

    /// <summary>Marks the classes that EntryPointWpfV9.PreBuild registers as single instances.</summary>
    public interface IEventsHandler
    {
    }
}

namespace Plugin.Sdk.Attributes
{
    /// <summary>An events handler marked with it is created as soon as the container is built.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrecreationAttribute : Attribute
    {
    }
}

namespace Plugin.Sdk.Models
{
    public sealed class GeneralTerminalInfo
    {
        public GeneralTerminalInfo(string configsDirectory)
        {
            ConfigsDirectory = configsDirectory;
        }

        /// <summary>Folder of the plug-in's configuration files.</summary>
        public string ConfigsDirectory { get; }
    }
}

namespace Plugin.Sdk.Extensions
{
    public static class LoggerExtensions
    {
        /// <summary>Marks the events written through the result as not for the error tracker.</summary>
        public static ILogger WithoutSentry(this ILogger logger) => logger.ForContext("WithoutSentry", true);
    }
}
