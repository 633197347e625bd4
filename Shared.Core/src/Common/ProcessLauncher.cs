/*
 * Runs one external command at a time with a hidden window and redirected output and error
 * streams, turning each received line into MessageReceived or ErrorReceived and, when
 * KeepReceivedConsoleData is set, into the ConsoleOutput and ConsoleError text. Build creates and
 * wires the Process; LaunchSync blocks until it exits, while LaunchAsync returns a task that
 * completes with the exit code. All stream and exit callbacks go through the optional _cbSync
 * delegate when one is given. Build refuses to start while the previous process still runs and
 * disposes it once it has exited, so a new launch needs the old one to finish or be terminated
 * first.
 */
using Shared.Core.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace Shared.Core.Common
{
    public class ProcessLauncher : IDisposable
    {
        /// <summary>
        /// Raised for every line read from standard output, including the final call the Process
        /// makes with null Data when the stream closes.
        /// </summary>
        public event EventHandler<EventArgs<string>> MessageReceived;
        public event EventHandler<EventArgs<string>> ErrorReceived;
        public event EventHandler<EventArgs<int>> Finished;
        public event EventHandler Started;

        /// <summary>
        /// Read on each received line, so changing it mid-run affects only the lines that arrive
        /// afterwards.
        /// </summary>
        public bool KeepReceivedConsoleData { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Copied into the start info by Build, so it must be set before a launch to take effect
        /// for that process.
        /// </summary>
        public bool EnableStandardInput { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Nothing in this class clears the accumulated text, so it keeps growing across launches
        /// of the same instance.
        /// </summary>
        public string ConsoleOutput { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string ConsoleError { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public object Tag { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Stays -1 until a run sets it; only the synchronous path of Launch and the completion of
        /// LaunchAsync write it.
        /// </summary>
        public int ExitCode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Null before the first launch; Process.StandardInput throws when input was not
        /// redirected, so EnableStandardInput must have been true for that launch.
        /// </summary>
        public StreamWriter StandardInput { [MethodImpl(MethodImplOptions.NoInlining)] get { return _proc?.StandardInput; } }

        /// <summary>
        /// Receives each callback body as an Action and decides where and when it runs; when null,
        /// callbacks run on the thread the Process raises them on.
        /// </summary>
        private readonly Action<Action> _cbSync;
        /// <summary>
        /// The current or last launched process; Build inspects it and the launch methods replace
        /// it.
        /// </summary>
        private Process _proc;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessLauncher(Action<Action> cbSync = null)
        {
            _cbSync = cbSync;
            ExitCode = -1;
        }

        /// <summary>
        /// Blocks the caller until the process has exited and its output has been read; sleeptime
        /// is the pause in milliseconds added after each three-second wait.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LaunchSync(string strCommand, string strArguments, string strWorkingDirectory = null, Dictionary<string, string> dicVariables = null, int sleeptime = 100)
        {
            Launch(strCommand, strArguments, strWorkingDirectory, dicVariables, true, sleeptime);
        }

        /// <summary>
        /// The returned task completes with the exit code from the lambda below; OnProcessExited,
        /// subscribed earlier in Build, handles the same Exited event and raises Finished
        /// separately.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Threading.Tasks.Task<int> LaunchAsync(string strCommand, string strArguments, string strWorkingDirectory = null, Dictionary<string, string> dicVariables = null)
        {
            Process proc = Build(strCommand, strArguments, strWorkingDirectory, dicVariables);
            _proc = proc;
            var tcs = new System.Threading.Tasks.TaskCompletionSource<int>();

            // Runs on a thread-pool thread. Without a timeout, WaitForExit also waits until the
            // streams being read reach their end, so no output is lost. The task is completed in
            // the finally block so awaiters are released even if the wait throws.
            proc.Exited += (s, e) =>
            {
                try
                {
                    proc.WaitForExit();
                }
                finally
                {
                    ExitCode = proc.ExitCode;
                    tcs.SetResult(proc.ExitCode);
                }
            };

            // A failing Start throws straight to the caller instead of faulting the returned task.
            proc.Start();
            // Raised after Start here, whereas Launch raises it before Start.
            Started?.Invoke(this, EventArgs.Empty);
            proc.BeginErrorReadLine();
            proc.BeginOutputReadLine();

            return tcs.Task;
        }

        /// <summary>
        /// Creates a configured but unstarted Process with the three event handlers attached; it
        /// does not assign _proc, so each caller stores the result itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Process Build(string strCommand, string strArguments, string strWorkingDirectory, Dictionary<string, string> dicVariables)
        {
            // Only one process per instance: an exited predecessor is disposed, a running one
            // makes the call throw InvalidOperationException.
            if (_proc != null)
            {
                if (_proc.HasExited)
                {
                    CoreTools.SaveDispose(ref _proc, ErrorHandling.Log | ErrorHandling.Ui);
                }
                else
                {
                    throw new InvalidOperationException("Process is running and must been terminated before a new one should be started");
                }
            }

            var proc = new Process();
            proc.EnableRaisingEvents = true;
            proc.OutputDataReceived += OnProcessOutputReceived;
            proc.ErrorDataReceived += OnProcessErrorReceived;
            proc.Exited += OnProcessExited;

            if (dicVariables != null)
            {
                foreach (var kvp in dicVariables)
                {
                    // The variables start from the environment of the current process; each given
                    // key replaces an inherited one, because the underlying StringDictionary.Add
                    // throws on a key it already has.
                    if (proc.StartInfo.EnvironmentVariables.ContainsKey(kvp.Key))
                    {
                        proc.StartInfo.EnvironmentVariables.Remove(kvp.Key);
                    }
                    proc.StartInfo.EnvironmentVariables.Add(kvp.Key, kvp.Value);
                }
            }

            proc.StartInfo.FileName = strCommand;
            proc.StartInfo.Arguments = strArguments;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proc.StartInfo.CreateNoWindow = true;
            // Redirecting the streams requires UseShellExecute to be false.
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardInput = EnableStandardInput;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;

            // A null or empty directory leaves the default, the working directory of the current
            // process.
            if (!string.IsNullOrEmpty(strWorkingDirectory))
                proc.StartInfo.WorkingDirectory = strWorkingDirectory;
            return proc;
        }

        /// <summary>
        /// Starts the built process and, when bSynchronous is true, polls until exit; failures are
        /// reported through ErrorReceived and Finished instead of being thrown, except a thread
        /// abort in synchronous mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Launch(string strCommand, string strArguments, string strWorkingDirectory, Dictionary<string, string> dicVariables, bool bSynchronous, int sleeptime = 100)
        {
            _proc = Build(strCommand, strArguments, strWorkingDirectory, dicVariables);

            try
            {
                Started?.Invoke(this, EventArgs.Empty);
                _proc.Start();
                _proc.BeginErrorReadLine();
                _proc.BeginOutputReadLine();


                if (bSynchronous)
                {
                    // Each pass waits up to 3000 ms and then sleeps sleeptime; with the default of
                    // 100 a still-running process is checked again about every 3.1 seconds.
                    while (!_proc.HasExited)
                    {
                        _proc.WaitForExit(3000);
                        if (sleeptime > 0)
                        {
                            System.Threading.Thread.Sleep(sleeptime);
                        }
                    }
                    ExitCode = _proc.ExitCode;
                    // Waits until both streams reach their end, so no output is lost.
                    _proc.WaitForExit();
                    // Stops the asynchronous readers so no further line callbacks come from this
                    // process.
                    _proc.CancelErrorRead();
                    _proc.CancelOutputRead();
                }
            }
            catch (Exception ex)
            {
                // The exception message is sent as an error line and Finished carries whatever
                // ExitCode holds at this point, -1 unless a run has set it.
                ErrorReceived?.Invoke(this, new EventArgs<string>(ex.Message));
                Finished?.Invoke(this, new EventArgs<int>(ExitCode));
                // Only a thread abort in synchronous mode kills the child and is rethrown; every
                // other exception ends here.
                if (bSynchronous && (ex is System.Threading.ThreadAbortException))
                {
                    try
                    {
                        _proc?.Kill();
                    }
                    catch (Exception)
                    {
                        System.Diagnostics.Contracts.Contract.Assert(false);
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Maximize and ShowMaximized share the value 3.
        /// </summary>
        private enum WindowShowStyle : uint
        {
            Hide = 0,
            ShowNormal = 1,
            ShowMinimized = 2,
            ShowMaximized = 3,
            Maximize = 3,
            ShowNormalNoActivate = 4,
            Show = 5,
            Minimize = 6,
            ShowMinNoActivate = 7,
            ShowNoActivate = 8,
            Restore = 9,
            ShowDefault = 10,
            ForceMinimized = 11
        }

        /// <summary>
        /// Kill raises Exited, so Finished normally comes from OnProcessExited; only when Kill
        /// throws is Finished raised here with -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Terminate()
        {
            if (_proc != null)
            {
                try
                {
                    _proc.Kill();
                }
                catch (Exception)
                {
                    System.Diagnostics.Contracts.Contract.Assert(false);
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    if (Finished != null)
                        Finished(this, new EventArgs<int>(-1));
                }
            }
        }
        /// <summary>
        /// Handles each standard-output line: either wraps the work in a delegate passed to _cbSync
        /// or runs it on the calling thread, with the same body in both branches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProcessOutputReceived(object sender, DataReceivedEventArgs e)
        {
            if (_cbSync != null)
            {
                _cbSync(delegate ()
                {
                    try
                    {
                        if (KeepReceivedConsoleData)
                        {
                            // An empty check rather than a null check: lines "" then "x" leave
                            // ConsoleOutput as "x", while "a" then "b" give "a", a newline and
                            // "b".
                            if (!string.IsNullOrEmpty(ConsoleOutput))
                            {
                                ConsoleOutput += Environment.NewLine + e.Data;
                            }
                            else
                            {
                                ConsoleOutput = e.Data;
                            }
                        }
                        // Exceptions from subscribers are caught here, asserted, break into an
                        // attached debugger, and are otherwise swallowed.
                        MessageReceived.FireUnsafe(sender, new EventArgs<string>(e.Data));
                    }
                    catch (Exception)
                    {
                        System.Diagnostics.Contracts.Contract.Assert(false);
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }
                });
            }
            else
            {
                try
                {
                    if (KeepReceivedConsoleData)
                    {
                        if (!string.IsNullOrEmpty(ConsoleOutput))
                        {
                            ConsoleOutput += Environment.NewLine + e.Data;
                        }
                        else
                        {
                            ConsoleOutput = e.Data;
                        }
                    }
                    MessageReceived.FireUnsafe(sender, new EventArgs<string>(e.Data));
                }
                catch (Exception)
                {
                    System.Diagnostics.Contracts.Contract.Assert(false);
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors OnProcessOutputReceived for standard error, filling ConsoleError and raising
        /// ErrorReceived.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProcessErrorReceived(object sender, DataReceivedEventArgs e)
        {
            if (_cbSync != null)
            {
                _cbSync(delegate ()
                {
                    try
                    {
                        if (KeepReceivedConsoleData)
                        {
                            if (!string.IsNullOrEmpty(ConsoleError))
                            {
                                ConsoleError += Environment.NewLine + e.Data;
                            }
                            else
                            {
                                ConsoleError = e.Data;
                            }
                        }
                        ErrorReceived.FireUnsafe(sender, new EventArgs<string>(e.Data));
                    }
                    catch (Exception)
                    {
                        System.Diagnostics.Contracts.Contract.Assert(false);
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }
                });
            }
            else
            {
                try
                {
                    if (KeepReceivedConsoleData)
                    {
                        if (!string.IsNullOrEmpty(ConsoleError))
                        {
                            ConsoleError += Environment.NewLine + e.Data;
                        }
                        else
                        {
                            ConsoleError = e.Data;
                        }
                    }
                    ErrorReceived.FireUnsafe(sender, new EventArgs<string>(e.Data));
                }
                catch (Exception)
                {
                    System.Diagnostics.Contracts.Contract.Assert(false);
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                }
            }
        }
        /// <summary>
        /// Raises Finished with the exit code of the sending process, through _cbSync when set; the
        /// sender passed on is the Process, not this launcher.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProcessExited(object sender, EventArgs e)
        {
            if (_cbSync != null)
            {
                _cbSync(delegate ()
                {
                    if (Finished != null)
                    {
                        // Stays 0 if the sender is not a Process or reading its exit code throws.
                        int exitCode = 0;
                        try
                        {
                            // The process that raised the event, even once _proc is cleared.
                            if (sender is Process proc)
                            {
                                exitCode = proc.ExitCode;
                            }
                        }
                        catch (Exception)
                        {
                            System.Diagnostics.Contracts.Contract.Assert(false);
                            if (System.Diagnostics.Debugger.IsAttached)
                            {
                                System.Diagnostics.Debugger.Break();
                            }
                        }
                        try
                        {
                            Finished(sender, new EventArgs<int>(exitCode));
                        }
                        catch (Exception)
                        {
                            System.Diagnostics.Contracts.Contract.Assert(false);
                            if (System.Diagnostics.Debugger.IsAttached)
                            {
                                System.Diagnostics.Debugger.Break();
                            }
                        }
                    }
                });
            }
            else
            {
                if (Finished != null)
                {
                    int exitCode = 0;
                    try
                    {
                        if (sender is Process proc)
                        {
                            exitCode = proc.ExitCode;
                        }
                    }
                    catch (Exception)
                    {
                        System.Diagnostics.Contracts.Contract.Assert(false);
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }
                    try
                    {
                        Finished(sender, new EventArgs<int>(exitCode));
                    }
                    catch (Exception)
                    {
                        System.Diagnostics.Contracts.Contract.Assert(false);
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls RemoveAllEventHandlers first, then disposes the process only if it has exited; a
        /// running process is neither killed nor disposed and _proc keeps referencing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.RemoveAllEventHandlers();
            try
            {
                if (_proc != null && _proc.HasExited)
                {
                    CoreTools.SaveDispose(ref _proc, ErrorHandling.Log | ErrorHandling.Ui);
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Contracts.Contract.Assert(false);
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }
    }
}
