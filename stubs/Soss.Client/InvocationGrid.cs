// Stand-in for the data grid client's invocation grid (namespace Soss.Client), which can't be had
// here. The grid's hosts are replaced by this machine: Invoke runs the eval method on the cache's
// objects in parallel in the calling process, where the grid's dependencies are already loaded.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Soss.Client
{
    public class InvocationGrid
    {
    }

    public class InvocationGridBuilder
    {
        public InvocationGridBuilder(string gridName)
        {
        }

        /// <summary>
        /// Nothing is shipped: the grid runs in this process, which has the assembly loaded.
        /// </summary>
        public void AddDependency(Assembly assembly)
        {
        }

        public InvocationGrid Load()
        {
            return new InvocationGrid();
        }
    }

    public enum EvalObjectDisposition
    {
        Unchanged,
        Changed
    }

    public class EvalArgs
    {
        public EvalObjectDisposition ObjectDisposition { get; set; }
    }

    public class MethodInvocationException : Exception
    {
        public MethodInvocationException(IList<Exception> exceptions)
            : base("The invoked method threw on " + exceptions.Count + " object(s).")
        {
            Data["MethodInvocationExceptions"] = exceptions;
        }
    }

    public class TimeoutException : Exception
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }

    public partial class NamedCache
    {
        /// <summary>
        /// Runs eval on every object that the query accepts (a null query takes them all), stores
        /// again each object that eval reports Changed, and combines the results with merge.
        /// </summary>
        public TResult Invoke<TObj, TParam, TResult>(Func<TObj, bool> query, TParam param,
            Func<TObj, TParam, EvalArgs, TResult> eval, Func<TResult, TResult, TResult> merge, TimeSpan timeout)
        {
            List<Exception> errors = new List<Exception>();
            TResult result = default(TResult);
            bool first = true;

            Task work = Task.Run(() => Parallel.ForEach(Keys, id =>
            {
                try
                {
                    string key = id.GetStringKey();
                    TObj obj = (TObj)Get(key);
                    if (obj == null || (query != null && !query(obj)))
                        return;

                    EvalArgs args = new EvalArgs();
                    TResult partial = eval(obj, param, args);
                    if (args.ObjectDisposition == EvalObjectDisposition.Changed)
                        Insert(key, obj, DefaultCreatePolicy, true, false);

                    lock (errors)
                    {
                        result = first ? partial : merge(result, partial);
                        first = false;
                    }
                }
                catch (Exception ex)
                {
                    lock (errors)
                        errors.Add(ex);
                }
            }));

            if (!work.Wait(timeout))
                throw new TimeoutException("The invocation did not finish within " + timeout + ".");

            if (errors.Count > 0)
                throw new MethodInvocationException(errors);

            return result;
        }
    }
}
