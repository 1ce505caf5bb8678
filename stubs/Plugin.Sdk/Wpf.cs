// Stand-in for Plugin.Sdk, the plug-in maker's SDK (not served): its WPF part. Built against the
// WPF reference assemblies; it needs WPF at run time, so nothing here runs under Mono.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Enums
{
    public enum ProcessAttachingType
    {
        /// <summary>The dialog is owned by the host's main window.</summary>
        WindowsFinder
    }
}

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        /// <summary>Shows the view of a view model resolved from the container, in a modal window.</summary>
        void ShowDialog<TViewModel>(ProcessAttachingType attachingType, string title, params Parameter[] parameters)
            where TViewModel : class;

        void ShowNotification(string title, string message, string buttonText);
    }
}

namespace Plugin.Sdk.Wpf.ViewModels
{
    /// <summary>Host screen of a dialog: its router and the window that shows it.</summary>
    public sealed class AppRouterScreen : ReactiveObject, IScreen
    {
        public AppRouterScreen(Window view)
        {
            View = view;
        }

        public RoutingState Router { get; } = new();

        public Window View { get; }
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    public sealed class ResourceService
    {
        public void SetTheme(ResourceDictionary resources)
        {
            resources[SystemColors.WindowBrushKey] = Brushes.White;
            resources[SystemColors.WindowTextBrushKey] = Brushes.Black;
        }
    }
}

namespace Plugin.Sdk.Wpf.Converters
{
    /// <summary>true → Hidden, false → Visible.</summary>
    public sealed class TrueToHiddenConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            fromType == typeof(bool) && toType == typeof(Visibility) ? 100 : 0;

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            result = from is true ? Visibility.Hidden : Visibility.Visible;
            return true;
        }
    }
}

namespace Plugin.Sdk.Wpf
{
    internal sealed class DialogService : IDialogService
    {
        private readonly ILifetimeScope _scope;
        private bool _viewsRegistered;

        public DialogService(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public void ShowDialog<TViewModel>(ProcessAttachingType attachingType, string title, params Parameter[] parameters)
            where TViewModel : class
        {
            if (!_viewsRegistered)
            {
                Locator.CurrentMutable.RegisterViewsForViewModels(typeof(TViewModel).Assembly);
                Locator.CurrentMutable.RegisterConstant(new ResourceService());
                _viewsRegistered = true;
            }

            var window = new Window
            {
                Title = title ?? string.Empty,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = attachingType == ProcessAttachingType.WindowsFinder ? Application.Current?.MainWindow : null
            };

            using var scope = _scope.BeginLifetimeScope(builder => builder.RegisterType<TViewModel>());
            var viewModel = scope.Resolve<TViewModel>(
                parameters.Append(new TypedParameter(typeof(IScreen), new AppRouterScreen(window))));
            var view = ViewLocator.Current.ResolveView(viewModel)
                       ?? throw new InvalidOperationException($"No view found for {typeof(TViewModel).Name}.");
            view.ViewModel = viewModel;
            window.Content = view;
            window.ShowDialog();
        }

        public void ShowNotification(string title, string message, string buttonText) =>
            MessageBox.Show(message, title, MessageBoxButton.OK);
    }
}
