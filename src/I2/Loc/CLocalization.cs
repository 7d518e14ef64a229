/*
 * Enums for spreadsheet update modes, language data and translation flags, and plural categories.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;


namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode{ None, Replace, Merge, AddNewTerms };
	/// <summary>
	/// Powers of two, so states combine with bitwise OR.
	/// </summary>
	[Flags]
	public enum eLanguageDataFlags { DISABLED = 1, KEEP_LOADED = 2, NOT_LOADED = 4 };

	public enum ePluralType {Zero, One, Two, Few, Many, Plural};

	[Flags]
	public enum TranslationFlag : byte {
		Normal = 1,
		AutoTranslated = 2,
	}
}
