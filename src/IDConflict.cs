/*
 * Groups quest entries that share an id and collects such groups in a list keyed by id. Add
 * rejects null, the same object, and any second group for an id already present. Purge drops
 * groups with fewer than two entries, leaving only real clashes.
 */
using System.Collections.Generic;
using UnityEngine;

public class IDConflict {
	public string id = string.Empty;
	public List<QuestEntry> entries;
	public bool editor = true;

	public IDConflict(string Id, List<QuestEntry> Entries) {
		id = Id;
		entries = Entries;
	}

	/// <summary>
	/// A null entry leaves id empty and entries null.
	/// </summary>
	public IDConflict(QuestEntry entry) {
		if (entry != null) {
			id = entry.id;
			entries = new List<QuestEntry>();
			entries.Add(entry);
		}
	}
}

public class IDConflictList : List<IDConflict> {
	public IDConflictList() {

	}

	public IDConflict Get(string id) {
		for(int i=0; i<Count; ++i) {
			if(this[i].id == id) {
				return this[i];
			}
		}
		return null;
	}
	public bool Contains(string id) {
		return Get(id) != null;
	}
	public new void Add(IDConflict conflict) {
		if(conflict == null) {
			return;
		}
		if(Contains(conflict)) {
			return;
		}
		if(Contains(conflict.id)) {
			return;
		}
		base.Add(conflict);
	}
	public IDConflictList Purge() {
		int i = 0;
		while(i < Count) {
			if(this[i].entries.Count < 2) {
				// i is not advanced after a removal because the next group shifts into slot i.
				Remove(this[i]);
			}
			else {
				++i;
			}
		}
		return this;
	}
}
