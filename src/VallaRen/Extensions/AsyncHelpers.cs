using System;
using System.Threading.Tasks;

namespace VallaRen.Extensions
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs an async method to its end and returns its result. The method runs on the thread
        /// pool, so waiting for it from the UI thread or a pool thread cannot deadlock.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
