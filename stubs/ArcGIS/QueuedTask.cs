// Plain stand-in for the ArcGIS Pro SDK's QueuedTask: one worker thread that runs the queued
// delegates one at a time, in the order they were queued. Names no WPF type.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ArcGIS.Desktop.Framework.Threading.Tasks
{
    public class Progressor { }

    public class ProgressorSource
    {
        public ProgressorSource(string message, bool cancelable) { }

        public Progressor Progressor { get; } = new Progressor();
    }

    public static class QueuedTask
    {
        private static readonly Worker worker = new Worker();

        public static Task Run(Action action, Progressor progressor = null) => Run(() => { action(); return true; }, progressor);

        public static Task<T> Run<T>(Func<T> function, Progressor progressor = null)
        {
            if (!worker.IsCurrent)
                return Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, worker);
            try { return Task.FromResult(function()); }
            catch (Exception ex) { return Task.FromException<T>(ex); }
        }

        /// <summary>
        /// An async function starts on the worker thread, and its awaits come back to it.
        /// </summary>
        public static Task Run(Func<Task> function, Progressor progressor = null) => Run<Task>(function, progressor).Unwrap();

        private sealed class Worker : TaskScheduler
        {
            private readonly BlockingCollection<Task> queue = new BlockingCollection<Task>();
            private readonly Thread thread;

            public Worker()
            {
                thread = new Thread(() => { foreach (Task task in queue.GetConsumingEnumerable()) TryExecuteTask(task); })
                    { IsBackground = true, Name = "QueuedTask" };
                thread.Start();
            }

            public bool IsCurrent => Thread.CurrentThread == thread;

            protected override void QueueTask(Task task) => queue.Add(task);

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => IsCurrent && TryExecuteTask(task);

            protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();
        }
    }
}
