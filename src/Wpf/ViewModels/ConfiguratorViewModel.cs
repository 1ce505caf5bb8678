/*
 * Backs the configurator dialog with ReactiveUI. The constructor sets up the Load, Save and Close
 * commands and runs Load at once. Load fills the bound properties from the configuration service
 * and keeps the config object. Save writes the properties back into that object, stores it, and
 * shows a notification. It then closes the window through the host screen's view dispatcher. Load
 * and Close run on the main-thread scheduler. Save runs on a task-pool thread, so it reaches the
 * window only through Dispatcher.Invoke.
 */
using System;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.UI;
using ReactiveUI;
using Plugin.App.Models.Configs;
using Serilog;
using Plugin.Sdk.Services;

namespace Plugin.App.Wpf.ViewModels;

public class ConfiguratorViewModel : ReactiveObject, IRoutableViewModel
{
	// поля для View
	[Reactive]
	public string Server { get; set; }
	[Reactive]
	public string ApiKey { get; set; }
	[Reactive]
	public bool DarkMode { get; set; }
	[Reactive]
	public bool PluginDisabled { get; set; }

	// команды
	public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }
	public ReactiveCommand<Unit, Unit> LoadCommand { get; }
	public ReactiveCommand<Unit, Unit> CloseCommand { get; }
	
	// закрытие диалогового окна
	private Dispatcher? Dispatcher => (HostScreen as AppRouterScreen)?.View.Dispatcher;
	
	private readonly CompositeDisposable _compositeDisposable;
	private readonly IDialogService _dialogService;
	private readonly ILogger _logger;
	private readonly RemoteConfigurationService<PluginConfig> _configurationService;
	/// <summary>
	/// Set by Load and reused by Save, so both commands work on the same object.
	/// </summary>
	private PluginConfig? _config;

	public ConfiguratorViewModel(
		ILogger logger,
		IDialogService dialogService,
		RemoteConfigurationService<PluginConfig> configurationService,
		IViewManager viewManager,
		IScreen screen)
	{
		_compositeDisposable = new CompositeDisposable();

		Server = string.Empty;
		ApiKey = string.Empty;

		_configurationService = configurationService;
		_dialogService = dialogService;

		HostScreen = screen;
		_logger = logger;

		LoadCommand = ReactiveCommand.CreateFromObservable(LoadCommandHandle).DisposeWith(_compositeDisposable);
		CloseCommand = ReactiveCommand.CreateFromObservable(CloseCommandHandle).DisposeWith(_compositeDisposable);

		SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfigObservable)
			.DisposeWith(_compositeDisposable);
		// Exceptions surfacing from the save command are logged here instead of breaking the
		// command.
		SaveConfigCommand.ThrownExceptions.Subscribe(WriteExceptionToLog).DisposeWith(_compositeDisposable);

		// Starts loading while the dialog is being built, so the fields show stored values once
		// the load runs.
		LoadCommand.Execute().Subscribe().DisposeWith(_compositeDisposable);
	}

	private IObservable<Unit> CloseCommandHandle() =>
		Observable.Start(() => { Dispatcher!.Invoke(CloseApplicationView); }, RxApp.MainThreadScheduler);

	/// <summary>
	/// Uses Information level, even though the failures come from save.
	/// </summary>
	private void WriteExceptionToLog(Exception ex)
	{
		_logger?.Information(ex, ex.Message);
	}

	private IObservable<Unit> LoadCommandHandle() =>
		Observable.Start(() =>
		{
			_config = _configurationService.Load();

			Server = _config.Server;
			ApiKey = _config.ApiKey;
			DarkMode = _config.DarkMode;
			PluginDisabled = _config.PluginDisabled;
		}, RxApp.MainThreadScheduler);

	/// <summary>
	/// If Save runs before Load has set _config, it loads one first. All four fields overwrite the
	/// stored values. Any failure is logged and reported in a notification, and the window stays
	/// open.
	/// </summary>
	private void SaveConfig()
	{
		try
		{
			_config ??= _configurationService.Load();

			_config.Server = Server;
			_config.ApiKey = ApiKey;
			_config.DarkMode = DarkMode;
			_config.PluginDisabled = PluginDisabled;

			_configurationService.Save(_config);

			_dialogService.ShowNotification(
				"Настройка завершена успешно".ToUpper(),
				"Конфигурация сохранена.",
				"хорошо".ToUpper());

			Dispatcher!.Invoke(CloseApplicationView);
		}
		catch (Exception ex)
		{
			_logger.Error(ex, "Ошибка при сохранении конфигурации");
			_dialogService.ShowNotification(
				"Ошибка",
				"Не удалось сохранить конфигурацию.",
				"Назад");
		}
	}

	/// <summary>
	/// Task.Factory.StartNew moves SaveConfig off the UI thread. IsExecuting stays true until it
	/// finishes, which the view uses to hide itself.
	/// </summary>
	private IObservable<Unit> SaveConfigObservable() =>
		Observable.StartAsync(() => Task.Factory.StartNew(SaveConfig),
			RxApp.MainThreadScheduler);

	private void CloseApplicationView()
	{
		(HostScreen as AppRouterScreen)?.View.Close();
	}
	
	/// <summary>
	/// This dialog is not routed by URL segment, so it holds null.
	/// </summary>
	public string UrlPathSegment { get; } = null!;

	public IScreen HostScreen { get; }
}
