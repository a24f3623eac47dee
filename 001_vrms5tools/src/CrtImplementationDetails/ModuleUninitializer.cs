/*
 * Runs registered cleanup handlers when the application domain unloads or the process exits. One
 * shared instance, built during type initialization, subscribes SingletonDomainUnload to both of
 * those events. AddHandler pushes handlers onto that instance, which is itself a Stack, and the
 * unload method walks the stack so that handlers run newest first. Both methods take the same
 * static lock.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace CrtImplementationDetails
{
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }

    internal class ModuleUninitializer : Stack
    {
        // Fields
        private static object @lock = new object();
        /// <summary>
        /// Creating this instance runs the private constructor, which hooks the unload events, so
        /// the hooks are in place as soon as the class is first used.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        // Methods
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // This flag shadows the static lock field, which is why the field below is named
            // through the class. Monitor.Enter sets the flag only once the lock is held, so the
            // finally block releases only a lock that was actually taken.
            bool @lock = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(ModuleUninitializer.@lock, ref @lock);
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (@lock)
                {
                    Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler value = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += value;
            AppDomain.CurrentDomain.ProcessExit += value;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool @lock = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(ModuleUninitializer.@lock, ref @lock);
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // Stack enumeration yields the last handler pushed first: for handlers A then
                    // B, B runs before A. Handlers stay on the stack after they run.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler) enumerator.Current).Invoke(source, arguments);
                    }
                }
                finally
                {
                    IEnumerator enumerator2 = enumerator;
                    if (enumerator2 is IDisposable)
                    {
                        (enumerator2 as IDisposable).Dispose();
                    }
                }
            }
            finally
            {
                if (@lock)
                {
                    Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }
    }
}
