/*
 * Holds two public lists of sprite renderers, and has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewOutliner : MonoBehaviour {
	public List<SpriteRenderer> moverRenderers = new List<SpriteRenderer>();
	public List<SpriteRenderer> outlineRenderers = new List<SpriteRenderer>();
}
