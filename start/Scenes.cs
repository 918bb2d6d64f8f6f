/*
 * Builds each scene's objects in code when the host loads a scene by name. register hands the
 * three builders to EngineHost, and each builder creates its root objects through make, camera or
 * view. StartScene and BattleScene both start with buildCommon, while LoadingScene gets only a
 * main camera and its loading view. Unit and pool prefabs are found as files on disk under
 * Resources and sorted by name, so their order does not depend on the file system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The three scenes of the game. Unity would load them from scene files; here each builder creates
/// the scene's root objects and sets the fields that Unity's inspector would hold. Each object is
/// filled while inactive and then activated, so its Awake sees its fields set, as in a scene.
/// </summary>
public static class Scenes
{
	public static void register()
	{
		EngineHost.RegisterScene("StartScene", buildStart);
		EngineHost.RegisterScene("LoadingScene", buildLoading);
		EngineHost.RegisterScene("BattleScene", buildBattle);
	}

	static GameObject make(string name, Action<GameObject> setup)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		// setup runs before make returns, so a local it assigns, such as cam in camera, is already
		// set when the caller reads it.
		setup(go);
		go.SetActive(true);
		return go;
	}

	static GameObject view(string path)
	{
		GameObject go = GameObject.Instantiate(Resources.Load<GameObject>(path));
		// The copy is named after the last part of the path, for example "ui/StartView" gives
		// "StartView", instead of the name Instantiate gives it.
		go.name = Path.GetFileName(path);
		return go;
	}

	static Camera camera(string name, float size)
	{
		Camera cam = null;
		make(name, go =>
		{
			go.transform.position = new Vector3(0, 0, -10);
			cam = go.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = size;
			// Only the object named "Main Camera" gets the MainCamera tag that Camera.main looks
			// for; a camera with any other name gets a UICamera instead.
			if (name == "Main Camera") go.tag = "MainCamera";
			else go.AddComponent<UICamera>();
		});
		return cam;
	}

	/// <summary>Objects that StartScene and BattleScene both hold; SoundManager, UICamera and
	/// ADMobManager keep the first copy.</summary>
	static void buildCommon()
	{
		camera("Main Camera", 8);
		camera("UICamera", 8);
		make("EventSystem", go => go.AddComponent<UnityEngine.EventSystems.EventSystem>());
		make("SoundManager", go =>
		{
			go.AddComponent<AudioSource>();
			SoundManager sm = go.AddComponent<SoundManager>();
			sm.startMusicName = "startMusic";
			sm.battleMusicName = "battleMusic";
			// Every public AudioClip field is filled from "sound/" plus the field's name, so a new
			// clip field needs a resource with that exact name.
			foreach (var f in typeof(SoundManager).GetFields())
			{
				if (f.FieldType == typeof(AudioClip)) f.SetValue(sm, Resources.Load<AudioClip>("sound/" + f.Name));
			}
		});
		make("IconManager", go =>
		{
			IconManager im = go.AddComponent<IconManager>();
			// Reading the proxies here loads their conf tables on first use; unit id 3, for
			// example, takes its icon from "icons/unit3".
			UnitConfProxy.instance.getUnitList().ForEach(p => im.unitIcons.Add(icon(p.id, "icons/unit" + p.id)));
			SkillConfProxy.instance.getSkillList().ForEach(p => im.skillIcons.Add(icon(p.id, "icons/skill" + p.id)));
		});
		make("ADMobManager", go => go.AddComponent<ADMobManager>());
	}

	static IconData icon(int id, string path)
	{
		IconData d = new IconData();
		d.id = id;
		d.icon = Resources.Load<Sprite>(path);
		return d;
	}

	static List<GameObject> prefabsIn(string folder)
	{
		List<GameObject> list = new List<GameObject>();
		foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", folder), "*.prefab.json"))
		{
			// A file "units/Foo.prefab.json" is loaded as the resource "units/Foo".
			list.Add(Resources.Load<GameObject>(folder + "/" + Path.GetFileName(f).Replace(".prefab.json", "")));
		}
		// Directory.GetFiles returns files in no set order; the ordinal sort by name makes the
		// list the same on every run.
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	static void buildStart()
	{
		buildCommon();
		view("ui/StartView");
		make("UnitsSender", go =>
		{
			List<GameObject> units = prefabsIn("units");
			// Only prefabs with a MoveAbleObject or an AirObject are handed to UnitsSender.
			go.AddComponent<UnitsSender>().units = units.FindAll(p => p.GetComponent<MoveAbleObject>() != null || p.GetComponent<AirObject>() != null).ToArray();
		});
	}

	static void buildLoading()
	{
		camera("Main Camera", 8);
		make("LoadingBattleView", go => go.AddComponent<LoadingBattleView>());
	}

	static void buildBattle()
	{
		buildCommon();
		make("Pathfinder2D", go =>
		{
			Pathfinder2D map = go.AddComponent<Pathfinder2D>();
			map.Tilesize = 0.8f;
			// The map spans 6.4 by 16 world units, which at a tile size of 0.8 is 8 by 20 tile
			// lengths.
			map.MapStartPosition = new Vector2(-3.2f, -8f);
			map.MapEndPosition = new Vector2(3.2f, 8f);
		});
		// This one transform is shared by InitBattle and MapSize.
		Transform mcvTrans = make("MCVPos", go => go.transform.position = new Vector3(0, -7.2f, 0)).transform;
		make("ObjectPool", go =>
		{
			ObjectPool pool = go.AddComponent<ObjectPool>();
			pool.prefabs.AddRange(prefabsIn("units"));
			pool.prefabs.AddRange(prefabsIn("pool"));
		});
		make("GlobalCanvas", go => { go.AddComponent<Canvas>(); go.AddComponent<GlobalCanvas>(); });
		make("InitBattle", go => go.AddComponent<InitBattle>().mcvTrans = mcvTrans);
		make("GameStatus", go => go.AddComponent<GameStatus>());
		make("EnemeyWaveManager", go => go.AddComponent<EnemeyWaveManager>());
		make("TimeTicker", go => go.AddComponent<TimeTicker>());
		make("MouseManager", go => go.AddComponent<MouseManager>());
		make("ManuChooseTargetManager", go => go.AddComponent<ManuChooseTargetManager>());
		make("MapSize", go => go.AddComponent<MapSize>().mcvTrans = mcvTrans);
		// Camera.main finds the tagged camera that buildCommon created earlier in this builder.
		make("ZoomControler", go => { ZoomControler z = go.AddComponent<ZoomControler>(); z.cam = Camera.main; z.max = 1.1f; });
		make("MissileRainLauncher", go =>
		{
			go.transform.position = new Vector3(0, -9, 0);
			go.AddComponent<MissileRainLauncher>().missilePrefab = Resources.Load<GameObject>("prefabs/SmallMissile");
		});
		view("ui/BottomView");
	}
}
