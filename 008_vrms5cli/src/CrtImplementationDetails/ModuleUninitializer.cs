/*
 * Keeps a process-wide stack of unload callbacks and runs them when the application domain unloads
 * or the process exits. The single instance is built during type initialization, and its private
 * constructor subscribes one handler to both events. AddHandler pushes callbacks under a shared
 * static lock, and the unload handler takes the same lock to invoke each stored callback with the
 * event's sender and arguments.
 */
using System;
using System.Collections;
using System.Security;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace CrtImplementationDetails
{
    internal class ModuleUninitializer : Stack
    {
        private static readonly Object  @lock = new Object ();
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer ();
        [ SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool  lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                // Taking the lock through the ref flag lets the finally block release it only if
                // Enter really acquired it.
                Monitor.Enter (@lock,ref lockTaken);

                // Preparing the delegate now, inside the constrained region, readies it to be run
                // later during unload.
                RuntimeHelpers.PrepareDelegate (handler);
                Push (handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit (@lock);
            }
        }
        [SecurityCritical]
        static ModuleUninitializer()
        {}

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // The same delegate instance is attached to both events, so every stored callback can
            // run from either one.
            EventHandler  unloadHandler = SingletonDomainUnload;
            AppDomain.CurrentDomain.DomainUnload += unloadHandler;
            AppDomain.CurrentDomain.ProcessExit += unloadHandler;
        }

        [SecurityCritical]
        private void SingletonDomainUnload(Object  source,EventArgs  arguments)
        {
            bool  lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter (@lock,ref  lockTaken);
                // Stack enumeration starts at the top, so the most recently added handler runs
                // first; nothing is popped, so the entries stay in the stack afterwards.
                IEnumerator  enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext ())
                        ((EventHandler )enumerator.Current ).Invoke(source,arguments);
                }
                finally
                {
                    // The enumerator is disposed only when it implements IDisposable; otherwise it
                    // is simply dropped.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose ();
                }
            }
            finally
            {
                if ( lockTaken )
                        Monitor.Exit (@lock);
            }
        }
    }
}
