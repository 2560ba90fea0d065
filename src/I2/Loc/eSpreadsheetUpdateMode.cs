/*
 * Update modes with None at zero, then Replace, Merge and AddNewTerms as one to three.
 */
using UnityEngine;

namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode
	{
        None = 0,
		Replace,
		Merge,
		AddNewTerms
	};
}
