/*
 * Fills a Dropdown with every available language, selects the current one, and changes the
 * language when the selection changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour
	{
		void OnEnable()
		{
			Dropdown dropdown = GetComponent<Dropdown>();
			if (dropdown==null)
				return;

			var currentLanguage = LocalizationManager.CurrentLanguage;

            // Sources are loaded when none are registered, before the language list is read.
            if(LocalizationManager.Sources.Count == 0)
            {
                LocalizationManager.UpdateSources();
            }

			var languages = LocalizationManager.GetAllLanguages(true);

			dropdown.ClearOptions();
			dropdown.AddOptions( languages );

			dropdown.value = languages.IndexOf(currentLanguage);

			// Removing before adding keeps repeated enables from registering the handler more than
			// once.
			dropdown.onValueChanged.RemoveListener(OnValueChanged);
			dropdown.onValueChanged.AddListener(OnValueChanged);
		}

		void OnValueChanged(int index)
		{
			Dropdown dropdown = GetComponent<Dropdown>();
			// A negative index is reset to the first option before that option's text is used as
			// the language name.
			if (index<0)
			{
				index = 0;
				dropdown.value = index;
			}
			LocalizationManager.CurrentLanguage = dropdown.options[index].text;
		}
	}
}
