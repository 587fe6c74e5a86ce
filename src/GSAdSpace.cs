using UnityEngine;

/// <summary>
/// On Start, each board requests its own random ad image.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class GSAdSpace : MonoBehaviour
{	
	// Use this for initialization
	void Start ()
	{
		// Задаёт для данного рендерера случайное изображение рекламы.
		GSAd.SetRandomAds(renderer);
	}
}
