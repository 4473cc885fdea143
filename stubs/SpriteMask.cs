// Stand-in for the sprite masking asset's SpriteMask component (no renderer): it only holds the mask sprite.
using UnityEngine;

public class SpriteMask : Behaviour {
	public Sprite sprite;
}
