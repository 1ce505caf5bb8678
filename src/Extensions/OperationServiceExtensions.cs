/*
 * Runs an action inside the operation service's continuous operation. Any exception the action
 * throws is caught inside the callback and held. After the continuous operation returns, it is
 * rethrown with its original stack trace through ExceptionDispatchInfo. The caller therefore sees
 * the real exception only once the operation has ended.
 */
using System;
using Resto.Front.Api;
using System.Runtime.ExceptionServices;

namespace Plugin.App.Extensions;

internal static class OperationServiceExtensions
{
    public static void ExecuteContinuousOperationWithCorrectErrorHandling(
        this IOperationService operationService,
        Action<IOperationService> action)
    {
        if (operationService == null)
        {
            throw new ArgumentNullException(nameof(operationService));
        }

        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        Exception exception = null;

        operationService.ExecuteContinuousOperation(continuousOperation =>
        {
            try
            {
                action(continuousOperation);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
        });

        // The exception is rethrown only after ExecuteContinuousOperation has fully returned.
        if (exception != null)
        {
            ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }
}
