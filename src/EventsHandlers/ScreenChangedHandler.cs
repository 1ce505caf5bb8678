/*
 * Logs the type name of every screen the front reports, at debug level. The constructor subscribes
 * to the notification service's screen-change stream and keeps that subscription in a composite
 * disposable, so logging runs from construction until Dispose is called.
 */
using System;
using Serilog;
using Plugin.Sdk;
using System.Reactive.Disposables;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api;
using Plugin.Sdk.Attributes;

namespace Plugin.App.EventsHandlers;

/// <summary>
/// Обработчик события смены экрана.
/// </summary>
[Precreation]
public sealed class ScreenChangedHandler : IEventsHandler, IDisposable
{
    private readonly INotificationService _notificationService;
    private readonly ILogger _logger;
    /// <summary>
    /// Owns the screen-change subscription; disposing it stops OnScreenChanged from being called.
    /// </summary>
    private readonly CompositeDisposable _subscription = new();

    /// <summary>
    /// Инициализирует экземпляр класса <see cref="ScreenChangedHandler"/>.
    /// </summary>
    public ScreenChangedHandler(INotificationService notificationService, ILogger logger)
    {
        _notificationService = notificationService;
        _logger = logger;

        _notificationService.ScreenChanged
            .Subscribe(OnScreenChanged)
            .DisposeWith(_subscription);
    }

    private void OnScreenChanged(Resto.Front.Api.Data.Screens.IScreen screen)
    {
        // A null screen is logged as a null value instead of throwing.
        _logger.Debug("Current Screen: {Screen}", screen?.GetType().Name);
    }

    public void Dispose()
    {
        _subscription?.Dispose();
        GC.SuppressFinalize(this);
    }
}
