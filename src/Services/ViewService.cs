/*
 * Opens the configurator dialog through the SDK dialog service, passing the host's view manager on
 * to the view model.
 */
using Autofac;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Resto.Front.Api.UI;

namespace Plugin.App.Services;

public class ViewService : IViewService
{
	private readonly IDialogService _dialogService;
		
	public ViewService(IDialogService dialogService)
	{
		_dialogService = dialogService;
	}
		
	public void ShowSailPlayConfigurator(IViewManager viewManager)
	{
		// The NamedParameter name must match ConfiguratorViewModel's constructor parameter
		// "viewManager", or Autofac cannot bind it by name.
		_dialogService.ShowDialog<ConfiguratorViewModel>(ProcessAttachingType.WindowsFinder, null, new NamedParameter("viewManager",viewManager));
	}
}
