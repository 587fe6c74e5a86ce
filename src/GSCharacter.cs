/*
 * Builds a rider from a pipe-separated list of part prefab names under Resources/Meshes. It merges
 * their skinned meshes into one SkinnedMeshRenderer bound to bones found by name under root. It
 * also plays a short clip for each added part group and then loops idle clips. Awake must build
 * the bone map before Start loads the parts, because mesh generation looks bones up in it. After
 * each rebuild, config is rewritten from the names of the parts actually in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GSCharacter : MonoBehaviour {

	public Transform root;
	
	public string config;
	public bool isShadow;
	public string[] idles;
	
	/// <summary>
	/// Bone name to transform, filled once in Awake from every transform under root.
	/// </summary>
	Dictionary<string, Transform> bones = new Dictionary<string, Transform>(30);
	/// <summary>
	/// At most one part per group; adding a part of an existing group replaces the old one.
	/// </summary>
	Dictionary<GSRiderPart.Group, GSRiderPart> parts = new Dictionary<GSRiderPart.Group, GSRiderPart>();

	
	void Awake()
	{
		useGUILayout = false;
		initializeBones();
	}

	void Start() 
	{
		initializeParts();
		generate();
	}

	public string Config {
		get { return config; }
		set { 
			config = value;
			// Setting the string reloads every part at once, and generate then normalises config
			// to the loaded names.
			initializeParts();
		}
	}

	public GSRiderPart[] GetParts()
	{
		var a = new List<GSRiderPart>(parts.Values);		
		return a.ToArray();
	}
	

	public void AddPart(GSRiderPart part)
	{
		// Rebuilds the whole merged mesh on every add, so loading a config of N parts regenerates
		// N times.
		parts[part.group] = part.GetSkinnedPart();
		generate();
		// The part-specific clips play only when an Animation component is present.
		if(animation)
		{
			if (part.group == GSRiderPart.Group.Arm)
			{
					// Coroutines are started by string so that playOnce can stop them with
					// StopCoroutine by name, which only affects coroutines started that way.
					StartCoroutine("playOnce", "gloves");
			}
			else if (part.group == GSRiderPart.Group.Foot)
			{
					StartCoroutine("playOnce", "boots");
			}
			else if (part.group == GSRiderPart.Group.Helmet)
			{
					StartCoroutine("playOnce", "helmet");
			}
			else if (part.group == GSRiderPart.Group.Body)
			{
					StartCoroutine("playOnce", "cloth");
			}
			else if (part.group == GSRiderPart.Group.Leg)
			{
					StartCoroutine("playOnce", "pants");
			}
		}
	}

	IEnumerator playOnce(string clipName)
	{
		StopCoroutine("playOnce");
		StopCoroutine("playIdle");
		var state = animation[clipName];
		state.time = 0f;
		animation.CrossFade(clipName, 1);
		// Idle starts one second before the clip ends, matching the one-second crossfade; for a 3
		// s clip it starts after 2 s.
		yield return new WaitForSeconds(state.length - 1);
		
		StartCoroutine("playIdle");
	}
	
	IEnumerator playIdle()
	{
		if(idles != null && idles.Length > 0)
		{
			while(true)
			{
				var clipName = ArrayUtils.RandomItem(idles);
				// With two or more idles, it redraws until the pick is not already playing, so the
				// same idle is not restarted back to back.
				while(idles.Length > 1 && animation.IsPlaying(clipName))
				{
					clipName = ArrayUtils.RandomItem(idles);
				}
				var state = animation[clipName];
				state.time = 0f;
				animation.CrossFade(clipName, 0.4f);
				yield return new WaitForSeconds(state.length - 0.4f);
			}
		}
		
	}
	
	private void generate()
	{		
		var names = new List<string>();
		var combiners = new List<CombineInstance>();
		var materials = new List<Material>();
		var bonesList = new List<Transform>();
		
		// Each part adds its materials and one CombineInstance per submesh in the same order.
		// Material i therefore lines up with combined submesh i only if a part has as many shared
		// materials as submeshes.
		foreach(var part in parts.Values)
		{
			names.Add(part.gameObject.name);
			var skinned = part.GetComponent<SkinnedMeshRenderer>();
			materials.AddRange(skinned.sharedMaterials); 
			for(int i = 0; i < skinned.sharedMesh.subMeshCount; i++)
			{
				var combine = new CombineInstance();
				combine.mesh = skinned.sharedMesh;
				combine.subMeshIndex = i;
				combiners.Add(combine);
			}
			
			foreach(var bone in part.bones)
			{
	    		// Every bone name listed by a part must exist under root, or the dictionary lookup
	    		// throws.
	    		bonesList.Add(bones[bone]);
			}
		}
		
		var rootPart = GetComponent<SkinnedMeshRenderer>();
		if(!rootPart)
		{
			rootPart = gameObject.AddComponent<SkinnedMeshRenderer>();
		}

		
		rootPart.sharedMesh = new Mesh();
		rootPart.rootBone = root;
		// The mergeSubMeshes argument is false, so each source submesh stays a separate submesh.
		// The useMatrices argument is false, so no per-instance transforms are applied.
		rootPart.sharedMesh.CombineMeshes(combiners.ToArray(), false, false);
		rootPart.bones = bonesList.ToArray();
		rootPart.materials = materials.ToArray();
		// A shadow gets half-grey, half-alpha materials through an unlit shader at quality level
		// 0, or through a transparent shader when the TransparentShadow option is set. Otherwise
		// it keeps the normal materials.
		if(isShadow)
		{
			int Q = (int)Quality.Level;
			if(Q == 0)
			{
				var shader = Shader.Find("Unlit/Texture");
				var mats = new List<Material>();
				for(int i = 0; i < materials.Count; i++)
				{
					var m = materials[i].Clone();
					m.shader = shader;
					m.color = new Color(0.5f,0.5f,0.5f, 0.5f);
					mats.Add(m);
				}					
				rootPart.materials = mats.ToArray();  
			}
			else
			{
				var transparent = UserPrefs.Get(UserPrefs.Options.TransparentShadow);
				if(transparent)
				{
					var transShader = Shader.Find("Vellatix/SimpleTransparent");
					var mats = new List<Material>();
					for(int i = 0; i < materials.Count; i++)
					{
						var m = materials[i].Clone();
						m.shader = transShader;
						m.color = new Color(0.5f,0.5f,0.5f, 0.5f);
						mats.Add(m);
					}					
					rootPart.materials = mats.ToArray(); 
				}
			}
		}
		// Only the loaded parts appear here, in dictionary order, so invalid or replaced names
		// drop out of config.
		config = string.Join("|", names.ToArray());
		
	}

	private void initializeBones()
	{
		var alltr = root.GetComponentsInChildren<Transform>();
		foreach(var t in alltr)
		{
			// Dictionary.Add throws on a repeated key, so transform names under root must be
			// unique.
			bones.Add(t.gameObject.name, t);
		}
	}
	
	/// <summary>
	/// if character defined not in config!!! create character from another config!!!
	/// </summary>
	private bool errorOccure;
	private void initializeParts()
	{
		parts.Clear();
		// Empty entries, such as those from a trailing pipe, are skipped below.
		string[] names = config.Trim().Split('|');
		foreach(var name in names)
		{
			if(string.IsNullOrEmpty(name)) continue;
			var res = Resources.Load("Meshes/" + name) as GameObject;
			if(res == null)
			{
				// One missing prefab abandons the whole config; the retry clears any parts already
				// added.
				ReinitializeParts();
				return;
			}

			var part = res.GetComponent<GSRiderPart>();
			AddPart(part);
		}
	}

	private void ReinitializeParts()
	{
		Debug.Log("Reinit parts");
		// It falls back to the default character set once. A second failure only logs an error,
		// which stops further recursion.
		if(errorOccure == false)
		{
			errorOccure = true;
			config = GSApp._defaultCharacterSet;
			initializeParts();
		}else 
		{
			Debug.LogError("Parts can not be loaded!");
		}
	}



}
