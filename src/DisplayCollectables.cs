/*
 * On start, shows the selected level's collectables as icons, bright when collected and faint
 * otherwise, and turns on the pulse animation for the one just collected.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayCollectables : MonoBehaviour {

	public List<UnityEngine.UI.Image> collectables;

	private void Start ()
	{
		LevelStruct level = Levels.Instance.levels [PlayerData.Player.selectedLevel];        
        
        for ( int i = 0; i < collectables.Count; i++)
        {
            collectables[i].sprite = level.collectables[i].Icon;
			if ( !level.collectables[i].IsCollected ) {
	            collectables[i].color = new Color(1, 1, 1, 0.1f);
			} else {
	            collectables[i].color = new Color(1, 1, 1, 0.8f);
			}

			if ( PlayerData.Player.collectedCollectableId == i ) {
				collectables[i].gameObject.GetComponent<Animator>().SetBool("ShouldPulse", true);
			}
        }

		// Cleared to -1, which matches no index, so the pulse plays only on the first display
		// after the pickup.
		PlayerData.Player.collectedCollectableId = -1;
	}
}
