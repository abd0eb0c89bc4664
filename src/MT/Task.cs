using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using UnityEngine;

namespace MT
{
	///<summary>
    /// A Task runs a function on a dedicated thread ( seperate from main thread ).
    /// It monitors a Task Queue for requests that are placed it on by concurrent
    /// systems -- workers/threads who need to communicate with each other.
    /// The Task will de-queue requests from the queue one-by-one from the head.
    /// The Task executes each request and modifies the request (if applicable) with all information
    /// the requestor needs about the result - for example if the request was completed/accepted,
    /// or if the request failed or was rejected ( and why ). 
	///</summary>
	public class Task
	{
		public delegate int TaskFunc( TaskRequest request );

		const string STR_THREAD = " thread";
		const string STR_UNKONWN = "unknown";
		const string STR_SUCCESS = "Task ( Success ) : ";
		const string STR_FAILURE = "Task ( Failure ) : ";

		const string STR_OP_START = "start ";
		const string STR_OP_STARTED = "already started ";
		const string STR_OP_STOP = "stop ";
		const string STR_OP_TIMEOUT = "timeout ";
		const string STR_OP_PRIO = "set priority ";

		const float DEF_TIMEOUT = 4000;

		const int TIMER_THREAD_MAIN_SLEEP = 1;

		// Task Name:  
		string m_name = null;
		public string name { get { return string.IsNullOrEmpty(m_name) ? STR_UNKONWN : m_name ; } }

		// Task Thread: the thread the Task runs its function on ...
		System.Threading.Thread m_thread = null;

		// The TaskRequest currently held by the Task
		TaskRequest m_request = null;
		public TaskRequest request { get { return m_request; } }

		TaskRequestQueue m_requestsQueue = null;

		// Thread exit handshake
		volatile bool m_exitRequested = false;
		volatile bool m_exitProcessed = false;

		// The function run for each request
		TaskFunc m_func = null;

		#region static / globals / singleton
 
		private static List<Task> m_instances = new List<Task>();

		private static void RegisterInstance( Task task ) {
			if ( task != null && !m_instances.Contains(task) ) {
				m_instances.Add ( task );
			}
		}

		private static void UnregisterInstance( Task task ) {
			if ( task != null && m_instances.Contains(task) ) {
				m_instances.Remove( task );
			}
		}

		public static ReadOnlyCollection<Task> instances { get { return m_instances != null ? m_instances.AsReadOnly() : null; } }

		#endregion

        ///<summary>
        /// Default constructor. Initializes a TaskManager for a managing a specific Task Queue on its own dedicated thread. 
        ///</summary>
		public Task( string taskName, TaskRequestQueue queue, TaskFunc func ) {
			RegisterInstance ( this );
			m_name = taskName.Trim();
			m_requestsQueue = queue;
			m_request = null;
			m_func = func;
		}

		//<summary>
		// Create a Task that runs on its own dedicated thread ( seperate from the main thread ) 
		//  This variant is a self-contained task with its own internal queue and request - it cannot process requests from other sources
		//</summary>
		public Task( string taskName, TaskFunc func ) {
			RegisterInstance( this );
			m_name = taskName.Trim();
			m_requestsQueue = null;
            m_request = new TaskRequest();
			m_func = func;
		}

        // Destructor - call Stop() before deleting this instance !!!
        ~Task()
        {
			UnregisterInstance( this );
            Stop(/* wait for stop, synchronous*/ DEF_TIMEOUT );
        }

		// Feedback 
		private bool Result( bool result, string operation )
		{
			return result;
		}

		#region thread operation and control

		//<summary>
		// Start - Launches the Task on a dedicated thread.
		//  returns true on success ... 
		//</summary>
	
