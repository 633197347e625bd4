/*
 * Raises property-change notifications for derived classes and keeps the subscriber list without
 * locks. A derived setter calls NotifyPropertyChanged, and the caller's member name becomes the
 * property name. Adding and removing handlers both use compare-and-swap loops on the one delegate
 * field, so concurrent subscriptions do not overwrite each other. Handler exceptions are logged
 * instead of reaching the setter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading;

namespace Shared.Core.Common
{
    public class NotifyObject : INotifyPropertyChanged
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // An empty or whitespace name only breaks into an attached debugger; the event is
            // still raised with that name.
            if ( string.IsNullOrWhiteSpace(propertyName) && Debugger.IsAttached )
            {
                Debugger.Break();
            }
            try
            {
                // The null-conditional reads the field once, so a removal on another thread cannot
                // null it between the check and the call.
                _propertyChanged?.Invoke(
                   this,
                   new PropertyChangedEventArgs(propertyName)
                   );
            }
            catch ( Exception ex )
            {
                if ( Debugger.IsAttached )
                {
                    Debugger.Break();
                }
                // Once one handler throws, later handlers in the invocation list are skipped, and
                // the exception is logged, not rethrown.
                CoreTools.LogException(CoreTools.GetLogger(this), ex);
            }
        }

        private PropertyChangedEventHandler _propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                PropertyChangedEventHandler original = _propertyChanged;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = original;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    // The combined list is stored only if the field still holds the snapshot;
                    // otherwise the returned value becomes the next snapshot and the loop retries.
                    original = Interlocked.CompareExchange(ref _propertyChanged, combined, comparand);
                }
                while ( original != comparand );
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                PropertyChangedEventHandler original = _propertyChanged;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = original;
                    // If the handler is not in the list, Remove returns the list unchanged and the
                    // exchange stores the same value.
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    original = Interlocked.CompareExchange(ref _propertyChanged, remaining, comparand);
                }
                while ( original != comparand );
            }
        }
    }
}
