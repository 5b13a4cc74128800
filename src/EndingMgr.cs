/*
 * Plays the ending as a slideshow. A coroutine started in Start instantiates thirteen EndingImage
 * prefabs in turn, numbered 1 to 12 and then Fin. Each page is shown for its own aliveTimer, after
 * which its status is set to 999 to start its fade-out. After the last page, or earlier when
 * ButtonEndingExit calls GoLobby, it stops the music, sets MainMgr's first-ending flag, saves,
 * removes the ending and loads the lobby.
 */
using UnityEngine;
using System.Collections;

public class EndingMgr : MonoBehaviour
{
	// MainMgr
	private MainMgr mainMgr;

	// タイマ
	private int tAnim = 60;

	void Awake ()
	{
		mainMgr = FindObjectOfType<MainMgr>();
		Sound.PlayBgm("bgm_ending", false);
	}
	
	void Start ()
	{
		// The coroutine is started by its name as a string, so renaming Kamishibai without
		// updating this string stops the slideshow from starting.
		StartCoroutine("Kamishibai");
	}

	// Update is called once per frame
	void Update ()
	{
	}

	IEnumerator Kamishibai()
	{
		// One second of empty screen before the first page.
		yield return new WaitForSeconds(1);
		
		// 1ページ目
		GameObject objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage1");
		GameObject obj = Instantiate(objImage);
		EndingImage objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		// 999 is just a value other than 0 and 100; EndingImage takes any such value as the cue to
		// rise, fade out and destroy itself.
		objClass.status = 999;


		// The fade-out takes about 20 steps of 0.05 alpha, roughly 0.4 s at the default 0.02 s
		// fixed step, so the old page is gone well within this one-second gap.
		yield return new WaitForSeconds(1);

		// 2ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage2");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 3ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage3");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 4ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage4");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 5ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage5");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 6ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage6");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 7ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage7");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 8ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage8");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 9ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage9");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 10ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage10");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 11ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage11");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(1);

		// 12ページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImage12");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		// A three-second pause, instead of one, sets the Fin page apart from the story pages.
		yield return new WaitForSeconds(3);

		// Finページ目
		objImage = (GameObject)Resources.Load("Prefabs/EndingImage/EndingImageFin");
		obj = Instantiate(objImage);
		objClass = obj.GetComponent<EndingImage>();

		// 待機(紙芝居の文字数分、変動)
		yield return new WaitForSeconds(objClass.aliveTimer);
		objClass.status = 999;

		yield return new WaitForSeconds(3);
		
		// Reached only when the slideshow runs to its end.
		GoLobby();
	}

	/// <summary>
	/// Shared by the end of the slideshow and by ButtonEndingExit. The flag is set before
	/// SavePlayerPrefs is called, and the scene is swapped only after saving.
	/// </summary>
	public void GoLobby()
	{
		Sound.StopBgm();

		// 初回エンディング終了フラグ
		mainMgr.flag[3] = 1;
		mainMgr.SavePlayerPrefs(false);

		mainMgr.RemoveEnding();
		mainMgr.LoadLobby();
	}
}
