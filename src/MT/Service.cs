/*
 * Runs a fixed pool of worker tasks that all take requests from one shared queue and handle them
 * with the same function. The agents are created on the first Start. Push adds requests to the
 * queue, and Stop waits for each agent to end.
 */
namespace MT
{
	public class Service 
	{
		private const int MAX_NB_AGENTS = 8;
		
		private int m_nbAgents;
		
		private Task.TaskFunc m_func;
		
		private string m_name = string.Empty;
		
		private System.Collections.Generic.List<Task> m_agents = new System.Collections.Generic.List<Task>();
		private TaskRequestQueue m_queue = new TaskRequestQueue(256);
		
		public Service(string name, int nbAgents, Task.TaskFunc func)
		{
			// A null or whitespace-only name becomes empty, and the agent names then start with
			// "agent ".
			m_name = (name == null || string.IsNullOrEmpty(name.Trim()) ? string.Empty : name);
			// Caps the pool at eight agents; a zero or negative count creates none.
			m_nbAgents = (nbAgents < MAX_NB_AGENTS ? nbAgents : MAX_NB_AGENTS);
			
			m_func = func;
		}
		
		~Service()
		{
			Stop();
		}
		
		void CreateAgents()
		{
			for(int i = 0; i < m_nbAgents; i++) {
				m_agents.Add(new Task(m_name + "agent " + i, m_queue, m_func));
			}
		}
		
		public void Start()
		{
			// Agents are created only once, so a Start after a Stop reuses the same tasks.
			if (m_agents.Count <= 0) {
				CreateAgents(); 
			}
			
			for(int i = 0; i < m_agents.Count; i++) {
				m_agents[i].Start();
			}
		}
		
		public void Stop()
		{
			for(int i = 0; i < m_agents.Count; i++) {
				// Each agent first gets a stop with a limit of 4000; if that reports failure, a
				// second stop is made with no practical limit.
				if(!m_agents[i].Stop(4000.0f)) {
					m_agents[i].Stop(float.MaxValue);
				}
			}
		}
		
		public bool Push(TaskRequest request)
		{
			if (request == null) {
				return false;
			}
			
			if (m_queue == null) {
				return false;
			}
			
			// Returns false when the queue refuses the request, for example when it is full or the
			// request is not new.
			return m_queue.Queue(request);
		}
	}
}
