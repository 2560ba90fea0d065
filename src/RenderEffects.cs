/*
 * Only declares the names of the render effects, with no behaviour.
 */
using UnityEngine;

public class RenderEffects : MonoBehaviour {
    public enum RenderEffect { RE_none, RE_greyscale, RE_invert, RE_chromatic, RE_pixel }
}
