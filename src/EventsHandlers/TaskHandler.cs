/*
 * Handles two kinds of terminal task, delivery orders and hall orders, along the same path. The
 * payload is mapped to an order request together with the task id, then validated, then processed,
 * and the result is sent back as a completed task. Any exception along the way is logged and
 * reported to the terminal service as a failed task, carrying the innermost error message.
 * Subscriptions are made in the constructor. Each handler waits on the completion call, so a
 * task's work runs to its end inside the handler.
 */
using System;
using Serilog;
using Plugin.App.Routes.CreateDelivery;
using Plugin.App.Routes.CreateHall;
using Newtonsoft.Json;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Interfaces;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Models.Zalrevia.CreateHall;
using TerminalService.Sdk.Enums;
using TerminalService.Sdk.Interfaces;
using Plugin.Sdk.Attributes;

namespace Plugin.App.EventsHandlers;

[Precreation]
public sealed class TaskHandler : IEventsHandler, IDisposable
{
    /// <summary>
    /// These method names select which incoming tasks reach each handler; they are also written
    /// into the log when a task arrives.
    /// </summary>
    private const string CreateDeliveryTaskMethod = "create_delivery";
    private const string CreateHallTaskMethod = "create_hall";

    private readonly ITerminalService _terminalService;
    private readonly ILogger _logger;
    private readonly CreateDeliveryMapper _createDeliveryMapper;
    private readonly CreateHallMapper _createHallMapper;
    private readonly OrderRequestValidator _orderRequestValidator;
    private readonly CreateDeliveryOrderProcessor _createDeliveryOrderProcessor;
    private readonly CreateHallOrderProcessor _createHallOrderProcessor;

    public TaskHandler(
        ITerminalService terminalService,
        ILogger logger,
        CreateDeliveryMapper createDeliveryMapper,
        CreateHallMapper createHallMapper,
        OrderRequestValidator orderRequestValidator,
        CreateDeliveryOrderProcessor createDeliveryOrderProcessor,
        CreateHallOrderProcessor createHallOrderProcessor)
    {
        _terminalService = terminalService;
        _logger = logger;
        _createDeliveryMapper = createDeliveryMapper;
        _createHallMapper = createHallMapper;
        _orderRequestValidator = orderRequestValidator;
        _createDeliveryOrderProcessor = createDeliveryOrderProcessor;
        _createHallOrderProcessor = createHallOrderProcessor;

        // Each subscription pairs a method name with the payload type its handler takes.
        _terminalService.SubscribeTaskCreated<CreateDeliveryPayload>(CreateDeliveryTaskMethod, OnDeliveryCreated);
        _terminalService.SubscribeTaskCreated<CreateHallPayload>(CreateHallTaskMethod, OnHallCreated);
    }

    private void OnDeliveryCreated(TerminalService.Sdk.Models.Terminals.TerminalTask<CreateDeliveryPayload> task)
    {
        _logger.Information("Получена задача {TaskMethod}", CreateDeliveryTaskMethod);

        try
        {
            // Mapping, validation and processing run in this order; an exception in any step skips
            // the later steps and goes to the catch block.
            var createOrderRequest = _createDeliveryMapper.Map(task.Payload, task.Id);
            // The result of Validate is not used, so the only way it can stop processing is by
            // throwing.
            _orderRequestValidator.Validate(createOrderRequest);

            var createDeliveryResponse = _createDeliveryOrderProcessor.Process(createOrderRequest);

            // The completion call is waited on, so a failure while sending the result is caught
            // below and reported as a failed task.
            _terminalService.TaskCompleteAsync(task.Id, TerminalTaskStatus.Complete, createDeliveryResponse).Wait();
        }
        catch (Exception exception)
        {
            SendTaskFailedWithLog(task.Id, task.Method, exception);
        }
    }

    private void OnHallCreated(TerminalService.Sdk.Models.Terminals.TerminalTask<CreateHallPayload> task)
    {
        _logger.Information("Получена задача {TaskMethod}", CreateHallTaskMethod);

        try
        {
            // Same sequence as the delivery path, using the hall mapper and processor.
            var createOrderRequest = _createHallMapper.Map(task.Payload, task.Id);
            _orderRequestValidator.Validate(createOrderRequest);

            var createHallResponse = _createHallOrderProcessor.Process(createOrderRequest);

            // Waiting here means a failure to send the result is also caught and reported as a
            // failed task.
            _terminalService.TaskCompleteAsync(task.Id, TerminalTaskStatus.Complete, createHallResponse).Wait();
        }
        catch (Exception exception)
        {
            // The task's own method value is used as the name in the failure log and report.
            SendTaskFailedWithLog(task.Id, task.Method, exception);
        }
    }

    private void SendTaskFailedWithLog(Guid taskId, string taskName, Exception exception)
    {
        // GetBaseException unwraps nested exceptions. For example, when Wait throws an
        // AggregateException wrapping a timeout error, the timeout error's message is used.
        var realErrorMessage = exception.GetBaseException().Message;
        _logger.WithoutSentry()
            .Error(exception, "task {TaskName}, error message: {Message}", taskName, realErrorMessage);
        // This object is sent as the failed task's result, with the message under the
        // error_message JSON key.
        var errorResponse = new TaskFailedResult { ErrorMessage = realErrorMessage };
        try
        {
            _terminalService.TaskCompleteAsync(taskId, TerminalTaskStatus.Failed, errorResponse).Wait();
        }
        catch (Exception sendException)
        {
            // The sender can't be told; the failed report is logged instead of being lost.
            _logger.Error(sendException, "task {TaskName}, the failure report was not sent", taskName);
        }
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}

public class TaskFailedResult
{
    /// <summary>
    /// Serialized under the snake_case key error_message.
    /// </summary>
    [JsonProperty("error_message")] public string ErrorMessage { get; set; }
}
