/*
 * Fixed-size ring buffer of task requests shared between producers and worker agents, with every
 * operation done under one lock. Queue appends at m_last and marks the request as held by this
 * queue. DeQueue takes from m_first and marks the request acknowledged. Remove takes a request out
 * of the middle and closes the gap. While the queue is empty, m_first and m_last hold
 * uint.MaxValue.
 */
namespace MT
{
	public class TaskRequestQueue
	{
		
		private uint m_capacity = 0;
		private uint m_capacityMask;
		
		// size of the queue : [0, m_capacity] >= 0
		private uint m_size = 0; 
		private TaskRequest [] m_queue;
		
		private object m_lock = new object();
		
		private uint m_first = uint.MaxValue;
		private uint m_last = uint.MaxValue;
		
		/// <summary>
		/// A "thread safe" queue that respects the sequential order of each insert/remove while each user must pay attention to they own lock (taskRequest.lock)
		/// </summary>
		public TaskRequestQueue(int capacity)
		{
			// Capacity is rounded up to a multiple of 16, e.g. 100 becomes 112; Wrap wraps indices modulo it.
			m_capacity = (uint) Alignement.Align(capacity, 16);
			m_capacityMask = (m_capacity > 0) ? (m_capacity-1) : 0;
			m_queue = new TaskRequest[m_capacity];
		}
		
		uint Wrap(uint value) {
			return value % m_capacity;
		}
		
		public bool Queue(TaskRequest request)
		{
			lock (m_lock) {
				if (request == null) {
					return false;
				}
				
				// Only NEW requests that are not already in a queue are accepted, and a full queue
				// refuses more.
				if (!request.isNew) {
					return false;
				}
				
				if (request.queue != null) {
					return false;
				}
				
				if (m_size >= m_capacity) {
					return false;
				}
				
				if (m_size == 0) {
					// An empty queue restarts at slot 0.
					m_first = 0;
					m_last = 0;
					m_size = 1;
					m_queue[0] = request;
				} else {
					m_last = Wrap(m_last+1);
					m_queue[m_last] = request;
					m_size++;
				}
				
				request.queue = this;
				
				return true;
			}
		}
		
		public TaskRequest DeQueue()
		{
			lock (m_lock) {
				if (m_size == 0) {
					return null;
				}
				
				TaskRequest res = m_queue[m_first];
				m_size--;
				
				if (m_size > 0) {
					m_first = Wrap(m_first+1);
				} else {
					m_first = uint.MaxValue;
					m_last = uint.MaxValue;
					m_size = 0;
				}
				
				if (res != null) {
					res.queue = null;
					// Leaving the queue marks the request as picked up by a worker.
					res.acknowledged = true;		
				}
				
				return res;
			}	
		}
		
		public bool Remove(TaskRequest request)
		{
			lock (m_lock) {
				if (request == null) {
					return false;
				}
				
				if (request.queue != this) {
					return false;
				}
				
				if (m_size == 0) {
					return false;
				}
				
				// search the cell
				uint ii = 0;
				
				uint iCell = m_first;
				uint nbCells = m_size;
				
				while(ii < nbCells){
					
					if(m_queue[iCell] == request) {
						
						// Unwraps m_last past the end of the array so the shift count stays
						// positive. Example: capacity 16 holding cells 14, 15, 0 and 1, removing
						// at 15: last becomes 17, two shifts move cell 0 into 15 and cell 1 into
						// 0, and m_last then steps back to 0.
						uint last = (m_last >= iCell) ? m_last : m_last + m_capacity; 
						
						uint max = (last) - iCell;
						for (uint n = 0; n < max; n++) {
							m_queue[Wrap(iCell+n)] = m_queue[Wrap(iCell+n+1)];
						}
						
					}
					
					ii++;
					
					iCell = Wrap(iCell+1);
				}	
				
				
				m_size--;
				if (m_size > 0) {
					// The tail moved back one cell, wrapping from 0 to the last slot.
					m_last = (m_last > 0) ? m_last-1 : m_capacityMask;	
				} else {
					m_first = uint.MaxValue;
					m_last = uint.MaxValue;
					m_size = 0;
				}
				
				
				request.queue = null;
				
				return true;
			}	
		}
	}
}
