/*
 * Fills the attached Dropdown with every known language each time it is enabled, selects the
 * current one, and applies the user's choice as the current language.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour 
	{
		void OnEnable()
		{
			Dropdown dropdown = GetComponent<Dropdown>();
			if (dropdown==null) return;

			string currLanguage = LocalizationManager.CurrentLanguage;
			// Loads sources first when none are present, so the language list is not empty.
			if (LocalizationManager.Sources.Count==0) LocalizationManager.UpdateSources();
			
			List<string> languages = LocalizationManager.GetAllLanguages(true);
			dropdown.ClearOptions();
			dropdown.AddOptions( languages );

			// IndexOf gives -1 when the current language is not listed.
			dropdown.value = languages.IndexOf (currLanguage);
			// Removing the listener before adding it keeps repeated enables from registering it
			// twice.
			dropdown.onValueChanged.RemoveListener(OnValueChanged);
			dropdown.onValueChanged.AddListener(OnValueChanged);
		}
		
		void OnValueChanged(int index)
		{
			Dropdown dropdown = GetComponent<Dropdown>();
			// A negative index becomes 0, the first listed language.
			if (index < 0)
			{
				index = 0;
				dropdown.value = index;
			}
			LocalizationManager.CurrentLanguage = dropdown.options[index].text;
		}
	}
}
