using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game through Play's project settings, prefabs and scene, a frame at a time.
/// </summary>
public abstract class PlayTest
{
	protected static MasterControllerScript Master
	{
		get { return GameObject.Find("MasterController").GetComponent<MasterControllerScript>(); }
	}

	protected static PlayerController Player
	{
		get { return GameObject.Find("TestMans").GetComponent<PlayerController>(); }
	}

	protected static string ScreenText
	{
		get { return Game.ScreenLine; }
	}

	protected static void Frames(int iFrames, params KeyCode[] keys)
	{
		for (int i = 0; i < iFrames; i++)
			Engine.Frame(keys);
	}

	/// <summary>
	/// Loads scene 0, presses Space and lets the monster land on the ground; with bQuiet the
	/// lead-in of plain ground lasts, so nothing spawns on its own.
	/// </summary>
	protected static void Begin(bool bQuiet = true, int iWave = 0, bool bAfk = false)
	{
		Game.Load(1, iWave, bAfk);
		Frames(1, KeyCode.Space);
		if (bQuiet)
			Master.iBlockCountThisWave = -1000;
		Frames(60);
	}

	protected static GameObject Spawn(string strPrefab, float x, float y)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(strPrefab));
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	protected static T[] All<T>() where T : Object
	{
		return Object.FindObjectsOfType<T>();
	}

	protected static object Field(object target, string strName)
	{
		for (System.Type t = target.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null)
				return f.GetValue(target);
		}
	}

	protected static object Call(object target, string strMethod, params object[] args)
	{
		return target.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
	}

	protected static float Y
	{
		get { return Player.transform.position.y; }
	}

	protected static Vector2 Velocity
	{
		get { return Player.GetComponent<Rigidbody2D>().velocity; }
	}
}
