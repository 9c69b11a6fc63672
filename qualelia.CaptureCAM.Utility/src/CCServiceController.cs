/*
 * Monitors and controls the qualeliaCCService Windows service on the local or a remote machine
 * through the Win32 service control manager. CreateServiceController returns one cached instance
 * per normalized host name. StartStatusMonitor launches a background thread that may first
 * impersonate the user from CreateLogonUser, then opens the manager and service handles and, every
 * 100 ms, polls the status and runs the single command left by SetCommand. Status changes pass
 * through SetState into the StatusChanged event, while the thread's flag bits drive
 * IsLoadingServices and AccessDenied. Native ids of running controller threads are kept in a
 * static list that KillCache can terminate.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Principal;
using System.Threading;
using qualelia.Logging;

namespace qualelia.CaptureCAM.Utility
{
    [Obfuscation]
    public class CCServiceController : BaseBindingObject, IDisposable
    {
        #region Nested types

        /// <summary>
        /// Credentials for the controller thread; an empty UserName means no user, and ToString
        /// yields the display form used by GetCurrentLoggedInUserForServiceControl.
        /// </summary>
        public class ServiceLogonUser
        {
            public string UserName { get; set; }
            public string Domain { get; set; }
            public string Pwd { get; set; }

            public bool IsEmpty
            {
                get { return String.IsNullOrEmpty(UserName); }
            }

            public ServiceLogonUser(string username, string domain, string pwd)
            {
                UserName = username;
                // An empty or null domain becomes ".", the local machine, so ToString later prints
                // just the user name; e.g. ("svc", "", pw) gives Domain "." and ToString "svc".
                Domain = String.IsNullOrEmpty(domain) ? "." : domain;
                Pwd = pwd;
            }

            /// <summary>
            /// Domain is left null, so ToString returns id.Name unchanged; a null id leaves the
            /// instance empty.
            /// </summary>
            public ServiceLogonUser(WindowsIdentity id)
            {
                if (id != null)
                    UserName = id.Name;
            }

            public override string ToString()
            {
                if (IsEmpty) return String.Empty;

                // Example: Domain "CORP" and UserName "svc" give "CORP\svc", while Domain "."
                // gives "svc".
                if (String.IsNullOrEmpty(Domain) || Domain == ".")
                    return UserName;

                return String.Format("{0}\\{1}", Domain, UserName);
            }
        }

        /// <summary>
        /// Commands the controller thread executes; only one can be pending at a time, see
        /// SetCommand and ReadCommand.
        /// </summary>
        public enum CommandTypes
        {
            None = 0,
            StartService = 1,
            StopService = 2,
            RestartService = 3
        } ;

        /// <summary>
        /// Bit flags for the controller thread: the low four bits are error reasons, the higher
        /// bits the life-cycle phase.
        /// </summary>
        [Flags]
        private enum ControllerThreadStates
        {
            None = 0,
            LogonFailed = 0x1,
            ImpersonateFailed = 0x2,
            AccessDenied = 0x4,
            UnknownError = 0x8,
            Starting = 0x40,
            Running = 0x20,
            Finished = 0x80,
            /// <summary>
            /// ANDing with this keeps only the four error bits; e.g. Starting|AccessDenied (0x44)
            /// &amp; 0xF gives 0x04, after which Running or Finished is ORed in.
            /// </summary>
            ClearStateMask = 0xF,
        }
        #endregion

        #region Public consts

        public const string CurrentLoggedInUserPropName = "CurrentLoggedInUser";

        /// <summary>
        /// Service opened by the controller thread on HostName.
        /// </summary>
        public const string CCServiceName = "qualeliaCCService";
        
        #endregion

        #region Private consts

        /// <summary>
        /// Sleep between controller-loop passes; the status is queried on every eleventh pass,
        /// roughly every 1.1 s plus work time.
        /// </summary>
        private const int ThreadLoopInterval = 100;
        private const int CheckStatusInterval = 1000;
        /// <summary>
        /// StopStatusMonitor waits up to two minutes for the controller thread to signal
        /// evController.
        /// </summary>
        private const int WaitTimeoutControllerThreadStop = 120000;
        /// <summary>
        /// Upper bound, 30 s, for the restart branch of ExecuteCommand waiting for SERVICE_STOPPED.
        /// </summary>
        private const int WaitTimeoutServiceStopped = 30000;

        private const string QualeliaCCServiceSubKey = "System\\CurrentControlSet\\Services\\qualeliaCCService";
        private const string QualeliaCCImagePathKey = "ImagePath";
        private const string QualeliaCCRelativeLogFilePath = "log\\qualeliaCCServerLog.txt";

        #endregion

        #region Service only

        /// <summary>
        /// Trimmed, lower-cased host name; empty means the local machine, as OpenSCManager treats
        /// an empty machine name.
        /// </summary>
        public string HostName { get; private set; }

        /// <summary>
        /// Reset while the controller thread is connecting and set once handles are open or the
        /// thread ends; it starts signaled so waiters do not block before any thread has run.
        /// </summary>
        private ManualResetEvent evIsLoadingFinished = new ManualResetEvent(true);
        /// <summary>
        /// Non-signaled only while a controller thread runs; StopStatusMonitor waits on it to learn
        /// that the thread finished.
        /// </summary>
        private ManualResetEvent evController = new ManualResetEvent(true);

        private object controllerThreadLock = new object();
        private string controllerThreadName = "";
        /// <summary>
        /// Credentials set by CreateLogonUser and passed as the start argument of the next
        /// controller thread; null means run as the current process identity.
        /// </summary>
        private CCServiceController.ServiceLogonUser logonUser;
        private CCServiceController.ServiceLogonUser _currUser;

        private ServiceLogonUser CurrentLoggedInUser
        {
            get { return _currUser; }
            set { _currUser = value; RaisePropertyChanged(CurrentLoggedInUserPropName); }
        }

        private Thread thrController = null;
        /// <summary>
        /// Written by the controller thread, including inside CreateServiceController and
        /// Impersonate, and read without a lock by the public flag properties and SetState.
        /// </summary>
        private ControllerThreadStates thrControllerState = ControllerThreadStates.None;
        private CancellationTokenSource ctsController = null;
        private int threadId = 0;

        /// <summary>
        /// True while the thread is still connecting; cleared when Running or Finished replace the
        /// phase bits.
        /// </summary>
        public bool IsLoadingServices { get { return (thrControllerState & ControllerThreadStates.Starting) == ControllerThreadStates.Starting; } }
        /// <summary>
        /// Can stay true while monitoring runs, when only query access could be obtained.
        /// </summary>
        public bool AccessDenied { get { return (thrControllerState & ControllerThreadStates.AccessDenied) == ControllerThreadStates.AccessDenied; } }

        /// <summary>
        /// Callers may wait on this for the initial connection attempt to complete, successfully or
        /// not.
        /// </summary>
        public WaitHandle IsLoadingWaitHandle { get { return evIsLoadingFinished; } }

        private CCServiceController(string hostname)
        {
            HostName = hostname;
        }

        public static CCServiceController CreateServiceController()
        {
            return CreateServiceController(string.Empty);
        }

        /// <summary>
        /// Host names are normalized before lookup, so null, "" and " " share one instance, as do "
        /// PC1 " and "pc1". Any exception is logged and null is returned.
        /// </summary>
        public static CCServiceController CreateServiceController(string hostname)
        {
            try
            {
                hostname = (hostname ?? string.Empty).Trim().ToLower();
                lock (cacheLock)
                {
                    CCServiceController ccSvcController = null;
                    if (controllersCache.TryGetValue(hostname, out ccSvcController))
                        return ccSvcController;

                    // Create if not already in the cache
                    ccSvcController = new CCServiceController(hostname);
                    controllersCache.Add(hostname, ccSvcController);
                    return ccSvcController;
                }
            }
            catch (Exception ex)
            {
                qualeliaLogger.Log(ex, "CCServiceController CreateServiceController");
                return null;
            }
        }

        #endregion

        #region Monitor and status update, commands

        private object stateLock = new object();
        private CCServiceStatus currState = CCServiceStatus.None;
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public CCServiceStatus State
        {
            get { return GetState(); }
        }

        private object commandLock = new object();
        private CCServiceController.CommandTypes commandType = CCServiceController.CommandTypes.None;

        /// <summary>
        /// Overwrites any command the controller thread has not yet read; setting StartService and
        /// then StopService before the next pass leaves only StopService.
        /// </summary>
        public void SetCommand(CCServiceController.CommandTypes command)
        {
            lock (commandLock)
            {
                commandType = command;
            }
        }

        /// <summary>
        /// Take-and-clear under the lock, so each command executes at most once.
        /// </summary>
        private CCServiceController.CommandTypes ReadCommand()
        {
            lock (commandLock)
            {
                CCServiceController.CommandTypes cmdToReturn = commandType;
                commandType = CCServiceController.CommandTypes.None;
                return cmdToReturn;
            }
        }
        /// <summary>
        /// Stops and waits for any running controller thread before starting a new one with the
        /// current logon user.
        /// </summary>
        public void StartStatusMonitor()
        {
            StopStatusMonitor(true);            
            StartControllerThread();
        }
             

        private void StopStatusMonitor(bool bWaitForStop)
        {
            lock (controllerThreadLock)
            {
                // No token source means no thread was started or it was already cleaned up.
                if (ctsController == null)
                {
                    thrController = null;
                    return;
                }
                ctsController.Cancel();
            }

            // If the old thread is not waited for, or does not finish within the timeout, the
            // token source and thread field are left as they are, and StartControllerThread will
            // then return without starting a new thread.
            if (!bWaitForStop ||
                (!evController.WaitOne(WaitTimeoutControllerThreadStop)))
                return;

            // Only reached after the thread signaled evController; the token source is disposed
            // and both fields are cleared so StartControllerThread can create a new thread.
            lock (controllerThreadLock)
            {
                if (ctsController != null)
                    ctsController.Dispose();

                ctsController = null;
                thrController = null;
            }
        }

        public void CreateLogonUser(string name, string pwd)
        {
            CreateLogonUser(name, string.Empty, pwd);
        }

        public void CreateLogonUser(string name, string domain, string pwd)
        {
            logonUser = new ServiceLogonUser(name, domain, pwd);
        }

        /// <summary>
        /// Raises StatusChanged only on a real change; the args are built under stateLock but the
        /// event is raised outside it, so subscribers run without the lock held.
        /// </summary>
        private void SetState(CCServiceStatus state)
        {
            StatusChangedEventArgs eventArgs = null;
            lock (stateLock)
            {
                if (state != currState)
                {
                    // AccessDenied in the args reflects the controller thread's flag at this
                    // moment, so it can be true alongside Running when only query access was
                    // granted.
                    eventArgs = new StatusChangedEventArgs(currState, state,
                        (thrControllerState & ControllerThreadStates.AccessDenied) == ControllerThreadStates.AccessDenied);
                    currState = state;
                }
            }

            if (eventArgs != null)
                RaiseStatusChangedEvent(eventArgs);
        }

        private void SetState(SERVICE_STATUS unmanagedStat)
        {
            CCServiceStatus state = ParseWin32State((int)unmanagedStat.dwCurrentState);
            SetState(state);
        }

        /// <summary>
        /// Only a Finished thread changes the service status: AccessDenied maps to
        /// CCServiceStatus.AccessDenied, and any other end, including cancellation, maps to
        /// Unavailable.
        /// </summary>
        private void SetState(ControllerThreadStates controllerThreadState)
        {
            if ((controllerThreadState & ControllerThreadStates.Finished) == ControllerThreadStates.Finished)
            {
                // If we are not monitoring notify clients about that.
                if ((controllerThreadState & ControllerThreadStates.AccessDenied) == ControllerThreadStates.AccessDenied)
                    SetState(CCServiceStatus.AccessDenied);
                else
                    SetState(CCServiceStatus.Unavailable);
            }
        }

        private CCServiceStatus GetState()
        {
            lock (stateLock)
            {
                return currState;
            }
        }

        /// <summary>
        /// With two or more subscribers the event is invoked synchronously on the caller's thread;
        /// with exactly one it is passed to Parallellism.FireAndForget.
        /// </summary>
        private void RaiseStatusChangedEvent(StatusChangedEventArgs args)
        {
            var tmp = StatusChanged; // Thread safe copy
            if (tmp == null)
                return;

            bool fallback = false;
            try
            {
                if (tmp.GetInvocationList().Length > 1)
                {
                    // Set before invoking, so an exception from a handler is swallowed and does
                    // not cause a second, fire-and-forget delivery; later handlers in the list are
                    // skipped.
                    fallback = true;
                    tmp(this, args);
                }
            }
            catch (Exception)
            {
            }
            // fallback to keep an older behavior in any case
            if (!fallback)
                Parallellism.FireAndForget(tmp, this, args);
        }

        /// <summary>
        /// Does nothing while a previous thread object is still recorded, including when
        /// StopStatusMonitor gave up waiting.
        /// </summary>
        private void StartControllerThread()
        {
            lock (controllerThreadLock)
            {
                if (thrController != null)
                    return;

                ctsController = new CancellationTokenSource();

                thrController = new Thread(RunControllerThread);
                controllerThreadName = string.Format("SERVICE CONTROLLER THREAD {0}", HostName);
                thrController.Name = controllerThreadName;                
                // The logon user is captured now; later CreateLogonUser calls affect only the next
                // thread.
                thrController.Start(logonUser);
            }
        }

        /// <summary>
        /// Controller thread body: connect, then poll status and commands until cancelled. Every
        /// exit path goes through the finally block, which publishes the final state, unregisters
        /// the thread and closes both handles.
        /// </summary>
        private void RunControllerThread(object state)
        {
            int errorCode = 0;
            bool bErrCode = false;
            var hScMgr = IntPtr.Zero;
            var hSrv = IntPtr.Zero;
            //don't check for try-finally, because logging must appear for whole duration of the thread
            //           check for thread abort exception should be enough
            try
            {
                // Marks the thread as running for StopStatusMonitor and makes IsLoadingWaitHandle
                // block until the connection attempt ends.
                evController.Reset();

                evIsLoadingFinished.Reset();
                // Plain assignment, not OR, clears any error bits left from a previous thread of
                // this instance.
                thrControllerState = ControllerThreadStates.Starting;
               
                // Register our thread with the cache
                threadId = GetCurrentThreadId();
                // The native thread id is stored so KillCache can terminate this thread via
                // OpenThread and TerminateThread.
                AddThreadId(threadId);

                if (isCancelSignaled())
                    throw new Exception("Canceled by user.");

                ServiceLogonUser user = state as ServiceLogonUser;
                // Throws on any failure after setting error bits in thrControllerState and, for
                // Win32 failures, errorCode and bErrCode.
                CreateServiceController(user, false, ref hScMgr, ref hSrv, out errorCode, out bErrCode);

                // We are already successfully have the service controller, lets reset any error bits
                thrControllerState &= ControllerThreadStates.ClearStateMask;
                // Example: a query-only connection leaves AccessDenied (0x4), which becomes 0x24
                // here, so AccessDenied stays true while monitoring.
                thrControllerState |= ControllerThreadStates.Running;                
                int everyNCount = 10;
                if (everyNCount <= 0)
                    everyNCount = 1;
                // Starting at everyNCount makes the first pass query the status immediately;
                // afterwards currCount runs from 0 to 10, so the status is checked every eleventh
                // pass.
                int currCount = everyNCount;

                // Connection succeeded; waiters on IsLoadingWaitHandle are released before the
                // first status check.
                evIsLoadingFinished.Set();
                
                // Monitor the service and poll for commands
                while (!isCancelSignaled())
                {
                    // Periodically check the serivce state
                    if (currCount++ == everyNCount)
                    {
                        CheckStatus(hSrv);
                        currCount = 0;
                    }

                    // Execute service related commands
                    CCServiceController.CommandTypes command = ReadCommand();
                    // Commands run on this thread with the handle it owns; the return value is
                    // ignored and failures are only logged.
                    if (command != CommandTypes.None)
                        ExecuteCommand(command, hSrv);

                    if (!isCancelSignaled())
                        Thread.Sleep(ThreadLoopInterval);
                }
            }
            catch (ThreadAbortException)
            {
                qualeliaLogger.Log("Abort servicecontroller thread");
            }

            catch (Exception ex)
            {
                string newmessage = "CCServiceController RunImpersonateThread";
                // For Win32 failures only the message and error code are logged as a warning, not
                // the full exception.
                if (bErrCode)//LogonUser or ImpersonateLoggedOnUser failed
                {
                    newmessage += (" Message: " + ex.Message + ", errorcode : " + errorCode);
                    qualeliaLogger.Log(Level.Warning, newmessage);
                }
                else
                    qualeliaLogger.Log(ex, newmessage);
                
                // Adds UnknownError only when no specific error bit is set, e.g. for a
                // cancellation before connecting.
                if ((thrControllerState & ControllerThreadStates.ClearStateMask) == 0)//error => might be reset...
                    thrControllerState |= ControllerThreadStates.UnknownError;
            }
            finally
            {
                // Drops Starting and Running, keeps the error bits and marks Finished, so SetState
                // reports AccessDenied or Unavailable to subscribers.
                thrControllerState &= ControllerThreadStates.ClearStateMask;
                thrControllerState |= ControllerThreadStates.Finished;
                SetState(thrControllerState);
                
                RemoveThreadId(threadId);

                // Both events are released on every normal or exceptional exit, so
                // StopStatusMonitor and IsLoadingWaitHandle waiters are not left blocked by this
                // thread.
                evController.Set();
                evIsLoadingFinished.Set();

                // The service handle is closed before the manager handle it was opened from.
                CleanupServiceHandle(hSrv);
                CleanupServiceHandle(hScMgr);
            }
        }

        /// <summary>
        /// With a user, this impersonates that user on the calling thread first; otherwise it
        /// records the process identity for display. On success both handles are open and owned by
        /// the caller.
        /// </summary>
        public void CreateServiceController(ServiceLogonUser user, bool serviceStopStartRequired, ref IntPtr hScMgr, ref IntPtr hSrv, out int errorcode, out bool bWithErrorCode)
        {
            if (user != null)
            {
                CurrentLoggedInUser = user;
                Impersonate(user, out errorcode, out bWithErrorCode);
            }
            else
            {
                try
                {
                    CurrentLoggedInUser = new ServiceLogonUser(WindowsIdentity.GetCurrent());
                }
                catch (Exception)   //if this fails, we are also able to run the app so no problems occur, only the username does not appear in the app
                {
                    CurrentLoggedInUser = null;
                }
            }
            // Impersonate throws on failure, so the out values it set are overwritten here only
            // after success.
            errorcode = 0;
            bWithErrorCode = false;
            if (isCancelSignaled())
                throw new Exception("Canceled by user.");

            // Connect-only access to the service control manager of HostName is enough to open the
            // service below.
            hScMgr = OpenSCManager(HostName, null, SC_MANAGER_CONNECT);
            if (hScMgr == IntPtr.Zero)
            {
                errorcode = Marshal.GetLastWin32Error();
                thrControllerState |= (errorcode == ERROR_ACCESS_DENIED ? ControllerThreadStates.AccessDenied : ControllerThreadStates.UnknownError);
                bWithErrorCode = true;
                throw new Exception("OpenSCManager failed");
            }

            if (isCancelSignaled())
                throw new Exception("Canceled by user.");

            // Open our precious service and request queriable access, start and stop rights
            hSrv = OpenService(hScMgr, CCServiceName,
                SERVICE_QUERY_STATUS | SERVICE_STOP | SERVICE_START);

            if (hSrv == IntPtr.Zero)
            {
                errorcode = Marshal.GetLastWin32Error();
                if (errorcode == ERROR_ACCESS_DENIED)
                {
                    thrControllerState |= ControllerThreadStates.AccessDenied;
                    // Callers needing control rights fail here. The monitor passes false and falls
                    // back to a query-only handle, keeping the AccessDenied bit set.
                    if (serviceStopStartRequired)
                    {
                        bWithErrorCode = true;
                        throw new Exception("OpenService (SERVICE_QUERY_STATUS | SERVICE_STOP | SERVICE_START) failed");
                    }
                    else
                    {
                        // With a query-only handle, later ExecuteCommand calls that reach
                        // StartService or ControlService fail and are logged.
                        hSrv = OpenService(hScMgr, CCServiceName, SERVICE_QUERY_STATUS);

                        if (hSrv == IntPtr.Zero)
                        {
                            errorcode = Marshal.GetLastWin32Error();
                            thrControllerState |= (errorcode == ERROR_ACCESS_DENIED ? ControllerThreadStates.AccessDenied : ControllerThreadStates.UnknownError);
                            bWithErrorCode = true;
                            throw new Exception("OpenService (SERVICE_QUERY_STATUS) failed");
                        }
                    }
                }
                else
                {
                    thrControllerState |= ControllerThreadStates.UnknownError;
                    bWithErrorCode = true;
                    throw new Exception("OpenService (SERVICE_QUERY_STATUS | SERVICE_STOP | SERVICE_START) failed");
                }
            }
        }

        /// <summary>
        /// LOGON32_LOGON_NEW_CREDENTIALS makes the supplied credentials apply to outbound network
        /// access, here the remote service manager, while the local identity stays the same.
        /// </summary>
        private void Impersonate(ServiceLogonUser user, out int errorcode, out bool withErrorCode)
        {
            IntPtr hToken;
            if (!LogonUser(user.UserName, user.Domain, user.Pwd, LOGON32_LOGON_NEW_CREDENTIALS, LOGON32_PROVIDER_DEFAULT, out hToken))
            {
                thrControllerState |= ControllerThreadStates.LogonFailed;

                errorcode = Marshal.GetLastWin32Error();
                withErrorCode = true;
                throw new Exception("LogonUser failed");
            }

            if (!ImpersonateLoggedOnUser(hToken))
            {
                // The token is closed on both outcomes once ImpersonateLoggedOnUser has been
                // tried; closing it does not end an impersonation that succeeded.
                CloseHandle(hToken);
                thrControllerState |= ControllerThreadStates.ImpersonateFailed;
                errorcode = Marshal.GetLastWin32Error();
                withErrorCode = true;
                throw new Exception("ImpersonateLoggedOnUser failed");
            }
            CloseHandle(hToken);
            errorcode = 0;
            withErrorCode = false;
        }

        /// <summary>
        /// Query failures are ignored, leaving the last reported status unchanged.
        /// </summary>
        private void CheckStatus(IntPtr hSrv)
        {
            SERVICE_STATUS stat;
            if (QueryServiceStatus(hSrv, out stat))
            {
                SetState(stat);
            }
        }

        /// <summary>
        /// Returns true when the command was issued or the service was already in, or moving to,
        /// the requested state. Returns false on a query or control failure or an unknown command.
        /// currAction is told which phase, StopService or StartService, a restart enters.
        /// </summary>
        public bool ExecuteCommand(CommandTypes cmd, IntPtr hSrv, Action<CommandTypes> currAction = null)
        {
            SERVICE_STATUS stat;
            if (!QueryServiceStatus(hSrv, out stat))
            {
                qualeliaLogger.Log(Level.Exception, "QueryServiceStatus failed");
                return false;
            }

            if (cmd == CommandTypes.StartService)
            {
                if (stat.dwCurrentState == ServiceState.SERVICE_START_PENDING || stat.dwCurrentState == ServiceState.SERVICE_RUNNING)
                    return true;

                if (!StartService(hSrv, 0, null))
                {
                    qualeliaLogger.LogFormat(Level.Exception, "Startservice failed with errorcode {0}", Marshal.GetLastWin32Error());
                    return false;
                }

                return true;
            }

            if (cmd == CommandTypes.StopService)
            {
                if (stat.dwCurrentState == ServiceState.SERVICE_STOP_PENDING || stat.dwCurrentState == ServiceState.SERVICE_STOPPED)
                    return true;

                if (!ControlService(hSrv, SERVICE_CONTROL_STOP, out stat))
                {
                    qualeliaLogger.LogFormat(Level.Exception, "ControlService SERVICE_CONTROL_STOP failed with errorcode {0}", Marshal.GetLastWin32Error());
                    return false;
                }

                return true;
            }

            if (cmd == CommandTypes.RestartService)
            {
                // First stop
                if (stat.dwCurrentState != ServiceState.SERVICE_STOP_PENDING && stat.dwCurrentState != ServiceState.SERVICE_STOPPED)
                {
                    if (currAction != null)
                        currAction(CommandTypes.StopService);

                    // stat receives the status returned by ControlService, so the wait loop below
                    // starts from it.
                    if (!ControlService(hSrv, SERVICE_CONTROL_STOP, out stat))
                    {
                        qualeliaLogger.LogFormat(Level.Exception, "ControlService SERVICE_CONTROL_STOP failed with errorcode {0}", Marshal.GetLastWin32Error());
                        return false;
                    }
                }

                // Wait until the service is stopped
                var start = DateTime.Now;
                // Tight polling without a sleep, and each status read is also published via
                // SetState. The loop ends on SERVICE_STOPPED, a failed query, or after 30 s.
                while (stat.dwCurrentState != ServiceState.SERVICE_STOPPED)
                {
                    if (!QueryServiceStatus(hSrv, out stat))
                    {
                        qualeliaLogger.Log(Level.Exception, "QueryServiceStatus failed");
                        break;
                    }

                    SetState(stat);

                    if ((DateTime.Now - start).TotalMilliseconds > WaitTimeoutServiceStopped)
                        break;
                }

                // The start is attempted even if the wait ended by timeout or query failure; a
                // service that is still running makes StartService fail, and false is returned.
                if (currAction != null)
                    currAction(CommandTypes.StartService);

                // Once it is finally stopped, start the service again.
                if (!StartService(hSrv, 0, null))
                {
                    qualeliaLogger.LogFormat(Level.Exception, "Startservice failed with errorcode {0}", Marshal.GetLastWin32Error());
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns empty when no user is recorded, the user's display string when it has a name,
        /// and notAllowedString for an empty user.
        /// </summary>
        public string GetCurrentLoggedInUserForServiceControl(string notAllowedString)
        {
            if (CurrentLoggedInUser == null)
                return string.Empty;
            string user = CurrentLoggedInUser.ToString();
            if (!string.IsNullOrEmpty(user))
                return user;
            return notAllowedString;
        }

        /// <summary>
        /// False when no token source exists, so calls made while no controller thread is set up
        /// are not treated as cancelled.
        /// </summary>
        private bool isCancelSignaled()
        {
            lock (controllerThreadLock)
            {
                return (ctsController != null && ctsController.IsCancellationRequested);
            }
        }

        /// <summary>
        /// Zero handles are skipped and any exception is swallowed, so cleanup in the finally block
        /// cannot throw.
        /// </summary>
        private void CleanupServiceHandle(IntPtr handle)
        {
            try
            {
                if (handle != IntPtr.Zero)
                    CloseServiceHandle(handle);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Unmanaged section

        #region structs/consts constans/constants

        /// <summary>
        /// Values follow the Win32 SERVICE_STATUS dwCurrentState codes.
        /// </summary>
        private enum ServiceState : int
        {
            SERVICE_CONTINUE_PENDING = 0x00000005,
            SERVICE_PAUSE_PENDING = 0x00000006,
            SERVICE_PAUSED = 0x00000007,
            SERVICE_RUNNING = 0x00000004,
            SERVICE_START_PENDING = 0x00000002,
            SERVICE_STOP_PENDING = 0x00000003,
            SERVICE_STOPPED = 0x00000001,
        }

        private enum ServiceType : int
        {
            SERVICE_FILE_SYSTEM_DRIVER = 0x00000002,
            SERVICE_KERNEL_DRIVER = 0x00000001,
            SERVICE_WIN32_OWN_PROCESS = 0x00000010,
            SERVICE_WIN32_SHARE_PROCESS = 0x00000020,
            SERVICE_INTERACTIVE_PROCESS = 0x00000100,
        }

        /// <summary>
        /// Field order and 32-bit sizes must match the native SERVICE_STATUS, since
        /// QueryServiceStatus and ControlService fill it through sequential marshaling.
        /// </summary>
        private struct SERVICE_STATUS
        {
            public ServiceType dwServiceType;
            public ServiceState dwCurrentState;
            private int dwControlsAccepted;
            private int dwWin32ExitCode;
            private int dwServiceSpecificExitCode;
            private int dwCheckPoint;
            private int dwWaitHint;
        }

        // LOGON_USER
        const int LOGON32_LOGON_NEW_CREDENTIALS = 9;

        // LOGON_PROVIDER
        const int LOGON32_PROVIDER_DEFAULT = 0;
        public const int ERROR_ACCESS_DENIED = 5;

        const int SC_MANAGER_CONNECT = 0x0001;

        const int SERVICE_QUERY_STATUS = 0x00000004;
        const int SERVICE_START = 0x00000010;
        const int SERVICE_STOP = 0x00000020;

        const int SERVICE_CONTROL_STOP = 0x00000001;

        const int THREAD_TERMINATE = 1;
        
        #endregion

        #region Helpers

        // Impersonation needs to call LogonUser, ImpersonateLoggedOnUser. The rest is done by managed code.
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ImpersonateLoggedOnUser(IntPtr hToken);

        // service controller api

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenSCManager([MarshalAs(UnmanagedType.LPTStr)] string lpMachineName, [MarshalAs(UnmanagedType.LPTStr)] string lpDatabaseName, int dwDesiredAccess);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, int dwDesiredAccess);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool QueryServiceStatus(IntPtr hService, out SERVICE_STATUS lpServiceStatus);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StartService(IntPtr hService, [In] int dwNumServiceArgs, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] lpServiceArgVectors);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ControlService(IntPtr hService, int dwControl, out SERVICE_STATUS lpServiceStatus);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr hSCObject);

        [DllImport("kernel32.dll")]
        private static extern bool TerminateThread(IntPtr hThread, int dwExitCode);

        [DllImport("kernel32.dll")]
        private static extern IntPtr OpenThread(int dwDesiredAccess, bool bInheritHandle, int dwThreadId);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Only running, start-pending, stopped and stop-pending map to specific statuses; paused,
        /// pause-pending, continue-pending and unknown codes give Unavailable.
        /// </summary>
        public static CCServiceStatus ParseWin32State(int state)
        {
            var s = (ServiceState)state;
            if (s == ServiceState.SERVICE_RUNNING)
                return CCServiceStatus.Running;
            if (s == ServiceState.SERVICE_START_PENDING)
                return CCServiceStatus.Starting;
            if (s == ServiceState.SERVICE_STOPPED)
                return CCServiceStatus.Stopped;
            if (s == ServiceState.SERVICE_STOP_PENDING)
                return CCServiceStatus.Stopping;
            return CCServiceStatus.Unavailable;
        }
        #endregion

        #endregion

        #region Cache section
        /// <summary>
        /// Shared by all instances: one controller per normalized host name, guarded by cacheLock.
        /// </summary>
        private static Dictionary<string, CCServiceController> controllersCache = new Dictionary<string, CCServiceController>();
        private static object cacheLock = new object();
        /// <summary>
        /// Native ids of controller threads currently running, registered at thread start and
        /// removed in that thread's finally block.
        /// </summary>
        private static List<int> threadIds = new List<int>();
        private static object threadcacheLock = new object();

        private void AddThreadId(int threadId)
        {
            lock (threadcacheLock)
            {
                threadIds.Add(threadId);
            }
        }

        private void RemoveThreadId(int threadId)
        {
            lock (threadcacheLock)
            {
                threadIds.Remove(threadId);
            }
        }

        /// <summary>
        /// Forcefully terminates every registered controller thread and returns true if there was
        /// at least one. The ids stay in the list, and no finally blocks run in the terminated
        /// threads.
        /// </summary>
        public static bool KillCache()
        {
            try
            {
                lock (threadcacheLock)
                {
                    if (threadIds.Count > 0)
                    {
                        foreach (int id in threadIds)
                        {
                            KillCachedThread(id);
                        }
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private static void KillCachedThread(int threadId)
        {
            try
            {
                IntPtr thr = OpenThread(THREAD_TERMINATE, false, threadId);
                if (thr != IntPtr.Zero)
                {
                    // Exit code -1; errors from either call are ignored.
                    TerminateThread(thr, -1);
                    CloseHandle(thr);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Dispose section

        /// <summary>
        /// Requests cancellation without waiting and removes this instance from the cache, so the
        /// next CreateServiceController for the host builds a new one.
        /// </summary>
        public void Dispose()
        {
            StopStatusMonitor(false);
            controllersCache.Remove(HostName ?? string.Empty);
        }

        #endregion
    }

    /// <summary>
    /// Passed to StatusChanged subscribers with the previous and new status and whether the
    /// controller thread had an access-denied bit at that moment.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        public CCServiceStatus NewState { get; private set; }
        public CCServiceStatus OldState { get; private set; }
        public bool AccessDenied { get; private set; }

        public StatusChangedEventArgs(CCServiceStatus oldState, CCServiceStatus newState, bool accessDenied)
        {
            NewState = newState;
            OldState = oldState;
            AccessDenied = accessDenied;
        }
    }
}
