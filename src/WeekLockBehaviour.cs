/*
 * When level locking is on, marks week cards past the saved unlocked index as not selectable.
 */
using UnityEngine;

public class WeekLockBehaviour : MonoBehaviour {

	protected DraggableSelectionMenuBehaviour menu;
	void Start () {
		if(!Registry.lockLevels) return;
		
		menu = GetComponent<DraggableSelectionMenuBehaviour>();
		int weekUnlocked = SaveUtility.GetWeekUnlocked();
		for(int i = 0; i < menu.menuItems.Count; i++) {
			if(i > weekUnlocked) {
				menu.menuItems[i].isSelectable = false;
			}
		}
	}
}
