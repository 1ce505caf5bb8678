// Stand-in for TerminalService.Sdk, the client of the remote terminal service. The service's own
// server, which sends commands to terminals, is not rebuilt: TerminalServer is an in-process
// stand-in through which the example and the tests send tasks and push configuration updates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TerminalService.Sdk.Enums;
using TerminalService.Sdk.Interfaces;
using TerminalService.Sdk.Models.Terminals;

namespace TerminalService.Sdk.Enums
{
    public enum TerminalTaskStatus
    {
        Complete,
        Failed
    }
}

namespace TerminalService.Sdk.Models.Terminals
{
    public sealed class TerminalTask<T>
    {
        public Guid Id { get; set; }
        public string Method { get; set; }
        public T Payload { get; set; }
    }
}

namespace TerminalService.Sdk.Interfaces
{
    public interface ITerminalService
    {
        void SubscribeTaskCreated<T>(string method, Action<TerminalTask<T>> handler);
        void SubscribeUpdateConfiguration<T>(Action<T> handler);
        Task TaskCompleteAsync(Guid taskId, TerminalTaskStatus status, object result);
        Task UpdateAttributesAsync(List<KeyValuePair<string, string>> attributes);
    }
}

namespace TerminalService.Sdk
{
    /// <summary>What a terminal answered to a task: its status and its result as JSON.</summary>
    public sealed class TaskCompletion
    {
        public TaskCompletion(TerminalTaskStatus status, string resultJson)
        {
            Status = status;
            ResultJson = resultJson;
        }

        public TerminalTaskStatus Status { get; }
        public string ResultJson { get; }
        public JObject Result => JObject.Parse(ResultJson);
    }

    /// <summary>In-process stand-in for the terminal service's server; a terminal's client connects to it.</summary>
    public sealed class TerminalServer
    {
        private readonly List<KeyValuePair<string, Action<Guid, string>>> _taskSubscribers = new();
        private readonly List<Action<string>> _configurationSubscribers = new();
        private readonly Dictionary<Guid, TaskCompletion> _completions = new();
        private readonly Dictionary<string, string> _attributes = new();

        /// <summary>The server that clients created without one connect to.</summary>
        public static TerminalServer Current { get; set; } = new TerminalServer();

        public IReadOnlyDictionary<string, string> Attributes => _attributes;

        /// <summary>Sends a task to the subscribed terminal and gives its completion, or null when none came.</summary>
        public TaskCompletion SendTask(string method, string payloadJson, Guid? taskId = null)
        {
            var id = taskId ?? Guid.NewGuid();
            var subscribers = _taskSubscribers.Where(subscriber => subscriber.Key == method).ToArray();
            if (subscribers.Length == 0)
                throw new InvalidOperationException($"No terminal subscribed to task method {method}.");

            foreach (var subscriber in subscribers)
                subscriber.Value(id, payloadJson);

            return _completions.TryGetValue(id, out var completion) ? completion : null;
        }

        public void PushConfiguration(string configurationJson)
        {
            foreach (var subscriber in _configurationSubscribers.ToArray())
                subscriber(configurationJson);
        }

        internal IDisposable SubscribeTasks(string method, Action<Guid, string> handler) =>
            Subscribe(_taskSubscribers, new KeyValuePair<string, Action<Guid, string>>(method, handler));

        internal IDisposable SubscribeConfiguration(Action<string> handler) => Subscribe(_configurationSubscribers, handler);

        internal void Complete(Guid taskId, TerminalTaskStatus status, string resultJson) =>
            _completions[taskId] = new TaskCompletion(status, resultJson);

        internal void UpdateAttributes(IEnumerable<KeyValuePair<string, string>> attributes)
        {
            foreach (var attribute in attributes)
                _attributes[attribute.Key] = attribute.Value;
        }

        private static IDisposable Subscribe<T>(List<T> subscribers, T subscriber)
        {
            subscribers.Add(subscriber);
            return System.Reactive.Disposables.Disposable.Create(() => subscribers.Remove(subscriber));
        }
    }

    /// <summary>A terminal's connection to the terminal service; disposing it ends its subscriptions.</summary>
    public sealed class TerminalServiceClient : ITerminalService, IDisposable
    {
        private readonly TerminalServer _server;
        private readonly System.Reactive.Disposables.CompositeDisposable _subscriptions = new();

        public TerminalServiceClient(TerminalServer server)
        {
            _server = server ?? throw new ArgumentNullException(nameof(server));
        }

        public void SubscribeTaskCreated<T>(string method, Action<TerminalTask<T>> handler)
        {
            _subscriptions.Add(_server.SubscribeTasks(method, (id, payloadJson) => handler(new TerminalTask<T>
            {
                Id = id,
                Method = method,
                Payload = JsonConvert.DeserializeObject<T>(payloadJson)
            })));
        }

        public void SubscribeUpdateConfiguration<T>(Action<T> handler)
        {
            _subscriptions.Add(_server.SubscribeConfiguration(json => handler(JsonConvert.DeserializeObject<T>(json))));
        }

        public Task TaskCompleteAsync(Guid taskId, TerminalTaskStatus status, object result)
        {
            _server.Complete(taskId, status, JsonConvert.SerializeObject(result));
            return Task.CompletedTask;
        }

        public Task UpdateAttributesAsync(List<KeyValuePair<string, string>> attributes)
        {
            _server.UpdateAttributes(attributes);
            return Task.CompletedTask;
        }

        public void Dispose() => _subscriptions.Dispose();
    }
}