		public bool Start() {
			bool queueMissing = ( m_requestsQueue == null && m_request == null );
			if ( queueMissing ) 
				return Result ( false, STR_OP_START + name );
			if ( m_func == null ) 
				return Result ( false, STR_OP_START + name );
			if ( m_thread != null ) 
				return Result ( false, STR_OP_START + name );
			m_thread = new System.Threading.Thread( ThreadMain );
			if ( m_thread != null ) {

				m_thread.Name = name + STR_THREAD;
				
				m_exitRequested = false;
				m_exitProcessed = false;
				m_thread.IsBackground = false; // won't allow thread to get killed by App quit / Editor quit
				m_thread.Start( this );

				TimeOut threadStarted = new TimeOut ( DEF_TIMEOUT );
				while ( !m_thread.IsAlive && !threadStarted ) 
					;
			}
			return Result ( m_thread != null && m_thread.IsAlive, STR_OP_START + name ) ; 
		}

		//<summary>
		// Stop - Stops the Task's dedicated thread 
		//  returns true on success 
		//
		// note: The class destructor calls this method with default timeout value
		// so its recommended to allow this method to run asynchronously, and not synchronously,
		// in most instances.
		//</summary>
	
        public bool Stop( float timeOutMs )
        {
			if ( m_thread == null ) {
				return Result ( true, STR_OP_STOP + name ) ;
			}

			m_exitRequested = true;
			if ( m_thread.IsAlive && timeOutMs != Single.MaxValue ) {
				TimeOut sleep = new TimeOut ( timeOutMs );
				while ( !m_exitProcessed ) {
					if ( sleep ) {  // time-out 
						Result ( false, STR_OP_TIMEOUT + name ) ;
						break;
					}
				}
			}
			m_thread.Join();		
			m_thread = null;
			
			return Result ( true, STR_OP_STOP + name ) ;
		}

		//<summary>
		// Task priority 
		//  returns true on success 
		//</summary>

		public bool SetPriority ( ThreadPriority priority ) {
			if ( m_thread != null ) {
				m_thread.Priority = priority;
				return Result ( true, STR_OP_PRIO + name ) ;
			}
			return Result ( false, STR_OP_PRIO + name );
		}

		#endregion

		//<summary>
		//	Internal - Exit on timeout structure.
		//	public for derived thread implementation - don't call stop, just log your error, return
		//		and set success property to false
		//</summary>
		public class TimeOut
		{
			int m_start;
			float m_duration;

			public TimeOut( float duration ) {
				m_duration = duration;
				m_start = Environment.TickCount;
			}

			public static implicit operator bool( TimeOut t ) {
				return ( ( Environment.TickCount - t.m_start ) >= t.m_duration );
			}
		}

		//<summary>
		//	MonitorRequests - Manages requests for this Task via the Task's request queue.
		//	It will monitor the queue and retrieve task requests one-by-one, from the front/head.
		//	its up to the thread function to manage the requests ... 
		//</summary>
		private void MonitorTaskRequests( )
		{
            if ( m_request != null )
                return;

			if ( m_requestsQueue == null )
				return;

			if ( m_func == null )
				return;

		 	while ( ( m_request = m_requestsQueue.DeQueue() ) != null ) {
				if ( m_request.abort ) {
                    m_request.canceled = true;
					m_request = null;
				}
				else {		
					m_request.processing = true;	
					break;
				}
			}
		}

        //<summary>
        // The actual thread 
        //</summary>

        private static void ThreadMain( System.Object obj ) {
			
			Task task = (Task)obj;
			if ( task == null ) 
				return;
			if ( task.m_func == null ) 
				return;

            int result = 0;

			while ( true ) {
				if ( task.m_exitRequested ) {
					task.m_exitProcessed = true;
					return;
				}
				if ( task.m_request == null ) {
					task.MonitorTaskRequests ( );
				}
				if ( task.m_request != null ) {
					if ( task.request.isNew || task.request.acknowledged || task.request.processing ) {
                        result = task.m_func.Invoke ( task.m_request );
                        task.m_request.status = result == 0 ? TaskRequest.STATUS.COMPLETED : TaskRequest.STATUS.CANCELED;
						if ( task.m_requestsQueue != null ) { // only for Task with Queue ( nullify queue request after func is done, so its re-used .... )
							task.m_request = null;
						}
					}
				}
				Thread.Sleep( TIMER_THREAD_MAIN_SLEEP );
			}
        }
    }
}
