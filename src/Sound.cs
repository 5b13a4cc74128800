using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sound effects and BGM by key. Clips load from Resources/Sounds, and the AudioSources live on one
/// object that stays across scenes: one for the BGM and one for each SE channel.
/// </summary>
public class Sound {
	// SEのチャンネル数
	private const int SE_CHANNEL = 8;

	// 再生用オブジェクト
	private static GameObject _object = null;
	private static AudioSource _sourceBgm = null;
	private static AudioSource[] _sourceSe = null;

	// 読み込んだクリップ
	private static Dictionary<string, AudioClip> _poolSe = new Dictionary<string, AudioClip>();
	private static Dictionary<string, AudioClip> _poolBgm = new Dictionary<string, AudioClip>();


	//-----------------------------------------------
	// 再生用オブジェクトの生成
	private static void Init() {
		if( _object ) {
			return;
		}
		_object = new GameObject("Sound");
		GameObject.DontDestroyOnLoad(_object);
		_sourceBgm = _object.AddComponent<AudioSource>();
		_sourceSe = new AudioSource[SE_CHANNEL];
		for( int i=0; i<SE_CHANNEL; i++ ) {
			_sourceSe[i] = _object.AddComponent<AudioSource>();
		}
	}


	//-----------------------------------------------
	// SE読み込み
	public static void LoadSe(string key, string resName) {
		_poolSe[key] = (AudioClip)Resources.Load("Sounds/" + resName);
	}


	//-----------------------------------------------
	// BGM読み込み
	public static void LoadBgm(string key, string resName) {
		_poolBgm[key] = (AudioClip)Resources.Load("Sounds/" + resName);
	}


	//-----------------------------------------------
	// SE再生. A key that was not loaded, or a channel out of range, plays nothing.
	public static bool PlaySe(string key, int channel) {
		Init();
		if( !_poolSe.ContainsKey(key) || channel < 0 || channel >= SE_CHANNEL ) {
			return false;
		}
		_sourceSe[channel].clip = _poolSe[key];
		_sourceSe[channel].loop = false;
		_sourceSe[channel].Play();
		return true;
	}


	//-----------------------------------------------
	// BGM再生. It replaces the BGM that is playing.
	public static bool PlayBgm(string key, bool loop) {
		Init();
		if( !_poolBgm.ContainsKey(key) ) {
			return false;
		}
		_sourceBgm.Stop();
		_sourceBgm.clip = _poolBgm[key];
		_sourceBgm.loop = loop;
		_sourceBgm.Play();
		return true;
	}


	//-----------------------------------------------
	// BGM停止
	public static void StopBgm() {
		Init();
		_sourceBgm.Stop();
	}
}
