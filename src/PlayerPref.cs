/*
 * A typed wrapper around Unity's PlayerPrefs. Create returns one shared instance per key, so every
 * script asking for that key reads and writes through the same cache. Each instance is fixed to
 * one type, and reading or writing it as another type throws ArgumentException. Int and float
 * values load on first read and are written back only when they change.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPref 
{
	private static Dictionary<string, PlayerPref> instances = new Dictionary<string, PlayerPref>();
	/// <summary>
	/// Indexed by the integer value of a pKey, so this order must match that enum's order.
	/// </summary>
	private static string[] keyNames = new string[] {"music_volume", "fx_volume", "highscore", "coins"};

	private string key;

	private bool isS, isI, isF;

	private int? _i;
	private string _s;
	private float? _f;

	public static PlayerPref Create(pKey key, pType type)
	{
		return Create(keyNames[(int)key], type);
	}

	public static PlayerPref Create(string key, pType type)
	{
		// A second Create for a known key returns the existing instance and ignores the requested
		// type.
		if(instances.ContainsKey(key))
			return instances[key];

		bool isInt = type == pType.Int;
		bool isFloat = type == pType.Float;
		bool isString = type == pType.String;

		PlayerPref pref = new PlayerPref(key, isInt, isFloat, isString);

		instances.Add(key, pref);

		return pref;
	}

	protected PlayerPref(string key, bool i, bool f, bool s)
	{
		this.key = key;
		isI = i;
		isF = f;
		isS = s;
	}

	public int i
	{
		get 
		{
			if(!isI)
				throw new System.ArgumentException("Player pref was accessed as int but is not marked as int");
			
			// A missing key reads as Unity's default of 0; after the first read, changes made
			// through PlayerPrefs directly are not seen here.
			if(!_i.HasValue)
				_i = PlayerPrefs.GetInt(key);
			
			return _i.Value;
		}

		set
		{
			if(!isI)
				throw new System.ArgumentException("Player pref was accessed as int but is not marked as int");

			if(!_i.HasValue || _i.Value != value)
			{
				PlayerPrefs.SetInt(key, value);
				_i = value;
			}
		}
	}

	public string s
	{
		get
		{
			if(!isS)
				throw new System.ArgumentException("Player pref was accessed as string but is not marked as string");
			
			if(_s == null)
				_s = PlayerPrefs.GetString(key);
			
			return _s;
		}
		
		set
		{
			if(!isS)
				throw new System.ArgumentException("Player pref was accessed as string but is not marked as string");
			
			if(_s != null || _s != value)
			{
				PlayerPrefs.SetString(key, value);
				_s = value;
			}
		}
	}

	public float f
	{
		get
		{
			if(!isF)
				throw new System.ArgumentException("Player pref was accessed as float but is not marked as float");
			
			if(!_f.HasValue)
				_f = PlayerPrefs.GetFloat(key);
			
			return _f.Value;
		}
		
		set
		{
			if(!isF)
				throw new System.ArgumentException("Player pref was accessed as float but is not marked as float");
			
			if(!_f.HasValue || _f.Value != value)
			{
				PlayerPrefs.SetFloat(key, value);
				_f = value;
			}
		}
	}
}
