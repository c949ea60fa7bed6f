/*
 * Hides the game object carrying this component whenever DisablePanel is called; its inactive
 * children stop updating too.
 */
using UnityEngine;

public class EntityCongra : MonoBehaviour {

	public void DisablePanel() {
		this.gameObject.SetActive( false );
	}
	
}
