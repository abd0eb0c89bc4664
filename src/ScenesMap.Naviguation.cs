/*
 * Finds the route with the fewest scene changes between two named scenes. BuildRoadMap runs a
 * breadth-first search over the scene links, with one node per scene indexed by m_navIndex.
 * ProcessSceneNode queues the unvisited neighbours and records where each one was reached from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ScenesMap : Config<ScenesMap>
{
		#region Private
		
		/// <summary>
		/// Gets the scene.
		/// </summary>
		/// <returns>The scene.</returns>
		/// <param name="sceneName">Scene name.</param>
		Scene GetScene(string sceneName)
		{
			if (string.IsNullOrEmpty (sceneName)) {
				return null;
			}
			
			for (int i = 0; i < m_scenes.Count; i++) {
				// The first scene whose name matches exactly wins.
				if(m_scenes[i].m_name == sceneName) {
					return m_scenes[i];
				}
			}	
			
			return null;
		}

		void ProcessSceneNode(ScenesMap.Node<Scene> node, List< ScenesMap.Node<Scene> > nodes, Interfacable.IList processList)
		{
			// Marking the node expanded stops links that point back to it from queueing it again.
			node.verified = true;

			for (int n = 0; n < node.obj.connections.Count; n++) {

				Scene connection = node.obj.connections[n] as Scene;
				
				ScenesMap.Node<Scene> snode = nodes[connection.m_navIndex];
				if (snode.verified == true) {
					continue;
				}
				
				// Skipping nodes that are already waiting keeps their first parent, which lies on
				// a shortest path.
				if (processList.Contains(snode)) {
					continue;
				}
				
				snode.parent = node;
				
				processList.Append(snode);
			}
		}
		
		#endregion


		#region Public
		
		public List<string> BuildRoadMap(string startName, string dstName)
		{

			List<string> roadmap = new List<string>();

			Scene start = GetScene (startName);
			if (start == null) {
				return roadmap;
			}
			
			Scene dst = GetScene(dstName);
			if (dst == null) {
				return roadmap;
			}

			// Init nodes processing
			List<Node<Scene>> nodes = new List< ScenesMap.Node<Scene> >();
			for (int i = 0; i < m_scenes.Count; i++) {
				nodes.Add(new ScenesMap.Node<Scene>(m_scenes[i]));
			}

			Interfacable.IList processList = new Interfacable.IList();


			Node<Scene> startNode = nodes[start.m_navIndex];
			Node<Scene> dstNode = nodes[dst.m_navIndex];

			processList.Append(startNode);
			
			// The queue is first-in first-out, so scenes are reached in order of hop count; the
			// first time the destination reaches the front, its parent chain is a shortest route.
			// Example: with links A–B and B–C and a start at A, the queue goes [A], then [B], then
			// [C]; C is now at the front, so walking back gives C, B, A.
			while (processList.Count > 0) {

				Node<Scene> currNode = processList.first as ScenesMap.Node<Scene>;
				if (currNode == dstNode) {
					// Bingo
					break;
				}

				processList.PopFirst();

				ProcessSceneNode(currNode, nodes, processList);
			}

			// Backward
			if (processList.Count > 0) {

				ScenesMap.Node<Scene> c = processList.first as ScenesMap.Node<Scene>;
				
				while(c != null) {
					roadmap.Add(c.obj.m_name);
					c = c.parent;
				}

				// The parent walk runs from destination back to start, so reversing puts start
				// first; when start and destination are the same scene, the result is just that
				// one name.
				roadmap.Reverse();
			}
			
			DebugOutput(roadmap);
			
			return roadmap;
		}

		
		public void DebugOutput (List< string >	roadMap)
		{
		}
		#endregion
		
			public void UnitTest()
			{
			}

	
}
