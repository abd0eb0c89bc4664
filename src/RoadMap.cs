/*
 * Drives the player toward a quest objective that may lie several scenes away, as a state machine
 * ticked by Update. Start builds the chain of scenes and enters SELECT_DESTINATION. Each tick then
 * picks the next stop: a maze portal, the hotspot leading to the next scene, or the final
 * interaction spot. The player walks there, and the machine waits for a room change or a scene
 * load before selecting again. State changes go through OnChangedState, which starts walking or
 * scene loading and notifies listeners. Failures and a stalled walk reset the machine to IDLE with
 * UNREACHABLE_DEST in lastError.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using DestinationNode = Interfacable.INode<RoadMap.Destination>;

public class RoadMap {
    public enum STATE {
        IDLE,
        SELECT_DESTINATION,
        GOTO_DESTINATION,
        LOAD_NEXT_ROOM,
        LOAD_NEXT_SCENE,
        COMPLETED
    }

    public enum ERROR {
        NONE,
        UNREACHABLE_DEST
    }

    /// <summary>
    /// Holds the current stop: its kind, its scene object, an optional maze portal with entry and
    /// exit nodes, and a walk-to position. Each setter overwrites every field, so nothing from the
    /// previous kind is left behind.
    /// </summary>
    public class Destination : DestinationNode {
        public enum TYPE {
            UNDEFINED,
            SCENE_PORTAL,
            MAZE_PORTAL,
            INTERACTION_SPOT
        }

        public Destination() {
        }

        /// <summary>
        /// The position is taken when the destination is set and is not refreshed afterwards. It
        /// uses the hotspot's walkToMarker if there is one, otherwise the object's own position,
        /// and falls back to zero when there is no object.
        /// </summary>
        private void UpdatePosition() {
            if (m_node != null) {
                AC.Hotspot spot = m_node.GetComponent<AC.Hotspot>();
                if (spot && spot.walkToMarker != null) {
                    m_position = spot.walkToMarker.transform.position;
                } else {
                    m_position = m_node.transform.position;
                }
            } else {
                m_position = Vector3.zero;
            }
        }

        /// <summary>
        /// The node is the object of the entry node, so a null entry node leaves the destination
        /// invalid.
        /// </summary>
        public void SetMazePortal(Portal portal, PortalNode @in, PortalNode @out) {
            m_type = TYPE.MAZE_PORTAL;
            m_portal = portal;
            m_portalNodeIn = @in;
            m_portalNodeOut = @out;
            m_node = @in != null ? @in.obj : null;
            UpdatePosition();
        }

        public void SetInteractionSpot(GameObject node) {
            m_type = TYPE.INTERACTION_SPOT;
            m_node = node;
            m_portal = null;
            m_portalNodeIn = null;
            m_portalNodeOut = null;
            UpdatePosition();
        }

        public void SetScenePortal(GameObject node) {
            m_type = TYPE.SCENE_PORTAL;
            m_node = node;
            m_portal = null;
            m_portalNodeIn = null;
            m_portalNodeOut = null;
            UpdatePosition();
        }

        public void Reset() {
            m_type = TYPE.UNDEFINED;
            m_node = null;
            m_portal = null;
            m_portalNodeIn = null;
            m_portalNodeOut = null;
            UpdatePosition();
        }

        public TYPE type {
            get {
                return m_type;
            }
        }

        public GameObject node {
            get {
                return m_node;
            }
        }

        public Portal portal {
            get {
                return m_portal;
            }
        }

        public PortalNode @in {
            get {
                return m_portalNodeIn;
            }
        }

        public PortalNode @out {
            get {
                return m_portalNodeOut;
            }
        }

        /// <summary>
        /// Depends only on the node being set, whatever the type is.
        /// </summary>
        public bool valid {
            get {
                return m_node != null;
            }
        }

        public Vector3 pos {
            get {
                return m_position;
            }
        }

        private TYPE m_type;
        private GameObject m_node;
        private Portal m_portal;
        private PortalNode m_portalNodeIn;
        private PortalNode m_portalNodeOut;
        private Vector3 m_position = Vector3.zero;
    }

    public RoadMap() {
        // OnChangedState is handed to State as its callback, so the side effects of each state
        // hang off assignments to m_state.cur.
        m_state = new State((int)STATE.IDLE, OnChangedState);
    }

    public Listeners<STATE> listeners {
        get {
            return m_listeners;
        }
    }

    /// <summary>
    /// True in every state except IDLE, including COMPLETED, so Pause and Stop still act on a
    /// finished run.
    /// </summary>
    public bool started {
        get {
            return m_state.cur != (int)STATE.IDLE;
        }
    }

    public bool completed {
        get {
            return m_state.cur == (int)STATE.COMPLETED;
        }
    }

    public bool paused {
        get {
            return m_paused;
        }
    }

    public ERROR lastError {
        get {
            return m_lastError;
        }
    }

    public Destination destination {
        get {
            return m_destination;
        }
    }

    /// <summary>
    /// Records the starting position so that MonitorImmobilityTimeOut measures movement from this
    /// point. OnPlayerBlocked is the expiry listener.
    /// </summary>
    private void StartImmobilityTimeOut(float duration) {
        m_moveTimeOut.duration = duration;
        m_moveTimeOut.listener = OnPlayerBlocked;
        m_playerPos = m_player != null ? m_player.transform.position : Vector3.zero;
        m_moveTimeOut.Restart();
    }

    private void StopImmobilityTimeOut() {
        m_moveTimeOut.Reset();
    }

    private void MonitorImmobilityTimeOut() {
        Vector3 pos = m_player != null ? m_player.transform.position : Vector3.zero;
        // The value compared is a squared distance, so the timer restarts only after a move of
        // more than about 0.707 units. Smaller drift lets the timer run out.
        if ((m_playerPos - pos).sqrMagnitude > 0.5f) {
            m_playerPos = pos;
            m_moveTimeOut.Restart();
        }
        m_moveTimeOut.Update();
    }

    /// <summary>
    /// Detaches the active path so the player stops while paused. The saved path object is put back
    /// by RestorePlayerPath.
    /// </summary>
    private void BackupPlayerPath() {
        m_playerPaths = m_player != null ? m_player.activePath : null;
        if (m_player != null) {
            m_player.activePath = null;
        }
    }

    private void RestorePlayerPath() {
        if (m_player != null) {
            int numPaths = (m_playerPaths != null) && (m_playerPaths.nodes != null) ? m_playerPaths.nodes.Count : 0;
            // When the saved path has nodes, a fresh path is computed from the player's current
            // position to the old final node, at walking pace rather than running. This allows for
            // the player having moved during the pause. An empty or null saved path is simply
            // reassigned.
            if (numPaths > 0) {
                Vector3 posStart = m_player.transform.position;
                Vector3 posEnd = m_playerPaths.nodes[m_playerPaths.nodes.Count - 1];
                // This fetches the engine through the object tagged gameEngine, not through
                // PathUtility's cached engine.
                AC.NavigationManager navigation = GameObject.FindWithTag(Tags.gameEngine).GetComponent<AC.NavigationManager>();
                AC.NavigationEngine engine = navigation.navigationEngine;
                Vector3[] path = engine.GetPointsArray(posStart, posEnd);
                m_player.MoveAlongPoints(path, false);
            } else {
                m_player.activePath = m_playerPaths;
            }
        }
    }

    /// <summary>
    /// Finds the loaded scene's index in the chain. It sets -1 and returns false when that scene is
    /// not part of the chain.
    /// </summary>
    private bool UpdateCurScene() {
        for (int index = 0; index < m_scenes.Count; index++) {
            if (m_scenes[index] == Application.loadedLevelName) {
                m_curScene = index;
                return true;
            }
        }
        m_curScene = -1;
        return false;
    }

    private string GetCurSceneName() {
        if (m_curScene < 0) {
            return string.Empty;
        }
        if (m_scenes.Count <= 0) {
            return string.Empty;
        }
        return m_scenes[m_curScene];
    }

    /// <summary>
    /// Returns empty when the current scene is unknown or is the last one. For example, with scenes
    /// [A, B, C], index 1 gives C and index 2 gives empty.
    /// </summary>
    private string GetNextSceneName() {
        if (m_curScene < 0) {
            return string.Empty;
        }
        if (m_scenes.Count <= 0) {
            return string.Empty;
        }
        if (m_curScene >= (m_scenes.Count - 1)) {
            return string.Empty;
        }
        return m_scenes[m_curScene + 1];
    }

    /// <summary>
    /// Clears the run and moves to IDLE, then records the error so that lastError reports why the
    /// run stopped.
    /// </summary>
    private void Reset(ERROR error) {
        if (m_player != null) {
            m_player.activePath = null;
        }
        m_player = null;
        m_playerPaths = null;
        m_scenes = null;
        m_curScene = -1;
        m_objective = null;
        m_actions = null;
        m_state.cur = (int)STATE.IDLE;
        m_paused = false;
        m_lastError = error;
        m_destination.Reset();
        m_moveTimeOut.Reset();
    }

    private void OnPlayerBlocked() {
        Debug.Log("<color=red>Player blocked</color>");
        Reset(ERROR.UNREACHABLE_DEST);
    }

    /// <summary>
    /// Each failed precondition ends the run with UNREACHABLE_DEST: no player, an empty chain, or a
    /// loaded scene that is not in the chain.
    /// </summary>
    private void SelectDestination() {
        if (m_player == null) {
            Reset(ERROR.UNREACHABLE_DEST);
            return;
        }

        if (m_scenes.Count <= 0) {
            Reset(ERROR.UNREACHABLE_DEST);
            return;
        }

        if (UpdateCurScene() == false) {
            Reset(ERROR.UNREACHABLE_DEST);
            return;
        }

        // In the last scene the target is the spot that runs m_actions. Otherwise it is the object
        // leading to the next scene.
        bool lastScene = m_curScene == (m_scenes.Count - 1);

        GameObject dstNode = null;        
        if (lastScene) {
            dstNode = SceneInfoCache.RetrieveInteractionSpotForActionsList(m_actions);
        } else {
            dstNode = SceneInfoCache.RetrieveGameObjectLeadingToScene(GetNextSceneName());
        }

        if (dstNode == null) {
            Reset(ERROR.UNREACHABLE_DEST);
            return;
        }

        Room dstRoom = Room.Get(dstNode);
        Room srcRoom = Room.Get(m_player.gameObject);
        // This branch is taken when exactly one of the player and the target is inside a room. If
        // the target is in a room, the player heads to that room's nearest IN portal to enter it.
        // If the player is in a room, the player heads to its nearest OUT portal to leave it.
        if ((srcRoom != null) ^ (dstRoom != null)) {
            Room room = (dstRoom != null) ? dstRoom : srcRoom;
            PortalNode.TYPE nodeType = (dstRoom != null) ? PortalNode.TYPE.IN : PortalNode.TYPE.OUT;
            Portal mazePortal = room.GetNearestPortalFrom(nodeType, m_player.gameObject);
            // nodeIn is the node the player walks to, and nodeOut is the far side of the portal.
            PortalNode nodeIn = (dstRoom != null) ? mazePortal.@in : mazePortal.@out;
            PortalNode nodeOut = (dstRoom != null) ? mazePortal.@out : mazePortal.@in;
            m_destination.SetMazePortal(mazePortal, nodeIn, nodeOut);
        } else if (srcRoom == dstRoom) {
            if (lastScene) {
                m_destination.SetInteractionSpot(dstNode);
            } else {
                m_destination.SetScenePortal(dstNode);
            }
        } else {
            // The player and the target are in different rooms. The player first leaves the
            // current room through its nearest exit, and the next selection after the room change
            // continues the route.
            Portal mazePortal = srcRoom.GetNearestPortalFrom(PortalNode.TYPE.OUT, m_player.gameObject);
            PortalNode nodeIn = mazePortal.@out;
            PortalNode nodeOut = mazePortal.@in;
            m_destination.SetMazePortal(mazePortal, nodeIn, nodeOut);
        }

        // The walk is skipped and the stop counts as reached at once in two cases. One is when the
        // game is not in navigation mode and its objective already equals this run's objective.
        // The other is when player input is locked.
        if ((SOLMEREN.GameMode.isNavigationState == false && (SOLMEREN.GameMode.gameStateObjective == m_objective)) || (AC.PlayerInput.instance.IsLocked() == true)) {
            OnDestinationReached();
        } else {
            m_state.cur = (int)STATE.GOTO_DESTINATION;
        }
    }

    /// <summary>
    /// Turns off controls before moving. The stall timer starts only if a path was actually
    /// assigned. Otherwise the next MonitorDestinationPath tick judges by distance alone.
    /// </summary>
    private void AcquireDestinationPath() {
        if (m_player != null && m_destination.valid) {
            AutomaticHelp.EnableControls(false);
            PathUtility.MoveTo(m_player, m_destination.pos, DISTANCE_THRESHOLD, RUN);
            if (m_player.activePath != null) {
                StartImmobilityTimeOut(5f);
            }
        }
    }

    private const float DISTANCE_THRESHOLD = 3.0f;
    private const bool RUN = true;

    /// <summary>
    /// Returns the largest gap along any single axis. For example, from (0,0,0) to (2,-4,1) it
    /// gives 4, which is above the threshold of 3, so the stop would not count as reached.
    /// </summary>
    private float GetMaxDist(Vector3 pos, Vector3 dst) { 
        return Mathf.Max(new float[] { Mathf.Abs(dst.x - pos.x), Mathf.Abs(dst.y - pos.y), Mathf.Abs(dst.z - pos.z) });
    }

    /// <summary>
    /// The stall timer is ticked first, so it may already have reset the run before the checks
    /// below.
    /// </summary>
    private void MonitorDestinationPath() {
        MonitorImmobilityTimeOut();
        if (m_player == null) {
            Reset(ERROR.UNREACHABLE_DEST);
            return;
        }

        if (m_destination.node == null) {
            Reset(ERROR.UNREACHABLE_DEST);
            return;
        }

        // A null active path means the walk has ended. The stop counts as reached only within 3
        // units on every axis; anything farther fails the run.
        if (m_player.activePath == null) {
            float dist = GetMaxDist(m_destination.pos, m_player.transform.position);
            bool reached = dist <= DISTANCE_THRESHOLD;
            if (reached)
                OnDestinationReached();
            else
                Reset(ERROR.UNREACHABLE_DEST);
        }
    }

    /// <summary>
    /// For a maze portal, the entry node's action list runs and the machine waits in
    /// LOAD_NEXT_ROOM. The switch does not list that type, so that state is kept. An UNDEFINED
    /// destination changes no state.
    /// </summary>
    private void OnDestinationReached() {
        if (m_destination.type == Destination.TYPE.MAZE_PORTAL) {
            AC.AdvGame.RunActionListAsset(m_destination.@in.actionList);
            m_state.cur = (int)STATE.LOAD_NEXT_ROOM;
        }
        switch (m_destination.type) {
            case Destination.TYPE.SCENE_PORTAL:
                m_state.cur = (int)STATE.LOAD_NEXT_SCENE;
                break;
            case Destination.TYPE.INTERACTION_SPOT:
                m_state.cur = (int)STATE.COMPLETED;
                break;
        }
    }

    /// <summary>
    /// Runs the asset of the hotspot's single interaction, which is expected to start the next
    /// scene. A missing object, hotspot or interaction ends the run.
    /// </summary>
    private void LoadNextScene() {
        if (m_destination.node) {
            AC.Hotspot hotspot = m_destination.node.GetComponent<AC.Hotspot>();
            if (hotspot && hotspot.GetSingleInteraction() != null) {
                AC.ActionListAsset actionListAsset = hotspot.GetSingleInteraction().assetFile;
                AC.AdvGame.RunActionListAsset(actionListAsset);
                return;
            }
        }
        Reset(ERROR.UNREACHABLE_DEST);
    }

    /// <summary>
    /// Waits until action lists stop blocking gameplay, meaning the room change has played out,
    /// then selects the next stop.
    /// </summary>
    private void MonitorRoomChanging() {
        if (AC.ActionListManager.instance.IsGameplayBlocked())
            return;

        m_state.cur = (int)STATE.SELECT_DESTINATION;
    }

    private void MonitorSceneLoading() {
        // The next name is read before UpdateCurScene, so it names the scene after the one that
        // was current before loading. While the old scene is still loaded, its index stays the
        // same and the check keeps waiting.
        string nextScene = GetNextSceneName();
        if (UpdateCurScene() == false) {
            Reset(ERROR.UNREACHABLE_DEST);
            return;
        }

        if ((Application.loadedLevelName == nextScene) == true) {
            Debug.Log(string.Format("<color=green><color=white>Roadmap</color> resuming after loading scene <color=white>{0}</color></color>", Application.loadedLevelName));
            m_state.cur = (int)STATE.SELECT_DESTINATION;
        }
    }

    /// <summary>
    /// Any change stops the stall timer. Only GOTO_DESTINATION starts a new one, through
    /// AcquireDestinationPath.
    /// </summary>
    private void OnChangedState() {
        Debug.Log(string.Format("<color=green><color=white>RoadMap</color> state changed: <color=white>{0}</color></color>", (STATE)m_state.cur));
        StopImmobilityTimeOut();
        switch ((STATE)m_state.cur) {
            case STATE.IDLE:
                break;
            case STATE.SELECT_DESTINATION:
                break;
            case STATE.GOTO_DESTINATION:
                AcquireDestinationPath();
                break;
            case STATE.LOAD_NEXT_SCENE:
                LoadNextScene();
                break;
            case STATE.COMPLETED:
                break;
        }
        m_listeners.Notify((STATE)m_state.cur, m_destination);
    }

    /// <summary>
    /// Meant to be called every frame. While paused it does no work and only reports the last
    /// error.
    /// </summary>
    public ERROR Update() {
        if (paused == true) {
            return m_lastError;
        }
        switch ((STATE)m_state.cur) {
            case STATE.IDLE:
                break;
            case STATE.SELECT_DESTINATION:
                SelectDestination();
                break;
            case STATE.GOTO_DESTINATION:
                MonitorDestinationPath();
                break;
            case STATE.LOAD_NEXT_ROOM:
                MonitorRoomChanging();
                break;
            case STATE.LOAD_NEXT_SCENE:
                MonitorSceneLoading();
                break;
            case STATE.COMPLETED:
                break;
        }
        return m_lastError;
    }

    /// <summary>
    /// Resetting first discards any previous run. The scene chain runs from the start scene to the
    /// objective's scene, and a null objective passes a null scene.
    /// </summary>
    public void Start(string start, QuestEntry objective, AC.ActionListAsset actionListAsset) {
        Reset(ERROR.NONE);
        m_player = AC.KickStarter.player;
        m_scenes = Config<ScenesMap>.Instance.BuildRoadMap(start, objective != null ? objective.scene : null);
        m_objective = objective;
        m_actions = actionListAsset;
        m_state.cur = (int)STATE.SELECT_DESTINATION;
    }

    public void Pause() {
        // Acts only on a started run that is not already paused, so repeated calls don't overwrite
        // the saved path.
        if (this.started == true && m_paused == false) {
            m_paused = true;
            BackupPlayerPath();
        }
    }

    public void Resume() {
        if (m_paused == true) {
            m_paused = false;
            RestorePlayerPath();
        }
    }

    public void Stop() {
        if (this.started == true) {
            Reset(ERROR.NONE);
        }
    }

    private Listeners<STATE> m_listeners = new Listeners<STATE>();

    /// <summary>
    /// Index into m_scenes, or -1 when the loaded scene is not in the chain.
    /// </summary>
    private int m_curScene = -1;
    private Destination m_destination = new Destination();

    private AC.Player m_player;
    /// <summary>
    /// The player's path saved during a pause.
    /// </summary>
    private AC.Paths m_playerPaths;
    private ERROR m_lastError;
    private List<string> m_scenes;
    private State m_state;
    private bool m_paused;
    private QuestEntry m_objective;
    private AC.ActionListAsset m_actions;

    private TimeOut m_moveTimeOut = new TimeOut();
    /// <summary>
    /// Position at the last restart of the stall timer.
    /// </summary>
    private Vector3 m_playerPos = Vector3.zero;
}
