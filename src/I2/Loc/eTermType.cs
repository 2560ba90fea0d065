/*
 * Term kinds numbered from Text at zero up to Object at seven.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
	public enum eTermType
	{
		Text = 0,
		Font,
		Texture,
		AudioClip,
		GameObject,
		Sprite,
		Material,
        Object,
    };
}
