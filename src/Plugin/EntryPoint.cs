/*
 * Registers the plug-in with the host's WPF entry point, pairing FrontPlugin with
 * GeneralConstantsService, and sets the Serilog minimum level to Debug.
 */
using Autofac;
using Plugin.App.Services;
using Plugin.Sdk;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api.Attributes;
using Serilog;
using System.Reflection;

namespace Plugin;

[PluginLicenseModuleId(GeneralConstantsService.PluginLicense)]
public sealed class EntryPoint : EntryPointWpfV9<FrontPlugin, GeneralConstantsService>
{
	protected override LoggerConfiguration GetLoggerConfiguration()
	{
		// Screen changes are logged at Debug level.
		return new LoggerConfiguration().MinimumLevel.Debug();
	}

	/// <summary>
	/// Adds no registrations of its own and hands the builder and assembly straight to the base.
	/// </summary>
	public override ContainerBuilder PreBuild(ContainerBuilder builder, Assembly assembly)
	{
		return base.PreBuild(builder, assembly);
	}
}
