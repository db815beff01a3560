using UnityEngine;

public class LevelLockBehaviour : MonoBehaviour {

	protected DraggableSelectionMenuBehaviour menu;
	
	void Start () {
		// With lockLevels off, every card remains selectable.
		if(!Registry.lockLevels) return;
		
		menu = GetComponent<DraggableSelectionMenuBehaviour>();
		
		//Force preliminary menus to be selectable, due to the assumption that if player has exceeded a wealk, they have passed all prior levels
		if(Registry.selectedWeekIndex < SaveUtility.GetWeekUnlocked()) return;
		
		
		int levelUnlocked = SaveUtility.GetLevelUnlocked();
		Debug.Log("Set Unlocked Level: " + levelUnlocked);
		for(int i = 0; i < menu.menuItems.Count; i++) {
			// Indices up to and including levelUnlocked stay open, so 0 opens only the first
			// level.
			if(i > levelUnlocked) {
				Debug.Log("Menu Set Selectable To False");
				menu.menuItems[i].isSelectable = false;
			}
		}
	}
}
