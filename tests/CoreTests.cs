/*
 * Unit tests for the shared core library. They cover error handling and logging, background
 * threads, timers and workers, and the task manager with pause and abort. They also cover
 * collections and small value types, easing functions, file storage and streams, named pipes and
 * child processes, and the CSV and text helpers. Most waits are bounded, either by events with a
 * timeout or by UiHelper.WaitFor, so a hang shows up as a failed assert rather than a stuck run.
 * Static state such as the HandleException event is restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Shared.Core;
using Shared.Core.Common;
using Shared.Core.Helper;
using Shared.Core.Interfaces;
using Shared.Core.Serializer;
using Xunit;

namespace Tests
{
	public class ErrorHandlingTests
	{
		[Fact]
		public void HandleLogsAndReachesEveryUiSubscriberEvenWhenOneThrows()
		{
			var seen = new List<string>();
			Action<Exception> failing = ex => throw new InvalidOperationException("subscriber");
			Action<Exception> recording = ex => seen.Add(ex.Message);
			CoreTools.HandleException += failing;
			CoreTools.HandleException += recording;
			try
			{
				// With the default handling, Handle reaches every HandleException subscriber; the
				// first subscriber throws, yet the second still records "boom".
				new Exception("boom").Handle(this);
				// With ErrorHandling.Log the exception is only logged, so "log only" never reaches
				// the subscribers and seen ends up holding just "boom".
				new Exception("log only").Handle(this, ErrorHandling.Log);
			}
			finally
			{
				// HandleException is static, so the handlers are removed in finally to keep them
				// out of other tests.
				CoreTools.HandleException -= failing;
				CoreTools.HandleException -= recording;
			}
			Assert.Equal(new[] { "boom" }, seen);
			Assert.True(LogManager.GetRepository().Configured);
		}

		[Fact]
		public void SafelyRoutesTheErrorToTheCallbackAndReturnsItsValue()
		{
			Exception caught = null;
			// Safely catches the exception and hands it to the callback instead of rethrowing it.
			this.Safely(() => throw new IOException("io"), ex => caught = ex, ErrorHandling.Log);
			Assert.IsType<IOException>(caught);
			// For a call that returns a value, the callback's result takes the place of the failed
			// one: 7 here.
			Assert.Equal(7, this.Safely<int>(() => throw new Exception(), ex => 7, ErrorHandling.Log));
			// Without a callback, a failed call yields default(int), which is 0.
			Assert.Equal(0, this.Safely<int>(() => throw new Exception(), null, ErrorHandling.Log));
			Assert.Equal(3, this.Safely(() => 3));
		}

		[Fact]
		public void GetLoggerNamesTheSenderTypeOrTheExceptionSource()
		{
			// The logger is named after the sender's runtime type.
			Assert.Equal(typeof(ErrorHandlingTests).FullName, this.GetLogger().Logger.Name);
			// When the sender is itself a Type, that type names the logger, not the class of the
			// Type object.
			Assert.Equal(typeof(string).FullName, ((object)typeof(string)).GetLogger().Logger.Name);
			// With a null sender, the exception's Source becomes the logger name.
			Assert.Equal("MySource", ((object)null).GetLogger(new Exception { Source = "MySource" }).Logger.Name);
		}
	}

	public class BackgroundWorkTests
	{
		[Fact]
		public void RunAsyncRunsOnAnotherThreadAndReportsItsError()
		{
			var done = new ManualResetEventSlim();
			Exception error = null;
			int thread = 0;
			// The action runs on another thread and its exception goes to the error callback; the
			// event lets the test wait for it.
			this.RunAsync(() => { thread = Thread.CurrentThread.ManagedThreadId; throw new Exception("async"); }, ex => { error = ex; done.Set(); });
			Assert.True(done.Wait(5000));
			Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, thread);
			Assert.Equal("async", error.Message);

			var named = new ManualResetEventSlim();
			string name = null;
			// This overload names the thread and sets its apartment state.
			this.RunAsync(() => { name = Thread.CurrentThread.Name; named.Set(); }, "worker", ApartmentState.STA);
			Assert.True(named.Wait(5000));
			Assert.Equal("worker", name);
		}

		[Fact]
		public void FireCallsEveryHandlerEvenWhenOneThrows()
		{
			var calls = new List<int>();
			Action<int> action = i => { throw new Exception("first"); };
			action += i => calls.Add(i);
			// Fire calls each handler of the delegate in turn; the first one throws, and the
			// second still receives 5.
			action.Fire(5);
			((Action<int, int>)null).Fire(1, 2);
			Assert.Equal(new[] { 5 }, calls);
		}

		[Fact]
		public void PeriodicTimerRepeatsUntilDisposed()
		{
			int count = 0;
			// With no start delay and a 20 ms period, at least three ticks must arrive within five
			// seconds.
			var timer = new PeriodicTimer(() => Interlocked.Increment(ref count), TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
			Assert.True(UiHelper.WaitFor(() => count >= 3, 5000));
			timer.Dispose();
			// A tick already under way may still land after Dispose, so count is read only after
			// 100 ms and must then stay put for a further 150 ms.
			Thread.Sleep(100);
			int after = count;
			Thread.Sleep(150);
			Assert.Equal(after, count);
			// Disposing a timer before its 1.5 s start delay has passed must return within 400 ms
			// and must never cause a tick.
			var pending = new PeriodicTimer(() => Interlocked.Increment(ref count), TimeSpan.FromMilliseconds(1500), TimeSpan.FromMilliseconds(20));
			var watch = System.Diagnostics.Stopwatch.StartNew();
			pending.Dispose();
			Assert.InRange(watch.ElapsedMilliseconds, 0, 400);
			Thread.Sleep(1000);
			Assert.Equal(after, count);
		}

		[Fact]
		public void ExecuteDelayedOnceRunsOnceForSeveralTriggersAndNotAfterStop()
		{
			int count = 0;
			// The action runs 100 ms after a trigger; the two Triggers and the Retrigger that
			// follow merge into a single run.
			var delayed = new ExecuteDelayedOnce(() => { Interlocked.Increment(ref count); return ExecuteDelayedOnce.CompletedTask; }, TimeSpan.FromMilliseconds(100));
			delayed.Trigger();
			delayed.Trigger();
			delayed.Retrigger();
			Thread.Sleep(400);
			Assert.Equal(1, count);
			delayed.Trigger();
			// Stop drops the pending trigger, so count stays at 1.
			delayed.Stop();
			Thread.Sleep(300);
			Assert.Equal(1, count);
			// A null action is refused at construction.
			Assert.Throws<ArgumentNullException>(() => new ExecuteDelayedOnce(null, TimeSpan.Zero));
		}

		[Fact]
		public void WorkerRunsItemsInOrderAndRefusesWorkAfterDispose()
		{
			var items = new List<int>();
			var worker = new Worker();
			// Five items go onto one Worker; they must come out in queue order, 0 to 4.
			for (int i = 0; i < 5; i++)
				worker.Enqueue(i, v => { lock (items) items.Add(v); });
			worker.WaitForAllWorkersFinished();
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, items);
			worker.Dispose(ErrorHandling.Log);
			// Once the worker is disposed, Enqueue throws.
			Assert.ThrowsAny<Exception>(() => worker.Enqueue(() => { }));
		}

		[Fact]
		public void WorkerSTARunsItemsOnAnStaThread()
		{
			var states = new List<ApartmentState>();
			var worker = new WorkerSTA(useRun: false);
			var done = new ManualResetEventSlim();
			// Work queued on WorkerSTA must report the single-threaded apartment for its thread.
			worker.Enqueue(() => { states.Add(Thread.CurrentThread.GetApartmentState()); done.Set(); });
			Assert.True(done.Wait(5000));
			Assert.Equal(ApartmentState.STA, states.Single());
		}
	}

	public class TaskTests
	{
		[Fact]
		public void TaskManagerRunsAGenericTaskToCompletion()
		{
			var finished = new ManualResetEventSlim();
			// The work receives callbacks that set its status and time, plus a control whose Check
			// is where a pause or an abort takes effect.
			var task = new GenericTask("job", "in", "out", async (setStatus, setTime, control) =>
			{
				setStatus("working");
				await Task.Delay(10);
				control.Check();
			});
			task.TaskFinished += t => finished.Set();
			var manager = new TaskManager();
			manager.Enqueue(task);
			Assert.True(finished.Wait(10000));
			// GetStatus gives the state as V1; after a failure V2 carries the message, as the next
			// test shows.
			Assert.Equal(TaskState.Completed, task.GetStatus().V1);
			Assert.True(task.IsFinished);
			// Cleanup drops the finished task, leaving the list empty.
			manager.Cleanup();
			Assert.Empty(manager.Tasks);
		}

		[Fact]
		public void AGenericTaskWhoseWorkThrowsEndsFailed()
		{
			var finished = new ManualResetEventSlim();
			var task = new GenericTask("bad", async (s, t, c) =>
			{
				await Task.Delay(10);
				throw new InvalidDataException("broken input");
			});
			task.TaskFinished += t => finished.Set();
			new TaskManager().Enqueue(task);
			Assert.True(finished.Wait(10000));
			// An exception thrown by the work ends the task as Failed, with the exception message
			// as its status text.
			Assert.Equal(TaskState.Failed, task.GetStatus().V1);
			Assert.Equal("broken input", task.GetStatus().V2);
			Assert.True(task.IsFinished);
		}

		[Fact]
		public void SingleStrategyRunsOneTaskAtATime()
		{
			int running = 0, maxRunning = 0, finished = 0;
			var manager = new TaskManager();
			for (int i = 0; i < 3; i++)
			{
				var task = new GenericTask("job" + i, async (s, t, c) =>
				{
					int now = Interlocked.Increment(ref running);
					// maxRunning keeps the highest number of jobs inside their work at once; with
					// a plain TaskManager it must stay at 1 across all three jobs.
					maxRunning = Math.Max(maxRunning, now);
					await Task.Delay(50);
					Interlocked.Decrement(ref running);
				});
				task.TaskFinished += t => Interlocked.Increment(ref finished);
				manager.Enqueue(task);
			}
			Assert.True(UiHelper.WaitFor(() => finished == 3, 10000));
			Assert.Equal(1, maxRunning);
		}

		[Fact]
		public void AbortEndsARunningTaskAsAborted()
		{
			var started = new ManualResetEventSlim();
			var finished = new ManualResetEventSlim();
			var task = new GenericTask("long", async (s, t, control) =>
			{
				started.Set();
				// The loop never ends by itself; only Check throwing on abort gets the work out of
				// it.
				while (true)
				{
					control.Check();
					await Task.Delay(200);
				}
			});
			task.TaskFinished += t => finished.Set();
			new TaskManager().Enqueue(task);
			Assert.True(started.Wait(5000));
			// Up to 200 ms can pass before the next Check sees the abort, well inside the 5 s
			// wait.
			Assert.True(task.AbortAsync().Wait(5000));
			// AbortAsync returns only once the work has ended.
			Assert.True(finished.IsSet);
			Assert.True(task.IsAborted);
		}

		[Fact]
		public void APostedTaskIsNotPostedAgainBeforeItsWorkBegins()
		{
			var manager = new TaskManager();
			var started = new List<AbstractTask>();
			var finished = new ManualResetEventSlim();
			// TasksStarted reports the tasks started by each scheduling pass; the handler collects
			// them.
			manager.TasksStarted += tasks =>
			{
				bool first;
				lock (started) { first = started.Count == 0; started.AddRange(tasks); }
				// A second scheduling pass at once, while the posted job still reads Waiting.
				if (first) manager.StartTasks();
			};
			var task = new GenericTask("job", async (s, t, c) => await Task.Delay(200));
			task.TaskFinished += t => finished.Set();
			manager.Enqueue(task);
			Assert.True(finished.Wait(10000));
			// Only one task entry was ever reported, so the second pass did not start the job
			// again.
			Assert.Single(started);
		}

		[Fact]
		public void TaskControlPausesAndResumesCheck()
		{
			var control = new TaskControl(new CancellationTokenSource(), TaskState.Processing, null);
			control.State = TaskState.Paused;
			Assert.True(control.IsPaused);
			var passed = new ManualResetEventSlim();
			var thread = new Thread(() => { control.Check(); passed.Set(); });
			thread.Start();
			// While the control is Paused, Check blocks its thread, so 200 ms pass without it
			// returning.
			Assert.False(passed.Wait(200));
			// Switching back to Processing releases the blocked Check.
			control.State = TaskState.Processing;
			Assert.True(passed.Wait(5000));
			control.State = TaskState.Aborting;
			// In the Aborting state, Check throws an OperationCanceledException.
			Assert.ThrowsAny<OperationCanceledException>(() => control.Check());
			// A control built without a cancellation source keeps the state it was given.
			Assert.Equal(TaskState.Aborted, new TaskControl(null, TaskState.Aborted).State);

			var paused = new TaskControl(new CancellationTokenSource(), TaskState.Processing, null);
			paused.State = TaskState.Paused;
			// Leaving Paused from another thread must not block, even though no Check is waiting.
			Assert.True(Task.Run(() => paused.State = TaskState.Waiting).Wait(3000));
			Assert.Equal(TaskState.Waiting, paused.State);
		}

		[Fact]
		public void TimeRemainingInfoShowsPercentAndAnEstimate()
		{
			// With 4 steps in total, two increments make 0.5, printed as "50.00%" followed by an
			// estimate in brackets; the sleep puts some elapsed time between the steps.
			var info = new TimeRemainingInfoTotal(4);
			Assert.StartsWith("0.00%", info.GetProgressString());
			info.Increment();
			Thread.Sleep(30);
			info.Increment();
			(double progress, string text) = info.GetProgress();
			Assert.Equal(0.5, progress, 3);
			Assert.Matches(@"^50\.00% \(.+\)$", text);
		}
	}

	public class CollectionTests
	{
		[Fact]
		public void LimittedQueueKeepsOrderBlocksWhenFullAndRefusesAfterDispose()
		{
			var queue = new LimittedQueue<int>(2);
			queue.Enqueue(1);
			queue.Enqueue(2);
			// With a capacity of 2 and two items held, the third Enqueue blocks until TryDequeue
			// makes room.
			var third = Task.Run(() => queue.Enqueue(3));
			Assert.False(third.Wait(200));
			Assert.True(queue.TryDequeue(out int first));
			Assert.Equal(1, first);
			Assert.True(third.Wait(5000));
			// TryGetLast reads the newest item, which is 3 once 1 has left and 3 has gone in.
			Assert.True(queue.TryGetLast(out int last));
			Assert.Equal(3, last);
			// ClearAndEnqueue leaves only the new item, so Count is 1.
			queue.ClearAndEnqueue(9);
			Assert.Equal(1, queue.Count);

			var full = new LimittedQueue<int>(1);
			full.Enqueue(1);
			var waiting = Task.Run(() => full.Enqueue(2));
			Assert.False(waiting.Wait(200));
			// With the single slot full and a second Enqueue blocked, ClearAndEnqueue still gets
			// in at once, and 3 is taken before the blocked 2 goes in.
			Assert.True(Task.Run(() => full.ClearAndEnqueue(3)).Wait(5000));
			Assert.True(full.TryDequeue(out int kept));
			Assert.Equal(3, kept);
			Assert.True(waiting.Wait(5000));
			queue.Dispose();
			// After Dispose, Enqueue throws an ObjectDisposedException that names the class.
			var ex = Assert.Throws<ObjectDisposedException>(() => queue.Enqueue(4));
			Assert.Equal("LimittedQueue", ex.ObjectName);
			// A capacity of 0 is refused.
			Assert.Throws<ArgumentOutOfRangeException>(() => new LimittedQueue<int>(0));
		}

		[Fact]
		public void BidirectionalMappingLooksUpBothWaysAndRefusesAConflict()
		{
			var map = new BidirectionalMapping<string, int>();
			map.AddMapping("a", 1);
			// Adding the same pair twice is allowed.
			map.AddMapping("a", 1);
			Assert.Equal(1, map.GetForward("a"));
			Assert.Equal("a", map.GetBackward(1));
			// An unknown key looks up as null rather than throwing.
			Assert.Null(map.GetBackward(2));
			// A side that is already mapped to something else makes AddMapping throw, from either
			// direction.
			Assert.Throws<InvalidOperationException>(() => map.AddMapping("a", 2));
			Assert.Throws<InvalidOperationException>(() => map.AddMapping("b", 1));
		}

		[Fact]
		public void ReadOnlyDictionaryReadsButRefusesChanges()
		{
			var dict = new Shared.Core.Common.ReadOnlyDictionary<string, int>(new Dictionary<string, int> { { "a", 1 } });
			Assert.True(dict.TryGetValue("a", out int value));
			Assert.Equal(1, value);
			Assert.True(dict.IsReadOnly);
			// Each change throws; the exact exception type is left open.
			Assert.ThrowsAny<Exception>(() => dict.Add("b", 2));
			Assert.ThrowsAny<Exception>(() => dict.Remove("a"));
			Assert.ThrowsAny<Exception>(() => dict.Clear());
		}

		[Fact]
		public void TuplesCompareByValueAndParseSpaceSeparatedParts()
		{
			Assert.Equal(new Pair<int, string>(1, "a"), new Pair<int, string>(1, "a"));
			// Pair<int> compares in order, so (1, 2) differs from (2, 1).
			Assert.True(new Pair<int>(1, 2) != new Pair<int>(2, 1));
			// TryParse splits on spaces, so "1 2 3" gives (1, 2, 3).
			Assert.Equal(new Triple<int, int, int>(1, 2, 3), Triple<int, int, int>.TryParse("1 2 3"));
			Assert.NotEqual(new Triple<int>(1, 2, 3), new Triple<int>(1, 2, 4));
			// A Triple never equals a Quadruple, in either direction, even when the first three
			// values match.
			Assert.False(new Triple<int, int, int>(1, 2, 3).Equals(new Quadruple<int, int, int, int>(1, 2, 3, 4)));
			Assert.False(new Quadruple<int, int, int, int>(1, 2, 3, 4).Equals(new Triple<int, int, int>(1, 2, 3)));
			Assert.Equal(new Quadruple<int, int, int, int>(1, 2, 3, 4), Quadruple<int, int, int, int>.TryParse("1 2 3 4"));
			Assert.Equal(new Sole<int>(5), Sole<int>.TryParse("5"));
			// Too few parts give null.
			Assert.Null(Triple<int, int, int>.TryParse("1 2"));
		}

		[Fact]
		public void TaggedObjectEqualsItsObjectAndSortsByTagWhenAsked()
		{
			var tagged = new TaggedObject<string, int>("x", 2);
			// A TaggedObject equals its wrapped object, and equals another TaggedObject with the
			// same object whatever the tag, so tags 2 and 9 compare equal.
			Assert.True(tagged.Equals("x"));
			Assert.True(tagged.Equals((object)"x"));
			Assert.Equal(tagged, new TaggedObject<string, int>("x", 9));
			var list = new List<TaggedObjectSortByTag<string, int>> { new TaggedObjectSortByTag<string, int>("a", 2), new TaggedObjectSortByTag<string, int>("b", 1) };
			// Sorting goes by tag, so tag 1, holding "b", comes first.
			list.Sort();
			Assert.Equal("b", list[0].Obj);
			// A null tag still matches the same object with tag 1.
			Assert.Contains(new TaggedObject<string>("q", null), new[] { new TaggedObject<string>("q", 1) });
		}

		[Fact]
		public void DirtyAndFreezableTrackChanges()
		{
			var dirty = new Dirty<int>(1, false);
			// Modify sets the dirty flag; the Update that follows sets 3 and leaves the flag
			// false.
			dirty.Modify((ref int v) => v = 2);
			Assert.True(dirty.IsDirty);
			dirty.Update((ref int v) => v = 3);
			Assert.False(dirty.IsDirty);
			Assert.Equal(3, dirty.Value);

			var frozen = new FreezableProbe();
			frozen.Set(1);
			frozen.Freeze();
			// After Freeze, the guarded setter throws and the value stays 1.
			Assert.ThrowsAny<Exception>(() => frozen.Set(2));
			Assert.Equal(1, frozen.Value);
		}

		private class FreezableProbe : Freezable
		{
			private int _value;
			public int Value { get { return _value; } }
			public void Set(int value) { Freeze(ref _value, value); }
		}

		[Fact]
		public void ResourceCacheCreatesOnceAndDisposesTheOldestBeyondItsSize()
		{
			var created = new List<string>();
			var disposed = new List<string>();
			// With size 1, bringing in a second key disposes the oldest resource.
			var cache = new ResourceCache<string>(1, r => disposed.Add(r));
			cache.UseResource("a", () => { created.Add("a"); return "A"; }, r => Assert.Equal("A", r));
			// The second use of "a" reuses the cached "A" without calling the factory again.
			cache.UseResource("a", () => { created.Add("a"); return "A"; }, r => { });
			cache.UseResource("b", () => { created.Add("b"); return "B"; }, r => { });
			Assert.Equal(new[] { "a", "b" }, created);
			Assert.Equal(new[] { "A" }, disposed);
			// Dispose also disposes what is still cached, here "B".
			cache.Dispose();
			Assert.Equal(new[] { "A", "B" }, disposed);

			int made = 0;
			var shared = new ResourceCache<string>(2, r => { });
			// The barrier releases both tasks together, and the 100 ms inside the factory keeps
			// the first creation running while the second asks; made = 1 shows the second waited
			// and reused the result.
			var gate = new Barrier(2);
			Task.WaitAll(Enumerable.Range(0, 2).Select(i => Task.Run(() =>
			{
				gate.SignalAndWait();
				shared.UseResource("x", () => { Interlocked.Increment(ref made); Thread.Sleep(100); return "X"; }, r => { });
			})).ToArray());
			Assert.Equal(1, made);
		}

		[Fact]
		public void ReferenceEqualityComparerFindsAKeyWhoseValueChanged()
		{
			var key = new Pair<int, int>(1, 2);
			var set = new HashSet<Pair<int, int>>(new ReferenceEqualityComparer<Pair<int, int>>()) { key };
			// The key changes after it was inserted; with reference equality it is still found,
			// while a new pair with equal values is not.
			key.V1 = 5;
			Assert.True(set.Contains(key));
			Assert.False(set.Contains(new Pair<int, int>(5, 2)));
		}

		[Fact]
		public void ManagedThreadLocalRecreatesItsValueAfterThreadCleanup()
		{
			int made = 0;
			var local = new ManagedThreadLocal<StringBuilder>();
			// Val creates the per-thread instance on its first read through this wrapper; made
			// counts the creations.
			local.Value = new InstanceWrapper<StringBuilder>(() => { made++; return new StringBuilder(); });
			var first = local.Val;
			Assert.Same(first, local.Val);
			// DisposeThreadData drops this thread's value, so the next Val creates a new one and
			// made reaches 2.
			local.DisposeThreadData();
			Assert.NotSame(first, local.Val);
			Assert.Equal(2, made);

			// Data registered for the thread is disposed by its cleanup once, not by later ones.
			CoreTools.ThreadLocalInstances.Value.Add(local);
			CoreTools.CleanupThreadLocal();
			// Val makes a fresh instance after the first cleanup, and the second cleanup must
			// leave it in place.
			var second = local.Val;
			CoreTools.CleanupThreadLocal();
			Assert.Same(second, local.Val);
		}

		[Fact]
		public void TweenEasesFromStartToEnd()
		{
			var tween = new DoubleTween();
			// Runs from 0 to 100 over one second with the default easing.
			tween.Start(0, 100, TimeSpan.FromMilliseconds(1000));
			Assert.Equal(0, tween.CurrentValue, 6);
			tween.Update(TimeSpan.FromMilliseconds(500));
			// At half the time the value already lies between 90 and 100, so the default easing
			// covers most of the change early.
			Assert.InRange(tween.CurrentValue, 90, 100);
			// Another 600 ms runs past the end: the value stops at 100 and the tween is Stopped.
			tween.Update(TimeSpan.FromMilliseconds(600));
			Assert.Equal(100, tween.CurrentValue, 6);
			Assert.Equal(TweenState.Stopped, tween.State);

			tween.Animation = new Pair<TweenTransition, TweenEquation?>(TweenTransition.Linear, null);
			// Linear from 0 to 100 over 1000 ms, so 250 ms gives 25.
			Assert.Equal(25, tween.Calculate(TimeSpan.FromMilliseconds(250)), 6);
			// Quad without an equation is not taken, and Animation stays Linear.
			tween.Animation = new Pair<TweenTransition, TweenEquation?>(TweenTransition.Quad, null);
			Assert.Equal(TweenTransition.Linear, tween.Animation.V1);

			var linear = Animation.Resolve(new Pair<TweenTransition, TweenEquation?>(TweenTransition.Linear, null));
			Assert.Equal(100, tween.CalculateFromPrevious(TimeSpan.FromMilliseconds(500), TimeSpan.FromMilliseconds(1000), TimeSpan.FromMilliseconds(1000), 50, 100, linear), 6);
		}

		[Fact]
		public void EveryEasingStartsAtBeginAndEndsAtBeginPlusChange()
		{
			foreach (TweenTransition transition in Enum.GetValues(typeof(TweenTransition)))
				foreach (TweenEquation equation in Enum.GetValues(typeof(TweenEquation)))
				{
					// Each easing is called as (time, begin, change, duration): at time 0 it gives
					// begin, 10, and at time 100 it gives begin plus change, 10 + 5 = 15.
					var ease = Animation.Resolve(new Pair<TweenTransition, TweenEquation?>(transition, equation));
					Assert.Equal(10, ease(0, 10, 5, 100), 6);
					Assert.Equal(15, ease(100, 10, 5, 100), 6);
				}
			var easeOut = Animation.Resolve(new Pair<TweenTransition, TweenEquation?>(TweenTransition.Quad, TweenEquation.EaseOut));
			var easeIn = Animation.Resolve(new Pair<TweenTransition, TweenEquation?>(TweenTransition.Quad, TweenEquation.EaseIn));
			// A quarter of the way in, ease-out has covered more than ease-in.
			Assert.True(easeOut(25, 0, 1, 100) > easeIn(25, 0, 1, 100));
		}
	}

	public class FileAndStreamTests
	{
		private static string NewDir()
		{
			// A fresh folder for each call keeps the tests apart.
			string dir = Path.Combine(Path.GetTempPath(), "shared-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Fact]
		public void DirectoryFileStorageWritesReadsSizesAndRemoves()
		{
			var storage = new DirectoryFileStorage(NewDir(), "seg", false);
			storage.Write("a.txt", s => s.Write(new byte[] { 1, 2, 3 }, 0, 3), false);
			Assert.True(storage.Exists("a.txt"));
			// The file lands under SegmentPath.
			Assert.True(File.Exists(Path.Combine(storage.SegmentPath, "a.txt")));
			Assert.True(storage.TryGetSize("a.txt", out long size));
			Assert.Equal(3, size);
			using (var stream = storage.Read("a.txt"))
				Assert.Equal(1, stream.ReadByte());
			storage.Remove("a.txt");
			Assert.False(storage.Exists("a.txt"));
			// Reading a missing file gives null rather than an exception.
			Assert.Null(storage.Read("a.txt"));
			Assert.False(storage.TryGetSize("a.txt", out size));
		}

		[Fact]
		public void SegmentedStorageGivesASegmentOnlyWhenItExistsOrIsCreated()
		{
			string dir = NewDir();
			var storage = new SegmentedDirectoryFileStorage(dir, new[] { "*.txt" }, true, false);
			// Asking without create gives null for a segment that does not exist; asking with
			// create yields a segment whose folder exists once a file is written.
			Assert.Null(storage.GetSegment("one", false));
			var segment = storage.GetSegment("one", true);
			segment.Write("x.txt", s => s.WriteByte(7), false);
			Assert.True(Directory.Exists(Path.Combine(dir, "one")));
			Assert.NotNull(storage.GetSegment("one", false));
		}

		[Fact]
		public void TemporaryFilesAreDeletedOnDispose()
		{
			string path;
			using (var file = new TemporaryFile())
			{
				path = file.Path;
				File.WriteAllText(path, "x");
			}
			// Dispose removes the file that was written at Path.
			Assert.False(File.Exists(path));

			// A TemporaryFileStream reads back what was written once it is rewound.
			using (var stream = new TemporaryFileStream())
			{
				stream.Write(new byte[] { 1, 2 }, 0, 2);
				stream.Seek(0, SeekOrigin.Begin);
				Assert.Equal(1, stream.ReadByte());
			}
		}

		[Fact]
		public void ConcatenatedStreamReadsEachStreamInTurn()
		{
			// The two streams are read one after the other, giving 1, 2, 3; Length is not
			// supported and throws.
			var stream = new ConcatenatedStream(new Stream[] { new MemoryStream(new byte[] { 1, 2 }), new MemoryStream(new byte[] { 3 }) });
			var copy = new MemoryStream();
			CoreTools.CopyStream(stream, copy);
			Assert.Equal(new byte[] { 1, 2, 3 }, copy.ToArray());
			Assert.Throws<NotImplementedException>(() => stream.Length);
		}

		[Fact]
		public void StreamStringWritesWhatItReads()
		{
			var memory = new MemoryStream();
			var writer = new StreamString(memory);
			Assert.Equal(12, writer.WriteString("hello"));
			memory.Position = 0;
			Assert.Equal("hello", new StreamString(memory).ReadString());
			// At the end of the stream, ReadString gives null.
			Assert.Null(new StreamString(memory).ReadString());
			// Join and Split round-trip a list of parts.
			Assert.Equal(new[] { "a", "b" }, StreamString.Split(StreamString.Join("a", "b")));

			writer.WriteString("world");
			// Reading through a stream that hands out at most three bytes per read must still
			// reassemble both strings.
			var trickle = new StreamString(new TrickleStream(memory.ToArray()));
			Assert.Equal("hello", trickle.ReadString());
			Assert.Equal("world", trickle.ReadString());
		}

		/// <summary>
		/// Returns at most three bytes a read, as a pipe may.
		/// </summary>
		private class TrickleStream : MemoryStream
		{
			public TrickleStream(byte[] data) : base(data) { }
			public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, Math.Min(count, 3)); }
		}

		[Fact]
		public void ResourceLockingLetsOneCallerInAtATime()
		{
			int inside = 0, maxInside = 0;
			// Four parallel callers share one resource name; maxInside = 1 shows that none of them
			// overlapped.
			Parallel.For(0, 4, i => ResourceLocking.Lock("res", () =>
			{
				int now = Interlocked.Increment(ref inside);
				maxInside = Math.Max(maxInside, now);
				Thread.Sleep(20);
				Interlocked.Decrement(ref inside);
			}));
			Assert.Equal(1, maxInside);
			Assert.Same(ResourceLocking.Instance, ResourceLocking.Instance);
			// The value-returning form passes the function's result back.
			Assert.Equal(5, ResourceLocking.Lock("res", () => 5));
		}
	}

	public class ProcessAndPipeTests
	{
		[Fact]
		public void NamedPipeServerAnswersAClient()
		{
			string name = "shared-tests-" + Guid.NewGuid().ToString("N");
			// The server answers each message with the return value of its handler.
			var server = new NamedPipe(name, message => "echo:" + message);
			server.StartServerThread();
			try
			{
				Assert.Equal("echo:ping", new NamedPipe(name).SendMessageGetResponse("ping"));
			}
			finally
			{
				// The server is stopped in finally so that a failing assert does not leave it
				// running.
				server.StopServerThread();
			}
		}

		[Fact]
		public void ProcessLauncherReportsOutputAndExitCode()
		{
			var lines = new List<string>();
			var launcher = new ProcessLauncher();
			launcher.MessageReceived += (s, e) => { lock (lines) lines.Add(e.Value); };
			// The shell exits at once; the child it leaves writes its line after that exit.
			const string args = "-c \"(sleep 0.3; echo hello) & exit 3\"";
			// The result of LaunchAsync is the exit code, 3; the "hello" from the leftover child
			// must still reach MessageReceived afterwards.
			int exitCode = launcher.LaunchAsync("/bin/sh", args).Result;
			Assert.Equal(3, exitCode);
			Assert.True(UiHelper.WaitFor(() => { lock (lines) return lines.Contains("hello"); }, 5000));
			lock (lines) lines.Clear();
			// LaunchSync returns only once the child's output has arrived, since lines already
			// holds "hello" when it returns.
			launcher.LaunchSync("/bin/sh", args, sleeptime: 0);
			Assert.Equal(3, launcher.ExitCode);
			lock (lines) Assert.Contains("hello", lines);
			launcher.Dispose();
		}
	}

	public class TextTests
	{
		[Fact]
		public void CsvRowsSurviveARoundTrip()
		{
			string row = CsvSerializer.WriteRow(new[] { "a", "b;c", "say \"hi\"", "" }, ';');
			// A field holding the separator or a quote is quoted, inner quotes are doubled, and
			// the empty last field leaves a trailing separator.
			Assert.Equal("a;\"b;c\";\"say \"\"hi\"\"\";", row);
			var rows = CsvSerializer.ReadRows(new StringReader(row + "\n1;2;3;4"), () => ';').ToList();
			Assert.Equal(new[] { "a", "b;c", "say \"hi\"", "" }, rows[0]);
			Assert.Equal(new[] { "1", "2", "3", "4" }, rows[1]);
			// A '\0' separator makes reading fail with InvalidDataException.
			Assert.ThrowsAny<InvalidDataException>(() => CsvSerializer.ReadRows(new StringReader("x"), () => '\0').ToList());
		}

		[Fact]
		public void TextHelpersAppendAndReplace()
		{
			// Appending to an empty string gives the value alone; a blank value is written after
			// ", " as a quoted empty string.
			Assert.Equal("a", "".AppendCsv("a"));
			Assert.Equal("a, \"\"", "a".AppendCsv(" "));
			Assert.Equal("xbab", "abab".ReplaceFirstInstance("a", "x"));
			Assert.Equal("abxb", "abab".ReplaceLastInstance("a", "x"));
			Assert.Equal("abab", "abab".ReplaceFirstInstance("z", "x"));
			// A plain path is trimmed and made absolute against the current folder; an http URI
			// stays as it is; a file URI turns back into a local path.
			Assert.Equal(Path.GetFullPath("a.txt"), CommonFunc.GetAbsolutUri(" a.txt "));
			Assert.Equal("http://example.org/a%20b", CommonFunc.GetAbsolutUri("http://example.org/a%20b"));
			string file = Path.Combine(Path.GetTempPath(), "x.txt");
			Assert.Equal(file, CommonFunc.GetAbsolutUri(new Uri(file).AbsoluteUri));
		}

		[Fact]
		public void LocalizedNameReadsTheEnumResourcesOrMarksAMissingOne()
		{
			// Abort resolves through the enum resources to "Abort"; an enum without a resource
			// gives the MISSING marker.
			Assert.Equal("Abort", EDialogButtonProbe.Abort.LocalizedName());
			Assert.Equal("[MISSING Resource for 'Nothing']", UnknownEnum.Nothing.LocalizedName());
		}

		private enum EDialogButton { Abort }
		private static class EDialogButtonProbe { public const EDialogButton Abort = EDialogButton.Abort; }
		private enum UnknownEnum { Nothing }

		[Fact]
		public void ResourceHelperNeedsAnEntryAssemblyResource()
		{
			// Without the resource in the entry assembly, the lookup throws.
			Assert.ThrowsAny<Exception>(() => Shared.Core.Utils.ResourceHelper.GetTextResource("missing.txt"));
		}
	}
}
