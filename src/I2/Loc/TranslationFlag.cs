/*
 * Byte bit flags; All is 0xff, so it includes Normal and Touch.
 */
using UnityEngine;

namespace I2.Loc
{
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 0x01,
		AutoTranslated_Touch = 0x02,
		AutoTranslated_All  = 0xff,
	}
}
