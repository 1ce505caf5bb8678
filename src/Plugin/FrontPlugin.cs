/*
 * Sets up the plug-in's Autofac container and starts it inside the host. Configuration registers
 * the cache, the remote configuration service, the view service, the mappers, the validator, the
 * converter and the two order processors, each as a single instance. Run then resolves the
 * configuration service and adds a plugins-menu button that opens the configurator. The button's
 * disposable goes into the host's subscription. Stop does nothing.
 */
using System.Collections.Generic;
using Autofac;
using LazyCache;
using Plugin.App.Converters;
using Plugin.App.Models.Configs;
using Plugin.App.Routes.CreateDelivery;
using Plugin.App.Routes.CreateHall;
using Plugin.App.Services;
using Plugin.App.Services.SailPlay;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;

namespace Plugin;

public class FrontPlugin : IFrontPlugin
{
	/// <summary>
	/// Always returns a new empty dictionary, so this plug-in adds no tags.
	/// </summary>
	public Dictionary<string, string> GetTags(IComponentContext context)
	{
		return new Dictionary<string, string>();
	}

	public void Configuration(ContainerBuilder builder)
	{
		// A single CachingService instance serves every IAppCache consumer, including the base of
		// PluginConfigurationService.
		builder.Register((IComponentContext _) => new CachingService()).As<IAppCache>().SingleInstance();
		builder.RegisterType<PluginConfigurationService>().As<RemoteConfigurationService<PluginConfig>>()
			.SingleInstance();
		builder.RegisterType<ViewService>().As<Plugin.App.Interfaces.IViewService>().SingleInstance();
		builder.RegisterType<CreateDeliveryMapper>().SingleInstance();
		builder.RegisterType<CreateHallMapper>().SingleInstance();
		builder.RegisterType<OrderRequestValidator>().SingleInstance();
		builder.RegisterType<OrderConverter>().SingleInstance();
		builder.RegisterType<CreateDeliveryOrderProcessor>().SingleInstance();
		builder.RegisterType<CreateHallOrderProcessor>().SingleInstance();
	}

	public void Run(IContainer container, System.Reactive.Disposables.CompositeDisposable subscription)
	{
		// Resolving eagerly builds PluginConfigurationService, whose constructor subscribes to
		// configuration updates, before any dialog needs it.
		container.Resolve<RemoteConfigurationService<PluginConfig>>();
		// The configurator opens from the host's plugins menu; the button goes with the plug-in.
		subscription.Add(container.Resolve<Resto.Front.Api.IOperationService>().AddButtonToPluginsMenu(
			"Настройки плагина",
			viewManager => container.Resolve<Plugin.App.Interfaces.IViewService>().ShowSailPlayConfigurator(viewManager)));
	}

	/// <summary>
	/// Nothing is torn down here; the menu button's disposable already sits in the subscription
	/// passed to Run.
	/// </summary>
	public void Stop(IContainer container)
	{
	}
}
