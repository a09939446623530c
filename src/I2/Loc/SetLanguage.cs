/*
 * Button component that sets the current language to _Language, but only when LocalizationManager
 * reports having that language.
 */
using UnityEngine;
namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Button")]
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;
		
		void OnClick ()
		{
			ApplyLanguage ();
		}
		
		public void ApplyLanguage()
		{
			if (LocalizationManager.HasLanguage(_Language, true, true, true))
				LocalizationManager.CurrentLanguage = _Language;
		}
	}
}
