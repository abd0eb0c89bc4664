/*
 * A unit of work handed to worker tasks. It carries a lifecycle status (NEW, ACKNOWLEDGED,
 * PROCESSING, CANCELED, COMPLETED), an abort command, parameters and the queue holding it. Status,
 * command, parameters and queue are read and written under a per-request lock, so a caller and a
 * worker thread can share it. Abort either pulls the request out of its queue or signals a running
 * worker and waits for it to finish. Workers poll CheckAbort inside their loops.
 */
using System.Collections.Generic;

namespace MT
{
	public class TaskRequest 
	{
		private COMMAND m_command;

		/// <summary>
		/// Status of this request.
		/// </summary>
		private STATUS m_status;

		/// <summary>
		///  Queue which holds this request
		/// </summary>
		private TaskRequestQueue m_queue;
		
		/// <summary>
		/// The iterations.
		/// </summary>
		private int m_iterations;
		
		private object m_lock = new object();
		
		
		private object[] m_params = new object[0];
		public object [] @params {
			get { 
				lock(m_lock) {
					return m_params;
				}
			}
			set { 
				// Setting new parameters first aborts any pending or running work, then resets the
				// request to NEW so it can be queued again.
				Abort();
				lock(m_lock) {
					m_params = value; 
					m_status = STATUS.NEW;
					m_iterations = 0;
				}
			}	
		}
		
		/// <summary>
		/// Aborts this request.
		/// </summary>
		public void Abort()
		{
			lock(m_lock){
				// A request still waiting in a queue has not started, so taking it out of the
				// queue is enough.
				if(queue != null) {
					queue.Remove(this);
					return;
				}
			}

			if (status != TaskRequest.STATUS.NEW ) {
				command = COMMAND.ABORT;
				// Busy-waits until the worker marks the request canceled or completed, then clears
				// the command so a later run is not aborted.
				while (status != STATUS.CANCELED && status != STATUS.COMPLETED) {}
				command = COMMAND.NONE;
			}
		}
		
		/// <summary>
		/// Checks whether the request was asked to abort.
		/// </summary>
		private int m_iterationsMask = 31;
		public static bool CheckAbort(TaskRequest request)
		{
			if (request != null) {
				// Check for abortion every 32nd iteration
				if((request.m_iterations++ & request.m_iterationsMask) == 0) {
					return request.abort;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Queue which holds this request
		/// </summary>
		public TaskRequestQueue queue {
			get {
				lock(m_lock) {
					return m_queue;
				}
			}
			set {
				lock(m_lock) {
					m_queue = value;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the command.
		/// </summary>
		/// <value>The command.</value>
		public COMMAND command {
			get {
				lock(m_lock) {
					return m_command;
				}
			}
			set {
				lock(m_lock) {
					m_command = value;
				}
			}
		}
		
		public bool abort {
			get { 
				return command == COMMAND.ABORT;
			}
		}
		
		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>The status.</value>
		public STATUS status {
			get {
				lock(m_lock) {
					return m_status;
				}
			}
			set {
				lock(m_lock) {
					m_status = value;
				}
			}
		}
		
		public bool isNew {
			get { 
				return status == STATUS.NEW;
			}
			set { status = STATUS.NEW; }
		}
		
		public bool acknowledged {
			get { 
				return status == STATUS.ACKNOWLEDGED;
			}
			set { status = STATUS.ACKNOWLEDGED; }
		}
		
		public bool processing {
			get {
				return status == STATUS.PROCESSING;	
			}
			set { status = STATUS.PROCESSING; }
		}
		
		public bool canceled {
			get { 
				return status == STATUS.CANCELED;
			}
			set { status = STATUS.CANCELED; }
		}
		
		public bool completed {
			get {
				return status == STATUS.COMPLETED;
			}
			set { status = STATUS.COMPLETED; }
		}
		
		public enum COMMAND
		{
			NONE,
			ABORT
		}
		
		public enum STATUS 
		{
			NEW,
			ACKNOWLEDGED,
			PROCESSING,
			CANCELED,
			COMPLETED
		}
		
		public enum DROP_REASON
		{
			CANCELED,
			COMPLETED
		}
	}
}
