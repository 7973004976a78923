// Stand-in of the phone's UI thread: a single-threaded synchronization context that runs what the
// app posts to it, counts its running async handlers, and tells when the page has settled.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    class UiContext : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs posted work until nothing is queued, running or on the wire for a moment.</summary>
        public void Settle(Func<bool> waitingForUser)
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < deadline)
            {
                var idle = (operations == 0 || waitingForUser()) && HttpCalls.InFlight == 0;
                if (queue.TryTake(out var work, idle ? 100 : 10)) work.Callback(work.State);
                else if (idle) return;
            }
            throw new TimeoutException("The page did not settle");
        }
    }

    /// <summary>Counts the HTTP requests on the wire, from HttpClient's diagnostic events.</summary>
    static class HttpCalls
    {
        static int inFlight;
        static bool watching;
        public static int InFlight => inFlight;

        public static void Watch()
        {
            if (watching) return;
            watching = true;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref inFlight);
                    }), (name, request, context) => true);
            }));
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> onNext) { next = onNext; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
