/*
 * Runs an async callback once after a delay and merges repeated triggers into one run. Trigger
 * starts a one-shot timer unless one is already pending. If the callback is running, the request
 * is remembered and a fresh delay starts when it finishes. A semaphore guards the timer and the
 * flags.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Shared.Core.Common
{public class ExecuteDelayedOnce {private readonly Func<Task> _cbAction;
public ExecuteDelayedOnce(Func<Task> cbAction, TimeSpan spanDelay) {
if (cbAction==null) throw new ArgumentNullException(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6934));
_cbAction=cbAction; _spanDelay=spanDelay; _spanInfinite=Timeout.InfiniteTimeSpan; _sem=new SemaphoreSlim(1); }
public void Trigger() {
// If the semaphore cannot be taken within two seconds, the trigger is silently dropped.
if (_sem.Wait(TimeSpan.FromSeconds(2))) { try {
if (_timer!=null) return;
if (_bPerformingAction) { _bTriggerRequested=true; return; }
// An infinite period makes the timer fire only once.
_timer=new Timer(TimerElapsed, null, _spanDelay, _spanInfinite); }
finally { _sem.Release(); } } }
/// <summary>
/// Disposing the pending timer first makes the delay restart from now.
/// </summary>
public void Retrigger() { CoreTools.SaveDispose(ref _timer, ErrorHandling.Log | ErrorHandling.Ui); Trigger(); }
public void Stop() { CoreTools.SaveDispose(ref _timer, ErrorHandling.Log | ErrorHandling.Ui); }
private async void TimerElapsed(object state) {
bool bPerformAction=false;
await _sem.WaitAsync();
// The timer is cleared before the callback runs, so a Trigger during the run sets
// _bTriggerRequested instead of returning early.
try { _bPerformingAction=true; _bTriggerRequested=false; CoreTools.SaveDispose(ref _timer, ErrorHandling.Log | ErrorHandling.Ui); }
finally { _sem.Release(); }
Exception eException=null;
try {
try { await _cbAction(); }
catch (Exception e) { CoreTools.Handle(e, this, ErrorHandling.Log); }
}
catch (Exception e) { eException=e; }
await _sem.WaitAsync();
try { _bPerformingAction=false; bPerformAction=_bTriggerRequested; }
finally { _sem.Release(); }
// Called after the semaphore is released, because Trigger acquires it itself.
if (bPerformAction) Trigger();
if (eException!=null) ExceptionDispatchInfo.Capture(eException).Throw(); }
private readonly TimeSpan _spanDelay;
private readonly TimeSpan _spanInfinite;
private Timer _timer;
private bool _bPerformingAction;
private bool _bTriggerRequested;
private readonly SemaphoreSlim _sem;
public static readonly Task CompletedTask=Task.FromResult(false); } }
