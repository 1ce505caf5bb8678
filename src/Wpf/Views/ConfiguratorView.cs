/*
 * Builds the configurator dialog in code and binds it to ConfiguratorViewModel. The constructor
 * builds the layout, registers activation and applies a theme from ResourceService when the Splat
 * locator provides one. On activation, the text boxes and check boxes are bound two-way to the
 * view model, and the buttons are bound to its save and close commands. The view's visibility
 * follows the save command's IsExecuting state. All bindings are disposed with the activation.
 */
#pragma warning disable

using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Converters;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views;

public class ConfiguratorView : UserControl, IViewFor<ConfiguratorViewModel>
{
	/// <summary>
	/// Stores ViewModel as a dependency property on ConfiguratorView, so ReactiveUI and WPF can set
	/// and observe it.
	/// </summary>
	public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
		nameof (ViewModel), typeof (ConfiguratorViewModel), typeof (ConfiguratorView));
	private readonly TextBox _serverInput = new TextBox();
	private readonly TextBox _apiKeyInput = new TextBox();
	private readonly CheckBox _darkModeCheckBox = new CheckBox { Content = "Темная тема" };
	private readonly CheckBox _pluginDisabledCheckBox = new CheckBox { Content = "Отключить плагин" };
	private readonly Button _saveButton = new Button { Content = "СОХРАНИТЬ" };
	private readonly Button _closeButton = new Button { Content = "ЗАКРЫТЬ" };

	public ConfiguratorViewModel? ViewModel
	{
		get => (ConfiguratorViewModel) GetValue(ViewModelProperty);
		set => SetValue(ViewModelProperty, value);
	}

	/// <summary>
	/// ReactiveUI sets the view model through this untyped property; the cast makes a value of
	/// another type throw.
	/// </summary>
	object? IViewFor.ViewModel
	{
		get => ViewModel;
		set => ViewModel = (ConfiguratorViewModel) value!;
	}

	public ConfiguratorView()
	{
		Content = CreateContent();

		this.WhenActivated(OnActivated);
		
		var resourceService = Locator.Current?.GetService<ResourceService>();
		// If no ResourceService is registered, the view keeps its default resources.
		resourceService?.SetTheme(Resources);
	}
	
	private UIElement CreateContent()
	{
		var panel = new StackPanel { Width = 640, Margin = new Thickness(30) };

		panel.Children.Add(new TextBlock
		{
			Text = "НАСТРОЙКИ ПЛАГИНА", Margin = new Thickness(0, 0, 0, 25)
		});

		panel.Children.Add(new TextBlock { Text = "Сервер" });
		panel.Children.Add(_serverInput);

		panel.Children.Add(new TextBlock { Text = "API key", Margin = new Thickness(0, 18, 0, 0) });
		panel.Children.Add(_apiKeyInput);

		panel.Children.Add(_darkModeCheckBox);
		panel.Children.Add(_pluginDisabledCheckBox);

		// The middle column is a fixed 20-pixel gap, and the outer two share the remaining width
		// equally.
		var buttons = new Grid { Margin = new Thickness(0, 28, 0, 0) };
		buttons.ColumnDefinitions.Add(new ColumnDefinition());
		buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
		buttons.ColumnDefinitions.Add(new ColumnDefinition());

		// Only the save button gets a column, so close stays in column 0 on the left and save goes
		// to column 2 on the right.
		Grid.SetColumn(_saveButton, 2);

		buttons.Children.Add(_closeButton);
		buttons.Children.Add(_saveButton);

		panel.Children.Add(buttons);
		return panel;
	}
	
	private void OnActivated(CompositeDisposable disposable)
	{
		this.Bind(ViewModel, x => x.Server, x => x._serverInput.Text).DisposeWith(disposable);
		this.Bind(ViewModel, x => x.ApiKey, x => x._apiKeyInput.Text).DisposeWith(disposable);
		// IsChecked is a nullable bool, and ReactiveUI converts it to the view model's bool.
		this.Bind(ViewModel, x => x.DarkMode, x => x._darkModeCheckBox.IsChecked).DisposeWith(disposable);
		this.Bind(ViewModel, vm => vm.PluginDisabled, v => v._pluginDisabledCheckBox.IsChecked).DisposeWith(disposable);

		this.BindCommand(ViewModel, x => x.SaveConfigCommand, x => x._saveButton).DisposeWith(disposable);
		
		// While a save runs, TrueToHiddenConverter turns IsExecuting true into a hidden view,
		// which stops repeated clicks until the save ends.
		this.WhenAnyObservable(x => x.ViewModel!.SaveConfigCommand.IsExecuting)
			.BindTo(this, x => x.Visibility, null, new TrueToHiddenConverter()).DisposeWith(disposable);

		this.BindCommand(ViewModel, x => x.CloseCommand, x => x._closeButton).DisposeWith(disposable);
	}
}
