/*
 * Lazy player reference: while empty, each read falls back to KickStarter's current player and
 * keeps it. Reset clears the reference to force a fresh lookup.
 */
using AC;
using UnityEngine;

public class PlayerRef
{
	public Player m_ref = null;
	
	public PlayerRef() {}

	public PlayerRef(Player player)
	{	
		m_ref = player; 
	}
	
	public Player @ref
	{
		get{ 
			// Unity's overloaded null test also treats a destroyed player as empty, so it gets
			// replaced.
			if (m_ref == null) {
				m_ref = KickStarter.player;
			}
			return m_ref; 	
		}
	}
	
	public void Reset()
	{
		m_ref = null;
	}
	
	public static implicit operator Player(PlayerRef playerRef)
	{
		return (playerRef != null ? playerRef.@ref : null);
	}
	
	public static implicit operator PlayerRef(Player playerRef)
	{
		return new PlayerRef(playerRef);
	}
}
