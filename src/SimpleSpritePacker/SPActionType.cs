/*
 * Serializable enum naming two sprite packer actions, adding a sprite and removing one.
 */
using UnityEngine;

namespace SimpleSpritePacker {
	[System.Serializable]
	public enum SPActionType {
		Sprite_Add,
		Sprite_Remove,	
	};

}
