using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// Wrapper для GetImage.
/// </summary>
public static class GSAd
{
	/// <summary>
	/// Image URL is host + path + ad id.
	/// </summary>
	private const string
		_host = "http://ads-server.example";
	
	private const string
		_imageUrl = "/ads/get_image/";
	
	private const string
		_delimiter = "|";
	
	private const string
		_adsUpdateAtName = "ads_updated_at",
		_adsIdsName = "ads_ids";
	
	private static Material sourceMaterial;
	
	private static List<Renderer> renderers;
	
	private static int day;
	private static string countryCode = string.Empty;
	private static DeviceType deviceType = DeviceType.Unknown;
	
	private static string[] ids = null;
	
	/// <summary>
	/// Задаёт для данного кнопочного рендерера рандомную рекламу.
	/// </summary>
	/// <param name="rend">Render.</param>
	public static void SetRandomAds(Renderer rend)
	{
		// The default material comes first, so the board shows DefaultAd until the download
		// finishes.
		rend.material = getSourceMaterial();
		
		if (iOSUtils.IsAdSupport)
		{	
			day = PlayerPrefs.GetInt (_adsUpdateAtName);
			
			// A fetch is already running. The renderer is queued and gets an image when the ids
			// arrive.
			if (renderers != null)
			{
				if (rend)
					renderers.Add(rend);
			}
			else
			{
				// The first caller starts the fetch. The ids are then kept statically, so later
				// calls skip it.
				if (ids == null)
				{
					renderers = new List<Renderer>();
					
					if (rend)
						renderers.Add(rend);
					
					Action<string[]> dn = delegate(string[] ids) {
						GSAd.ids = ids;
						
						foreach (Renderer r in renderers)
						{
							if (r)
							{
								// Each renderer gets its own random id, so boards may repeat an
								// image.
								string rNamePath = _host + _imageUrl + ArrayUtils.RandomItem(ids);
								Server.GetMaterial(r, rNamePath, true);
							}
						}
						renderers = null;
					};
					
					// A failed or empty fetch clears the queue too, so a later board asks again.
					getIds(dn, delegate { renderers = null; });
				}
				else if (rend != null)
				{
					string rNamePath = _host + _imageUrl + ArrayUtils.RandomItem(ids);
					rend.material = getSourceMaterial();
					Server.GetMaterial(rend, rNamePath, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Получает пустой материал для кнопки.
	/// </summary>
	/// <returns>Пустой материал для кнопки.</returns>
	private static Material getSourceMaterial()
	{
		if (!sourceMaterial)
		{
			Shader shader = Shader.Find("Mobile/Diffuse");
			sourceMaterial = new Material(shader);
			sourceMaterial.mainTexture = Resources.Load("DefaultAd", typeof(Texture)) as Texture;
		}

		return sourceMaterial;
	}
	
	/// <summary>
	/// Получает ID реклам.
	/// </summary>
	/// <param name="completed">Action.</param>
	/// <param name="failed">Called when the server fails or has no ids.</param>
	private static void getIds(Action<string[]> completed, Action failed)
	{
		// Looked up once per run.
		if (countryCode == string.Empty)
			countryCode = CountryCode.Get();

		// Refetches when the stored day-of-year is not today or no ids are cached.
		if ((day != DateTime.Now.DayOfYear) || !PlayerPrefs.HasKey(_adsIdsName))
		{
			// Day and ids are saved even when the reply is empty, so there is no refetch until the
			// day changes.
			Server.GetAdsIds(countryCode, delegate(string[] ids) {
				if (ids.Length > 0)
				{
					// Удаляем старые тектуры.
					removeOldTextures(ids);
					
					// Action.
					completed(ids);
				}
				else
				{
					failed();
				}
				
				// Записываем в деталь дату обновления.
				PlayerPrefs.SetInt(_adsUpdateAtName, DateTime.Now.DayOfYear);
					
				// Записываем в деталь айдишники.
				PlayerPrefs.SetString(_adsIdsName, string.Join(_delimiter, ids));
				PlayerPrefs.Save();
			}, failed);
		}
		else
		{
			// Выделяем ID.
			string[] ids = PlayerPrefs.GetString(_adsIdsName).Split(_delimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			
			if (ids.Length > 0)
				completed(ids);
			else
				failed();
		}
	}
	
	/// <summary>
	/// Удаляет текстуры, которые содержатся в списке ID'шников.
	/// </summary>
	/// <param name="ids">Идентификаторы.</param>
	private static void removeOldTextures(string[] ids)
	{
		string adsPath = getAdsPath();
		
		Directory.CreateDirectory(adsPath);
		
		string[] files = Directory.GetFiles(adsPath, "*.png");
		
		foreach (string f in files)
		{
			// Deletes cached images whose name matches a new id, so those are downloaded fresh.
			if (Array.IndexOf(ids, Path.GetFileNameWithoutExtension(f)) != -1)
			{
				// f is already a full path, and Path.Combine returns a rooted second part
				// unchanged.
				string path = Path.Combine(adsPath, f);
				File.Delete(path);
			}
		}
	}
	
	/// <summary>
	/// Получает директорию, в которую будем помещать картинки.
	/// </summary>
	/// <returns>Директория.</returns>
	private static string getAdsPath()
	{
		return Path.Combine(Application.persistentDataPath, "ads");
	}
	
	/// <summary>
	/// Возвращает тип устройства.
	/// </summary>
	/// <returns>Тип устройства.</returns>
	public static DeviceType GetDeviceType()
	{
		// Only Android types are ever returned.
		DeviceType type = DeviceType.Unknown;
		
		if (AndroidUtils.IsTablet) 
			type = DeviceType.AndroidTablet;
		else
			type = DeviceType.Android;
		
		return type;
	}
}
