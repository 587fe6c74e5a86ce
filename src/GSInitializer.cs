/*
 * On first launch only, enables the large-button and accelerometer options, then records that the
 * first launch has happened.
 */
using UnityEngine;

public class GSInitializer : MonoBehaviour
{
    
	void Awake()
	{
		SetDefaultSettings();		
	}
	
	void SetDefaultSettings()
	{
		if(!PlayerPrefs.HasKey("FirstTimeLaunch"))
		{
			UserPrefs.Set(UserPrefs.Options.LargeButton, true);
			UserPrefs.Set(UserPrefs.Options.Accelerometer, true);		
			PlayerPrefs.SetInt("FirstTimeLaunch", 1);
		}
	}
}
