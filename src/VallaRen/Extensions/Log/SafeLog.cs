using System;

namespace VallaRen.Extensions.Log
{
    /// <summary>
    /// SafeLog is an object with an overridden toString method.  This allows
    /// handing a SafeLog directly into a string format.string and guarantees that
    /// an exception in creating/formatting the expression will not cause the
    /// external code to throw.
    /// </summary>
    public class SafeLog
    {
        private string value;
        private Func<String> func;

        public SafeLog(Func<string> func)
        {
            this.func = func;
        }

        /// <summary>
        /// The function runs at most once; its result, or the exception's type name, is cached and
        /// func cleared.
        /// </summary>
        public override string ToString()
        {
            if (func != null)
            {
                try
                {
                    value = func();
                }
                catch (Exception e)
                {
                    value = "<Expression Evaluation Threw " + e.GetType().Name + ">";
                }
                func = null;
            }
            return value;
        }
    }

}
